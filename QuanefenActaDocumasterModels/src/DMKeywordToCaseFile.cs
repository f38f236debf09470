/*
 * Keyword text with its own Guid key, without DMBaseObject's fields.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMKeywordToCaseFile
    {
        public Guid PkKeywordtocasefileid { get; set; }
        public string Keyword { get; set; }
    }
}
