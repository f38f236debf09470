/*
 * Document entity mapped to tbDokumenter, plus two enums for archive status and browse type. A
 * document carries its journal, case and sender fields inline, as well as Documaster transfer
 * data. Receivers live in a separate AvsMot collection, and AddMottaker fills it. The document
 * owns that collection through a cascade, so receivers are saved with it.
 */
using System;
using System.Collections.Generic;

namespace LabSakData.Entities
{
    /// <summary>
    /// No explicit values, so the members number 0 to 3 in declaration order; reordering them
    /// changes any stored number.
    /// </summary>
    public enum DocumasterArchiveStatus
    {
        dmCaseOpen,
        dmCaseClosed,
        dmCaseTransferred,
        dmCaseReopened
    }

    /// <summary>
    /// Explicit values, so casting dtInnkalling to int gives 23 and dtMøtebok gives 24.
    /// </summary>
    public enum DocBrowseType
    {
        dtInnkalling=23,
        dtMøtebok=24
    }

    public class Dokument
    {
        public virtual int ID { get; set; }
        public virtual int AListeId { get; set; }
        public virtual string Navn { get; set; }
        public virtual string Filnavn { get; set; }
        public virtual string DType { get; set; }
        public virtual int Template_ID { get; set; }
        public virtual string SakNr { get; set; }
        public virtual string UtvSaknr { get; set; }
        public virtual string DokumentNr { get; set; }
        public virtual string DokLøpeNr { get; set; }
        public virtual string LøpeÅr { get; set; }
        public virtual string JournalEnhet { get; set; }
        public virtual DateTime? JournalDato { get; set; }
        public virtual DateTime? Dato { get; set; }
        public virtual DateTime? RegDato { get; set; }
        public virtual string DokType { get; set; }
        public virtual string SaksBehandler { get; set; }
        public virtual string Status { get; set; }
        public virtual string Gradering { get; set; }
        public virtual string Hjemmel { get; set; }
        public virtual string Avgradering { get; set; }
        public virtual string Beskrivelse { get; set; }
        public virtual string NøkkelOrd1 { get; set; }
        public virtual string NøkkelOrd2 { get; set; }
        public virtual string TilleggsInfo { get; set; }
        public virtual string A_Navn { get; set; }
        public virtual string A_Adresse { get; set; }
        public virtual string A_Postnummer { get; set; }
        public virtual string A_Telefon { get; set; }
        public virtual string A_Email { get; set; }
        public virtual string Ref { get; set; }
        public virtual string YoursRef { get; set; }
        public virtual Guid DocumasterId { get; set; }
        public virtual DateTime? TransferDateDocumaster { get; set; }
        public virtual int UtvalgsId { get; set; }
        public virtual string UtvalgsNavn { get; set; }
        public virtual int MøteId { get; set; }

        /// <summary>
        /// Plain int, not DocBrowseType, so a DocBrowseType value must be cast to int when compared
        /// or assigned.
        /// </summary>
        public virtual int BrowseType { get; set; }

        /// <summary>
        /// Can be null on a new instance until AddMottaker creates the list.
        /// </summary>
        public virtual IList<AvsMot> Mottakere { get; set; }

        /// <summary>
        /// Links a receiver to this document. The back reference is set first because the inverse
        /// mapping persists the link from the AvsMot side. A null argument throws at the first
        /// line. The list does not check for duplicates, so adding the same receiver twice stores
        /// it twice.
        /// </summary>
        public virtual void AddMottaker(AvsMot Mottaker)
        {
            Mottaker.DokumentId = this;
            // Lazily creates the list so that callers need not set Mottakere before the first add.
            if (Mottakere == null)
                Mottakere = new List<AvsMot>();
            Mottakere.Add(Mottaker);
        }
    }
}
