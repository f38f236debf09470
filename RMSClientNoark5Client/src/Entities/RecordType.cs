/*
 * Defines the five allowed registry entry types as shared static instances, each wrapping a code
 * from N5Constants.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The type of a registry entry.
    /// </summary>
    public sealed class RecordType : CodeValue
    {
        public static readonly RecordType IncomingDocument = new RecordType(N5Constants.RecordType.INCOMING_DOC);
        public static readonly RecordType OutgoingDocument = new RecordType(N5Constants.RecordType.OUTGOING_DOC);
        public static readonly RecordType InternalDocumentFollowUp = new RecordType(N5Constants.RecordType.INTERNAL_DOC_FOLLOW_UP);
        public static readonly RecordType InternalDocumentNoFollowUp = new RecordType(N5Constants.RecordType.INTERNAL_DOC_NO_FOLLOW_UP);
        public static readonly RecordType CasePresentation = new RecordType(N5Constants.RecordType.CASE_PRESENTATION);

        /// <summary>
        /// The private constructor and sealed class keep these five fields the only instances, so a
        /// RegistryEntry's Type is always one of them or null.
        /// </summary>
        private RecordType(string value) : base(value)
        {
        }
    }
}
