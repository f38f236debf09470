/*
 * Record of one meeting's transfer to Documaster. It links the meeting, the committee, the
 * invitation and minutes ids and the archive list, keyed by the remote Guid.
 */
using System;

namespace LabSakData.Entities

{
    public class DocumasterTransfersForMeeting
    {
        public virtual Guid RemoteId { get; set; }
        public virtual DateTime DateTransferred { get; set; }
        public virtual int MeetingId { get; set; }
        public virtual string Utvalg { get; set; }
        public virtual int Innkalling_Id { get; set; }
        /// <summary>
        /// DocumasterTransfersForMeetingMap stores this in column Motebok_Id, not a column named
        /// after the property.
        /// </summary>
        public virtual int Møtebok_Id { get; set; }
        public virtual int AlisteId { get; set; }
    }
}
