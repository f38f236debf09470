/*
 * Classification system holding its classes. The constructor starts Classes empty after the base
 * constructor assigns Id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMKlassificationSystem : DMBaseObject
    {
    

        public string ClassificationType { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }

        public List<DMKlass> Classes { get; set; }
   
        /// <summary>
        /// Nullable, so it has three states: true, false and unset (null).
        /// </summary>
        public bool? SystemClassification { get; set; }

        public int Status { get; set; }

        public DMKlassificationSystem() : base()
        {
            this.Classes = new List<DMKlass>();
        }
    }
}
