/*
 * Same shape as DMKeywordToCaseFile: a Guid key and the keyword text.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMKeywordToDocumentRegistryEntry
    {
        public Guid PkKeywordtodocregentryid { get; set; }
        public string Keyword { get; set; }
    }

}
