/*
 * Entity for a sender or receiver of a document, stored in tbAvsMot. Each row points back to its
 * Dokument, and Dokument.AddMottaker sets that link.
 */
using System;

namespace LabSakData.Entities
{
    public class AvsMot
    {
        public virtual Guid Id { get; set; }
        /// <summary>
        /// Many-to-one to the owning document; DokumentMap reads the collection inverse, so this
        /// reference writes the key.
        /// </summary>
        public virtual Dokument DokumentId { get; set; }
        public virtual string Navn { get; set; }
        public virtual string Postadresse { get; set; }
        public virtual string Postnr { get; set; }
        public virtual string Poststed { get; set; }
        public virtual string Telefon { get; set; }
        public virtual string Mobil { get; set; }
        public virtual string Epost { get; set; }
        /// <summary>
        /// The two flags are independent booleans; the code does not stop both being set.
        /// </summary>
        public virtual bool MainReceiver { get; set; }
        public virtual bool KopiMottaker { get; set; }
}
}
