/*
 * Entity for one archive case (saksmappe), mapped to tbArkivSaker by ArkivSakMap. Its archive is
 * held as a full Arkiv object, not a bare key, and the Documaster id and transfer date record the
 * hand-off to that system. Members are virtual so that NHibernate can build lazy-loading proxies.
 */
using System;

namespace LabSakData.Entities
{
    public class ArkivSak
    {
        public virtual int ID { get; set; }
        /// <summary>
        /// Despite the name, this holds the whole Arkiv object; the AlisteId column supplies its
        /// key.
        /// </summary>
        public virtual Arkiv AlisteId { get; set; }
        public virtual string Saksnummer { get; set; }
        public virtual DateTime Saksdato { get; set; }
        public virtual string SaksTittel { get; set; }
        public virtual string Utvalg { get; set; }
        public virtual string Gradering { get; set; }
        public virtual string Hjemmel { get; set; }
        public virtual string Avgradering { get; set; }
        public virtual string TilleggsInfo { get; set; }
        public virtual string Saksansvarlig { get; set; }
        public virtual string Status { get; set; }
        public virtual string ArkivNøkkel { get; set; }
        public virtual string KryssRef { get; set; }
        public virtual int AntallDok { get; set; }
        /// <summary>
        /// Nullable, so a case with no registered documents can leave it empty.
        /// </summary>
        public virtual DateTime? SisteDok { get; set; }
        public virtual int SaksAnsvId { get; set; }
        public virtual string SecondaryKey { get; set; }
        public virtual Guid DocumasterId { get; set; }
        public virtual DateTime? DocumasterTransferDate { get; set; }

        /// <summary>
        /// Together with CaseClosedDate, this is mapped as nullable, so a null stays a database
        /// NULL rather than a default date.
        /// </summary>
        public virtual DateTime? LastChangeDate { get; set; }
        public virtual DateTime? CaseClosedDate { get; set; }
    }
}
