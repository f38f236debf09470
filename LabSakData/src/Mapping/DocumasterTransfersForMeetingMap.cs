/*
 * Fluent NHibernate mapping of meeting transfer records, keyed by the remote Guid, with the
 * default table name.
 */
using FluentNHibernate.Mapping;
using LabSakData.Entities;

namespace LabSakData.Mapping
{
    public class DocumasterTransfersForMeetingMap : ClassMap<DocumasterTransfersForMeeting>

    {

        public DocumasterTransfersForMeetingMap()

        {
            Id(x=>x.RemoteId);
            Map(x => x.AlisteId);
            Map(x => x.DateTransferred);
            Map(x => x.Innkalling_Id);
            Map(x => x.MeetingId);
            // An explicit column name maps the property Møtebok_Id to Motebok_Id.
            Map(x => x.Møtebok_Id).Column("Motebok_Id");
            Map(x => x.Utvalg);

        }

    }
}
