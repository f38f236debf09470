/*
 * Holds a folder's fixed title, a settable screening code and five child lists. The sub-folder
 * list lets folders nest to any depth. The Add methods append to the lists, and the properties
 * return read-only views that track later additions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A folder, written together with its sub-folders, records, external ids, notes and keywords.
    /// </summary>
    public class Folder : NoarkEntity
    {
        /// <summary>
        /// Sub-folders are Folder objects themselves, each with its own lists, so they form a tree
        /// rooted at this folder.
        /// </summary>
        private readonly List<Folder> subFolders = new List<Folder>();
        private readonly List<BasicRecord> basicRecords = new List<BasicRecord>();
        private readonly List<ExternalId> externalIds = new List<ExternalId>();
        private readonly List<Note> notes = new List<Note>();
        private readonly List<Keyword> keywords = new List<Keyword>();

        public string Title { get; private set; }

        public string ScreeningCode { get; set; }

        public ReadOnlyCollection<Folder> SubFolders { get { return subFolders.AsReadOnly(); } }

        public ReadOnlyCollection<BasicRecord> BasicRecords { get { return basicRecords.AsReadOnly(); } }

        public ReadOnlyCollection<ExternalId> ExternalIds { get { return externalIds.AsReadOnly(); } }

        public ReadOnlyCollection<Note> Notes { get { return notes.AsReadOnly(); } }

        public ReadOnlyCollection<Keyword> Keywords { get { return keywords.AsReadOnly(); } }

        public Folder(string title)
        {
            Title = title;
        }

        public void AddSubFolder(Folder folder)
        {
            // No check is made on the folder passed: null, repeats and this folder itself are all
            // stored as given.
            subFolders.Add(folder);
        }

        public void AddBasicRecord(BasicRecord basicRecord)
        {
            basicRecords.Add(basicRecord);
        }

        public void AddExternalId(ExternalId externalId)
        {
            externalIds.Add(externalId);
        }

        public void AddNote(Note note)
        {
            notes.Add(note);
        }

        public void AddKeyword(Keyword keyword)
        {
            keywords.Add(keyword);
        }
    }
}
