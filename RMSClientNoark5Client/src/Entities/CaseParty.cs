namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A party to a case file, with its role in the case.
    /// </summary>
    public class CaseParty : NoarkEntity
    {
        public string Name { get; private set; }

        public string Role { get; private set; }

        public string ScreeningCode { get; set; }

        public CaseParty(string name, string role)
        {
            Name = name;
            Role = role;
        }
    }
}
