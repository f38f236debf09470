/*
 * Organisation entity for tbOrganizations. Arkiv refers to it through its OrgId column.
 */
namespace LabSakData.Entities
{
    public class Organisasjon
    {
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Place { get; set; }
        public virtual string Address { get; set; }
        public virtual string Zip { get; set; }
        public virtual string Phone { get; set; }
        public virtual string Email { get; set; }
        public virtual string OrgNr { get; set; }
    }
}
