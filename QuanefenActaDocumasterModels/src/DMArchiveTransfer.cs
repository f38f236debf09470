/*
 * Bundles one archive with classification systems. The list starts empty and Archive stays null
 * until assigned.
 */
using System.Collections.Generic;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMArchiveTransfer
    {
        public DMArchive Archive { get; set; }

        public List<DMKlassificationSystem> KlassificationSystems { get; set; }

        public DMArchiveTransfer()
        {
            this.KlassificationSystems = new List<DMKlassificationSystem>();
        }
    }
}
