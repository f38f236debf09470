/*
 * A plain entity for one license request, with a customer number, a send date and two Guid keys,
 * stored through OrganizationLicenseMap.
 */
using System;

namespace PritaVoDataLayer.Data
{
    public class OrganizationLicense
    {
        public virtual Guid Id { get; set; }
        public virtual string CustomerNumber { get; set; }
        public virtual DateTime RequestSentDate { get; set; }
        public virtual Guid LicenseRequestId { get; set; }
        public virtual Guid OrganizationSSOId { get; set; }
    }
}
