namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A sender or recipient of a registry entry.
    /// </summary>
    public class CorrespondenceParty : NoarkEntity
    {
        public string Name { get; private set; }

        public CorrespondencePartyType Type { get; private set; }

        public string ScreeningCode { get; set; }

        public CorrespondenceParty(string name, CorrespondencePartyType type)
        {
            Name = name;
            Type = type;
        }
    }
}
