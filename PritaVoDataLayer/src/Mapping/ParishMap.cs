/*
 * Maps Parish to tbLamParish with an integer key that NHibernate generates itself.
 */
using FluentNHibernate.Mapping;
using PritaVoDataLayer.Data;

namespace PritaVoDataLayer.Mapping
{
    public class ParishMap : ClassMap<Parish>
    {
        public ParishMap()
        {
            SchemaAction.None();
            Table("tbLamParish");
            // Increment makes NHibernate read the current maximum Id once and count up in memory,
            // so the ids stay unique only while a single process inserts rows.
            Id(x => x.Id).GeneratedBy.Increment();
            Map(x => x.Name);
            Map(x => x.Address);
            Map(x => x.Zip);
            Map(x => x.City);
        }
    }
}
