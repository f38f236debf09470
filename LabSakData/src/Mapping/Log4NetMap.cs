/*
 * Fluent NHibernate mapping of the Log4Net entity with default table naming and schema actions.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class Log4NetMap: ClassMap<Log4Net>
    {

        public Log4NetMap()
        {
            // No generator is named, so the library default for an int id applies.
            Id(x => x.Id);
            Map(x => x.Level);
            Map(x => x.Logger);
            Map(x => x.Message);
            Map(x => x.Date);
            Map(x => x.Thread);
            Map(x => x.Exception);
        }
    }

}
