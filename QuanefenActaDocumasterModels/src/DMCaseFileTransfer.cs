/*
 * Carries case files and classification systems, both lists starting empty.
 */
using System.Collections.Generic;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMCaseFileTransfer
    {
        public List<DMCaseFile> CaseFiles { get; set; }

        /// <summary>
        /// Under XmlSerializer the lowercase name becomes the element name, so renaming it changes
        /// the serialized form.
        /// </summary>
        public List<DMKlassificationSystem> klassificationSystems { get; set; }

        public DMCaseFileTransfer()
        {
            this.CaseFiles = new List<DMCaseFile>();
            this.klassificationSystems = new List<DMKlassificationSystem>();
        }
    }
}
