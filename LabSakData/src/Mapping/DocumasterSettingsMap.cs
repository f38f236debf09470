/*
 * Fluent NHibernate mapping of the Documaster connection settings, left out of schema export and
 * update, with a caller-assigned key.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class DocumasterSettingsMap : ClassMap<DocumasterSettings>
    {
        public DocumasterSettingsMap()
        {
            SchemaAction.None();

            // Assigned generator: NHibernate never creates this id, so every new row needs its
            // Guid set by code.
            Id(x => x.Id).GeneratedBy.Assigned();
            Map(x => x.Activate);
            Map(x => x.Password);
            Map(x => x.Url);
            Map(x => x.Username);
            Map(x => x.CertificatePwd);

        }

    }
}
