/*
 * Archive part with its linked classification systems and a status. Id comes from the DMBaseObject
 * constructor, and the constructor here fills the list and the status, so callers need no null
 * checks on them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{   
    public class DMArchivePart: DMBaseObject
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ArchiveId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<DMKlassificationLinkToArchivePart> KlassificationSystems { get; set; }

        public DMKodeValue ArchivePartStatus { get; set; }

        public string Prefix { get; set; }

        public bool HasCaseFiles { get; set; }

        /// <summary>
        /// The constructor does not set this, so it and KlassificationSystemLink are null until a
        /// caller assigns them.
        /// </summary>
        public DMKlassificationSystem PrimaryKlassificationSystem { get; set; }

        public DMKlassificationLinkToArchivePart KlassificationSystemLink { get; set; }

        public DMArchivePart()
        {
            this.KlassificationSystems = new List<DMKlassificationLinkToArchivePart>();
            this.ArchivePartStatus = new DMKodeValue();

        }
    }

}
