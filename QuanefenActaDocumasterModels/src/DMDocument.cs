/*
 * Flat document row that does not derive from DMBaseObject, unlike DMDocumentObject. PkDocumentid
 * is Guid.Empty until the caller sets it, and the number and ExternalId may be null.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{   
    public class DMDocument
    {
        public Guid PkDocumentid { get; set; }
        public DMDocumentRegistryEntry Tbldocumentregistryentry { get; set; }
        public int? Documentnumber { get; set; }
        public string Documenttype { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string AttachAs { get; set; }
       
        public int? ExternalId { get; set; }

    }
}
