/*
 * Holds a document's title and its link type, either main document or attachment, both fixed at
 * construction. It also keeps lists of versions, external ids and notes, which are filled through
 * the Add methods and read back as read-only views over the live lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A document in a record, written together with its versions, external ids and notes.
    /// </summary>
    public class Document : NoarkEntity
    {
        private readonly List<DocumentVersion> documentVersions = new List<DocumentVersion>();
        private readonly List<ExternalId> externalIds = new List<ExternalId>();
        private readonly List<Note> notes = new List<Note>();

        public string Title { get; private set; }

        public DocumentLink Type { get; private set; }

        public string ScreeningCode { get; set; }

        public ReadOnlyCollection<DocumentVersion> DocumentVersions { get { return documentVersions.AsReadOnly(); } }

        public ReadOnlyCollection<ExternalId> ExternalIds { get { return externalIds.AsReadOnly(); } }

        public ReadOnlyCollection<Note> Notes { get { return notes.AsReadOnly(); } }

        public Document(string title, DocumentLink type)
        {
            Title = title;
            Type = type;
        }

        public void AddDocumentVersion(DocumentVersion documentVersion)
        {
            // Versions are kept in call order with no check on their variant format, so two
            // versions with the same format can both be added.
            documentVersions.Add(documentVersion);
        }

        public void AddExternalId(ExternalId externalId)
        {
            externalIds.Add(externalId);
        }

        public void AddNote(Note note)
        {
            notes.Add(note);
        }
    }
}
