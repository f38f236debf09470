/*
 * Queue entry that pairs a document and an archive list by plain integer ids with a Documaster
 * series, plus who queued it, when, and free-text row info.
 */
using System;

namespace LabSakData.Entities
{
    public class DocumasterQue
    {
        public virtual Guid DocumasterQueId { get; set; }
        public virtual int CreatedByUserId { get; set; }
        public virtual DateTime QueDate { get; set; }
        /// <summary>
        /// Held as a plain int, not a mapped reference, so NHibernate does not check it against any
        /// archive row.
        /// </summary>
        public virtual int AlisteId { get; set; }
        public virtual int DokId { get; set; }
        public virtual  int RowVersion { get; set; }
        public virtual string RowInfo { get; set; }
        public virtual long DocumasterSerieId { get; set; }
    }
}
