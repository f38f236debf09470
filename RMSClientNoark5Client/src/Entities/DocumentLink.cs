using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// How a document is linked to its record.
    /// </summary>
    public sealed class DocumentLink : CodeValue
    {
        public static readonly DocumentLink MainDocument = new DocumentLink(N5Constants.AssociatedWithRecordAs.MAIN_DOCUMENT);
        public static readonly DocumentLink Attachment = new DocumentLink(N5Constants.AssociatedWithRecordAs.ATTACHMENT);

        private DocumentLink(string value) : base(value)
        {
        }
    }
}
