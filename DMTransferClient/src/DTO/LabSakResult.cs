namespace DMTransferClient.DTO
{
    /// <summary>
    /// The outcome of CaseHelper.CloseCase: ResultCode 0 when it went well, -1 with the message when not.
    /// </summary>
    public class LabSakResult
    {
        public int ResultCode { get; set; }
        public string ResultMessage { get; set; }
    }
}
