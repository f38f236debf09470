/*
 * Fluent NHibernate mapping of Arkiv to tbArkivListe, with a many-to-one reference to its
 * organisation.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class ArkivMap : ClassMap<Arkiv>

    {

        public ArkivMap()

        {

            // Leaves this table out of schema export and update, so the table must already exist.
            SchemaAction.None();

            Table("tbArkivListe");

            Id(x => x.Id);

            Map(x=>x.APlanType);

            Map(x => x.ArkivNavn);
            // The foreign key column is OrgId, not the default name derived from the property.
            References(x => x.Organisasjon).Column("OrgId");
            Map(x => x.DocumasterSerieId);
        }

    }
}
