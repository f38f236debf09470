/*
 * Adds a temp id, a Guid type, status text, and a referenced entity id with its Guid type to the
 * DMBaseObject fields, which already include DocumasterId.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMDocumasterResult: DMBaseObject
    {
        public string TempDocumasterId { get; set; }

        public Guid Type { get; set; }

        public string Status { get; set; }

        public string ReferenceEntityId { get; set; }

        public Guid ReferenceEntityType { get; set; }
    }
}
