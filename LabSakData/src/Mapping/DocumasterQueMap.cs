/*
 * Fluent NHibernate mapping of the Documaster queue. No table name is given and schema actions are
 * not disabled, so defaults apply to both.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class DocumasterQueMap : ClassMap<DocumasterQue>
    {
        public DocumasterQueMap()
        {
            // Guid key with no generator named, so the library default applies.
            Id(x=>x.DocumasterQueId);
            Map(x => x.AlisteId);
            Map(x => x.CreatedByUserId);
            Map(x => x.DocumasterSerieId);
            Map(x => x.DokId);
            Map(x => x.QueDate);
            // Row info is limited to 500 characters in the mapped column.
            Map(x => x.RowInfo).Length(500);
             
        }

    }
}
