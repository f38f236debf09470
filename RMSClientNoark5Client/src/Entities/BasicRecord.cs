/*
 * Holds a record's title, a settable screening code and four child lists filled through the Add
 * methods. The properties return each list only as a read-only view, so the Add methods are the
 * only way to change the lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A record in a file, written together with its documents, external ids, notes and keywords.
    /// </summary>
    public class BasicRecord : NoarkEntity
    {
        /// <summary>
        /// Each list is created with the object and is readonly, so it is never null and never
        /// replaced; a view taken earlier still shows later additions.
        /// </summary>
        private readonly List<Document> documents = new List<Document>();
        private readonly List<ExternalId> externalIds = new List<ExternalId>();
        private readonly List<Note> notes = new List<Note>();
        private readonly List<Keyword> keywords = new List<Keyword>();

        public string Title { get; private set; }

        public string ScreeningCode { get; set; }

        public ReadOnlyCollection<Document> Documents { get { return documents.AsReadOnly(); } }

        public ReadOnlyCollection<ExternalId> ExternalIds { get { return externalIds.AsReadOnly(); } }

        public ReadOnlyCollection<Note> Notes { get { return notes.AsReadOnly(); } }

        public ReadOnlyCollection<Keyword> Keywords { get { return keywords.AsReadOnly(); } }

        public BasicRecord(string title)
        {
            Title = title;
        }

        public void AddDocument(Document document)
        {
            // Nothing is checked here: null and repeated documents are stored as given.
            documents.Add(document);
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
