/*
 * Fluent NHibernate mapping of ArkivSak to tbArkivSaker. The table is outside schema generation,
 * ids come from the database, and the archive is loaded as a reference.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    // tbArkivSaker

    public class ArkivSakMap : ClassMap<ArkivSak>

    {

        public ArkivSakMap()

        {

            SchemaAction.None();

            Table("tbArkivSaker");

            // Identity generator: the database assigns the ID on insert, so it is known only after
            // the row is written.
            Id(x => x.ID).GeneratedBy.Identity();

            // Column name given explicitly, because the property holds an Arkiv object rather than
            // an int.
            References(x => x.AlisteId).Column("AlisteId");
            Map(x => x.AntallDok);
            Map(x => x.ArkivNøkkel);
            Map(x => x.Avgradering);
            Map(x => x.Gradering);
            Map(x => x.Hjemmel);
            Map(x => x.KryssRef);
            Map(x => x.Saksansvarlig);
            Map(x => x.SaksAnsvId);
            Map(x => x.Saksdato);
            Map(x => x.Saksnummer);
            Map(x => x.SaksTittel);
            Map(x => x.SecondaryKey);
            Map(x => x.SisteDok);
            Map(x => x.Status);
            Map(x => x.TilleggsInfo);
            Map(x => x.Utvalg);
            Map(x => x.DocumasterId);
            // The three nullable dates are marked Nullable so that the column allows NULL,
            // matching the DateTime? properties.
            Map(x => x.DocumasterTransferDate).Nullable();
            Map(x => x.LastChangeDate).Nullable();
            Map(x => x.CaseClosedDate).Nullable();

        }

    }
}
