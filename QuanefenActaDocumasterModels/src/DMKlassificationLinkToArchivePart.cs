/*
 * Links an archive part to a classification system with a from-date, an int status and a case-file
 * count. It carries both the inherited Id and its own key.
 */
using System;


namespace Quanefen.Acta.DocumasterModels
{
    public class DMKlassificationLinkToArchivePart : DMBaseObject
    {
        public Guid Pk_KlassificationLnkId { get;set; }

        public DateTime Fromdate { get; set; }


        public DMKlassificationSystem KlassificationSystem { get; set; }


        public int Status { get; set; }

        public int CaseFileCountForYear { get; set; }

    }
}
