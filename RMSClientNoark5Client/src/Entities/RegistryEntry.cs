using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A registry entry in a case file: a record with a record type and correspondence parties.
    /// </summary>
    public class RegistryEntry : BasicRecord
    {
        private readonly List<CorrespondenceParty> correspondenceParties = new List<CorrespondenceParty>();

        public RecordType Type { get; private set; }

        public ReadOnlyCollection<CorrespondenceParty> CorrespondenceParties { get { return correspondenceParties.AsReadOnly(); } }

        public RegistryEntry(string title, RecordType type) : base(title)
        {
            Type = type;
        }

        public void AddCorrespondenceParty(CorrespondenceParty correspondenceParty)
        {
            correspondenceParties.Add(correspondenceParty);
        }
    }
}
