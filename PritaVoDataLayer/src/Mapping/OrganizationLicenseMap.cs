/*
 * Maps OrganizationLicense to tbOrganizationLicense, keyed by the Guid Id with no explicit
 * generator, so the convention default for Guid identifiers applies.
 */
using FluentNHibernate.Mapping;
using PritaVoDataLayer.Data;

namespace PritaVoDataLayer.Mapping
{
    public class OrganizationLicenseMap : ClassMap<OrganizationLicense>
    {
        public OrganizationLicenseMap()
        {
            SchemaAction.None();
            Table("tbOrganizationLicense");
            Id(x => x.Id);
            Map(x => x.LicenseRequestId);
            Map(x => x.OrganizationSSOId).Nullable();
            Map(x => x.CustomerNumber);
            Map(x => x.RequestSentDate);
        }
    }
}
