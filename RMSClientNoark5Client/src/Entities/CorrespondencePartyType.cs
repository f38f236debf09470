/*
 * Defines the six allowed correspondence party types as shared static instances, each wrapping a
 * code from N5Constants.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The type of a correspondence party.
    /// </summary>
    public sealed class CorrespondencePartyType : CodeValue
    {
        public static readonly CorrespondencePartyType Sender = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.SENDER);
        public static readonly CorrespondencePartyType Recipient = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.RECIPIENT);
        public static readonly CorrespondencePartyType CopyRecipient = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.COPY_RECIPIENT);
        public static readonly CorrespondencePartyType GroupRecipient = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.GROUP_RECIPIENT);
        public static readonly CorrespondencePartyType InternalSender = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.INTERNAL_SENDER);
        public static readonly CorrespondencePartyType InternalRecipient = new CorrespondencePartyType(N5Constants.CorrespondencePartyType.INTERNAL_RECIPIENT);

        /// <summary>
        /// The constructor is private and the class sealed, so no other value can be created: these
        /// six fields are the only instances, and two parties with the same type hold the same
        /// object.
        /// </summary>
        private CorrespondencePartyType(string value) : base(value)
        {
        }
    }
}
