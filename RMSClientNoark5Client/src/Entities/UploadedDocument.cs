namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A file uploaded to the server: the id the server gave it and its file name.
    /// </summary>
    public class UploadedDocument
    {
        public string DocId { get; private set; }

        public string FileName { get; private set; }

        public UploadedDocument(string docId, string fileName)
        {
            DocId = docId;
            FileName = fileName;
        }
    }
}
