/*
 * Fluent NHibernate mapping of Organisasjon to tbOrganizations, left out of schema export and
 * update.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class OrganisasjonMap : ClassMap<Organisasjon>

    {

        public OrganisasjonMap()

        {

            // The table is expected to exist already; schema tools will not touch it.
            SchemaAction.None();

            Table("tbOrganizations");

            // No generator is named for this int key, so the library default applies.
            Id(x => x.ID);

            Map(x => x.Address);
            Map(x => x.Email);
            Map(x => x.Name);
            Map(x => x.OrgNr);
            Map(x => x.Phone);
            Map(x => x.Place);
            Map(x => x.Zip);

        }

    }
}
