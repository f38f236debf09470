/*
 * Case file model that links to its archive part, classes, parties, keywords and registry entries.
 * The base constructor gives each new instance a fresh Guid Id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{   
    public class DMCaseFile : DMBaseObject
    {
        public string AdministrativeUnit { get; set; }
        public DateTime CaseDate { get; set; }
        public string CaseResponsible { get; set; }

        /// <summary>
        /// XmlSerializer skips this, so only the CaseResponsible text goes into serialized XML.
        /// </summary>
        [XmlIgnore]
        public string CaseResponsibleUserId { get; set; }
        public string CaseSequenceNumber { get; set; }
        public DMKodeValue CaseStatus { get; set; }
        public DMKodeValue CaseType { get; set; }
        public int CaseYear { get; set; }

        public DMArchivePart ArchivePart { get; set; }
        /// <summary>
        /// Not serialized; the ArchivePart object is the serialized link, and nothing here keeps
        /// the two in step.
        /// </summary>
        [XmlIgnore]
        public Guid ArchivePartId { get; set; }
        public DMKlass Klass { get; set; }

        public DMKlass SecondaryClass { get; set; }
        public string CaseDescription { get; set; }

        public string CaseTitle { get; set; }

        public DateTime? CaseCloseDate { get; set; }
        
       
        public string Prefix { get; set; }
        public List<DMKeyword> Keywords { get; set; }
        public List<DMCaseParty> CaseParty { get; set; }
        public List<string> CasePartyNames { get; set; }
        public List<DMDocumentRegistryEntry> DocumentRegistryEntries { get; set; }

        public DMScreeningCode SelectedScreeningCode { get; set; }

        /// <summary>
        /// Hides DMBaseObject.CreatedDateTime, so code holding the object as DMBaseObject reads and
        /// writes a separate value.
        /// </summary>
        public DateTime CreatedDateTime { get; set; }


        public string Identificator { get; set; }


        public List<DMCaseParty> RemovedCaseParties { get; set; }

        public List<DMKeyword> RemovedKeywords { get; set; }

        public DMKlass RootKlassWithChildren { get; set; }


        /// <summary>
        /// Only these three lists are created; CasePartyNames, RemovedCaseParties and
        /// RemovedKeywords stay null until assigned.
        /// </summary>
        public DMCaseFile() : base()
        {
            this.Keywords = new List<DMKeyword>();
            this.DocumentRegistryEntries = new List<DMDocumentRegistryEntry>();
            this.CaseParty = new List<DMCaseParty>();
        }
    }
}
