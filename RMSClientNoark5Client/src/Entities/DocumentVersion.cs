namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A version of a document, holding a file sent with NoarkClient.UploadDocument.
    /// </summary>
    public class DocumentVersion : NoarkEntity
    {
        public VariantFormat VariantFormat { get; private set; }

        public UploadedDocument UploadedDocument { get; private set; }

        public string ScreeningCode { get; set; }

        public DocumentVersion(VariantFormat variantFormat, UploadedDocument uploadedDocument)
        {
            VariantFormat = variantFormat;
            UploadedDocument = uploadedDocument;
        }
    }
}
