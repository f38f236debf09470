/*
 * Request record for one journal document: requester contact details, e-mail subject and body,
 * dates, IP address, document id, file name and status text. RequestDate and SentDate are
 * non-nullable, so unset ones read DateTime.MinValue.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMPostJournalDocumentRequest
    {
        public Guid RequestId { get; set; }
        public Guid TenantSsoId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Organization { get; set; }
        public string Email { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public DateTime RequestDate { get; set; }
        public string IpAddress { get; set; }
        public DateTime SentDate { get; set; }
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public string Status { get; set; }
    }
}
