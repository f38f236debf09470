/*
 * Archive root that carries its archive parts. The constructor starts ArchiveParts empty, while
 * ArchiveStatus stays null until set.
 */
using System.Collections.Generic;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMArchive : DMBaseObject
    {
        
        public List<DMArchivePart> ArchiveParts { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DMKodeValue ArchiveStatus { get; set; }

        public DMArchive()
        {
            this.ArchiveParts = new List<DMArchivePart>();
        }
    }
}
