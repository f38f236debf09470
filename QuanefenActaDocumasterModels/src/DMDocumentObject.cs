/*
 * Document within a registry entry, holding its versions. The constructor starts DocumentVersions
 * empty after the base constructor assigns Id.
 */
using System.Collections.Generic;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMDocumentObject:DMBaseObject
    {

        public List<DMDocumentVersion> DocumentVersions { get; set; }

        public DMKodeValue Documentmedium { get; set; }

        /// <summary>
        /// A plain int, so an unset number reads 0, whereas DMDocument uses a nullable int.
        /// </summary>
        public int DocumentNumber { get; set; }

        public string DocumentType { get; set; }

        public string Author { get; set; }

        public string Title { get; set; }

        public string DocumentDescription { get; set; }

        public DMKodeValue LinkedRecordAs { get; set; }

        /// <summary>
        /// A DMScreeningCode, kept apart from the inherited DMKodeValue ScreeningCode.
        /// </summary>
        public DMScreeningCode SelectedScreenCode { get; set; }

        public DMDocumentRegistryEntry DocumentRegistryEntry { get; set; }
        public DMDocumentObject() : base()
        {
            this.DocumentVersions = new List<DMDocumentVersion>();
        }
    }
}
