/*
 * Fluent NHibernate mapping of Dokument to tbDokumenter. The table is left to exist already, and
 * ids come from the database. Most properties map by name. Committee fields use renamed columns,
 * and the receiver collection cascades from the document.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    // tbDokumenter

    public class DokumentMap : ClassMap<Dokument>

    {

        public DokumentMap()

        {

            // Keeps schema export and update from creating or altering this table.
            SchemaAction.None();

            Table("tbDokumenter");

            // The database assigns the identity on insert, so a new document has no ID until it is
            // flushed.
            Id(x => x.ID).GeneratedBy.Identity();

            // Mapped as a plain int, so the archive link is not checked or loaded by NHibernate.
            Map(x => x.AListeId);
            Map(x => x.Avgradering);
            Map(x => x.A_Adresse);
            Map(x => x.A_Email);
            Map(x => x.A_Navn);
            Map(x => x.A_Postnummer);
            Map(x => x.A_Telefon);
            Map(x => x.Beskrivelse);
            Map(x => x.Dato);
            Map(x => x.DokLøpeNr);
            Map(x => x.DokType);
            Map(x => x.DokumentNr);
            Map(x => x.DType);
            Map(x => x.Filnavn);
            Map(x => x.Gradering);
            Map(x => x.Hjemmel);
            Map(x => x.JournalDato);
            Map(x => x.JournalEnhet);
            Map(x => x.LøpeÅr);
            Map(x => x.Navn);
            Map(x => x.NøkkelOrd1);
            Map(x => x.NøkkelOrd2);
            Map(x => x.Ref);
            Map(x => x.RegDato);
            Map(x => x.SakNr);
            Map(x => x.SaksBehandler);
            Map(x => x.Status);
            Map(x => x.Template_ID);
            Map(x => x.TilleggsInfo);
            Map(x => x.UtvSaknr);
            Map(x => x.YoursRef);
            Map(x => x.DocumasterId);
            // Nullable so that a document not yet transferred can keep the date empty.
            Map(x => x.TransferDateDocumaster).Nullable();
            // The committee id and name use the columns Utv_ID and Utv_Navn rather than the
            // property names.
            Map(x => x.UtvalgsId).Column("Utv_ID");
            Map(x => x.UtvalgsNavn).Column("Utv_Navn");
            Map(x => x.MøteId);
            // Stored as a bare int column, so DocBrowseType values go in as their numbers.
            Map(x => x.BrowseType);

            // Recipients are saved and deleted together with the document; their DokumentId
            // reference writes the key column, so every AvsMot needs a document before it is flushed.
            HasMany(x => x.Mottakere).Inverse().Cascade.All();



        }

    }
}
