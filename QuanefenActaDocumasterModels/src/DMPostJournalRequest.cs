/*
 * Tenant id with a FromDate to ToDate range; nothing checks their order.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMPostJournalRequest
    {
        public Guid TenantSsoId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
