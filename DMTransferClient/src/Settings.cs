namespace DMTransferClient
{
    /// <summary>
    /// The case database's SqlClient connection string, which CaseHelper hands to DBUtils.
    /// </summary>
    public class Settings
    {
        public string LabSakConnectionString { get; set; }
    }
}
