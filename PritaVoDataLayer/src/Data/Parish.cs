/*
 * A parish entity with name, address and phone fields; ParishMap maps only Name, Address, Zip and
 * City, so PostAddress and Phone are not mapped there.
 */
namespace PritaVoDataLayer.Data
{
    public class Parish
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string PostAddress { get; set; }
        public virtual string Address { get; set; }
        public virtual string Zip { get; set; }
        public virtual string City { get; set; }
        public virtual string Phone { get; set; }
    }
}
