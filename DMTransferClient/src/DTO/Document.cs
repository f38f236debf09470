namespace DMTransferClient.DTO
{
    /// <summary>
    /// A document of an archive list to send to the archive series DocumasterSerieId.
    /// </summary>
    public class Document
    {
        public int AlisteId { get; set; }
        public int DokId { get; set; }
        public long DocumasterSerieId { get; set; }
    }
}
