/*
 * Registry entry model tying a case file to its documents, correspondence parties and keywords.
 * Several Guid keys are XmlIgnore'd while their object or name counterparts are serialized, so XML
 * carries objects and names rather than ids. The constructor creates the three main lists; the
 * Removed lists stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{   
    public class DMDocumentRegistryEntry : DMBaseObject
    {
        public string Author { get; set; }
       
        public string Description { get; set; }
        public DMKodeValue DocumentMedium { get; set; }
        public List<DMKeyword> Keywords { get; set; }
        public string Title { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime DueDate { get; set; }
        public string PublicTitle { get; set; }
        public DateTime PublicAccessAssessmentDate { get; set; }
        /// <summary>
        /// Only ReceiveDate and SentDate are nullable; the other dates read DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime? ReceiveDate { get; set; }
        public DateTime RecordDate { get; set; }
        public string RecordResponsible { get; set; }
        [XmlIgnore]
        public string RecordResponsibleUserId { get; set; }
        public string RecordId { get; set; }
 
        public int RecordSequenzeNumber { get; set; }
        public DMKodeValue RecordStatus { get; set; }

        public DMKodeValue RecordType { get; set; }

        public int RecordYear { get; set; }

        public DateTime? SentDate { get; set; }

        public List<DMDocumentObject> DocumentObjects { get; set; }

        public List<DMCorrespondenceParty> CorrespondenceParties { get; set; }

        public string Parties { get; set; }

        public string Identificator { get; set; }

        public string ClassCode { get; set; }

        /// <summary>
        /// CaseFileId and CaseFile are separate members; setting one does not update the other.
        /// </summary>
        [XmlIgnore]
        public Guid CaseFileId { get; set; }

        /// <summary>
        /// If this CaseFile also lists the entry in its DocumentRegistryEntries, the graph is
        /// circular and XmlSerializer cannot write it.
        /// </summary>
        public DMCaseFile CaseFile { get; set; }

        /// <summary>
        /// Left out of XML; only DocumentTypeName below is serialized for the type.
        /// </summary>
        [XmlIgnore]
        public Guid DocumentType { get; set; }

        public string DocumentTypeName { get; set; }

        public DMScreeningCode SelectedScreeningCode { get; set; }

        public List<DMCorrespondenceParty> RemovedCorrespondenceParties { get; set; }

        public List<DMKeyword> RemovedKeywords { get; set; }


        public DMDocumentRegistryEntry() : base()
        {
            this.CorrespondenceParties = new List<DMCorrespondenceParty>();
            this.Keywords = new List<DMKeyword>();
            this.DocumentObjects = new List<DMDocumentObject>();
        }
    }
}
