/*
 * Holds a case file's title and administrative unit, both fixed at construction, a settable
 * screening code and six child lists. Callers fill the lists through the Add methods. The
 * properties hand out read-only views over the same lists, so a view taken earlier shows later
 * additions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A case file, written together with its parties, records, registry entries, external ids,
    /// notes and keywords.
    /// </summary>
    public class CaseFile : NoarkEntity
    {
        /// <summary>
        /// The six lists are readonly and created with the object, so they are never null and never
        /// replaced.
        /// </summary>
        private readonly List<CaseParty> caseParties = new List<CaseParty>();
        private readonly List<BasicRecord> basicRecords = new List<BasicRecord>();
        private readonly List<RegistryEntry> registryEntries = new List<RegistryEntry>();
        private readonly List<ExternalId> externalIds = new List<ExternalId>();
        private readonly List<Note> notes = new List<Note>();
        private readonly List<Keyword> keywords = new List<Keyword>();

        public string Title { get; private set; }

        public string AdministrativeUnit { get; private set; }

        public string ScreeningCode { get; set; }

        public ReadOnlyCollection<CaseParty> CaseParties { get { return caseParties.AsReadOnly(); } }

        /// <summary>
        /// A RegistryEntry is also a BasicRecord, so it can be passed to AddBasicRecord. It then
        /// appears in BasicRecords and not in RegistryEntries, because each Add method writes only
        /// to its own list.
        /// </summary>
        public ReadOnlyCollection<BasicRecord> BasicRecords { get { return basicRecords.AsReadOnly(); } }

        public ReadOnlyCollection<RegistryEntry> RegistryEntries { get { return registryEntries.AsReadOnly(); } }

        public ReadOnlyCollection<ExternalId> ExternalIds { get { return externalIds.AsReadOnly(); } }

        public ReadOnlyCollection<Note> Notes { get { return notes.AsReadOnly(); } }

        public ReadOnlyCollection<Keyword> Keywords { get { return keywords.AsReadOnly(); } }

        public CaseFile(string title, string administrativeUnit)
        {
            Title = title;
            AdministrativeUnit = administrativeUnit;
        }

        public void AddCaseParty(CaseParty caseParty)
        {
            // Nothing is checked: null and repeated parties are stored as given, in call order.
            caseParties.Add(caseParty);
        }

        public void AddBasicRecord(BasicRecord basicRecord)
        {
            basicRecords.Add(basicRecord);
        }

        public void AddRegistryEntry(RegistryEntry registryEntry)
        {
            registryEntries.Add(registryEntry);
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
