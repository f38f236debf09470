/*
 * Maps DocumasterSettings with no Table call, so the table name comes from the mapping convention
 * rather than an explicit name.
 */
using FluentNHibernate.Mapping;
using PritaVoDataLayer.Data;

namespace PritaVoDataLayer.Mapping
{
    public class DocumasterSettingsMap : ClassMap<DocumasterSettings>
    {
        public DocumasterSettingsMap()
        {
            // SchemaAction.None keeps NHibernate schema export and update tools from creating or
            // altering this table.
            SchemaAction.None();
            Id(x => x.Id);
            Map(x => x.Activate);
            Map(x => x.Password);
            Map(x => x.Url);
            Map(x => x.Username);
            Map(x => x.CertificatePwd);
            Map(x => x.CertificateTimestamp);
        }
    }
}
