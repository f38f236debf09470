/*
 * Fluent NHibernate mapping of AvsMot to tbAvsMot. Each receiver row refers to its document
 * through the DokumentId column.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class AvsMotMap : ClassMap<AvsMot>
    {
        public AvsMotMap()
        {
            SchemaAction.None();

            Table("tbAvsMot");

            // Guid key with no generator named, so the library default for Guid ids applies.
            Id(x => x.Id);

            // This reference writes DokumentId, because DokumentMap's collection is inverse.
            References(c => c.DokumentId).Column("DokumentId");
            Map(c => c.Epost);
            Map(c => c.KopiMottaker);
            Map(c => c.MainReceiver);
            Map(c => c.Mobil);
            Map(c => c.Navn);
            Map(c => c.Postadresse);
            Map(c => c.Postnr);
            Map(c => c.Poststed);
            Map(c => c.Telefon);
        }
    }

}
