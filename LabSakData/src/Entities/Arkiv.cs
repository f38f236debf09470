/*
 * Entity for one archive: its plan type, name, owning organisation and a Documaster series id.
 * ArkivMap maps it to a table.
 */
namespace LabSakData.Entities
{
    public class Arkiv
    {
        public virtual int Id { get; set; }
        public virtual int APlanType { get; set; }
        public virtual string ArkivNavn { get; set; }

        /// <summary>
        /// Many-to-one link, loaded through the OrgId column that ArkivMap sets.
        /// </summary>
        public virtual Organisasjon Organisasjon { get; set; }

        public virtual long DocumasterSerieId { get; set; }

    }
}
