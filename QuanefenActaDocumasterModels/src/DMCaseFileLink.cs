/*
 * Plain link record between two Guids with a numeric type, plus the enum of link kinds.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMCaseFileLink
    {
        public Guid PK_CaseFileLinkId { get; set; }
        public Guid FromId { get; set; }
        public Guid ToId { get; set; }
        public int LinkType { get; set; }
        public string EntityLinkTitle { get; set; }
        public string EntityLinkDescription { get; set; }
        public string EntityLinkNumber { get; set; }
    }


    /// <summary>
    /// Numbering starts at 1, so 0, the default of an int or enum, matches no member.
    /// </summary>
    public enum CaseFileLinkType
    {

        CaseFile = 1,
        DocumentRegistry = 2,
        Url = 3,
        Attachment = 4
    }
}
