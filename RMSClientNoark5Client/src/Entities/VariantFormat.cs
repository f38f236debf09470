/*
 * Defines the two variant formats, production and archive, as the only instances, since the
 * constructor is private; a DocumentVersion takes one of them.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The variant format of a document version.
    /// </summary>
    public sealed class VariantFormat : CodeValue
    {
        public static readonly VariantFormat Production = new VariantFormat(N5Constants.VariantFormat.PRODUCTION);
        public static readonly VariantFormat Archive = new VariantFormat(N5Constants.VariantFormat.ARCHIVE);

        private VariantFormat(string value) : base(value)
        {
        }
    }
}
