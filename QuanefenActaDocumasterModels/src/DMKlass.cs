/*
 * Class node in a classification tree, linked both by the ParentId and RefKlassificationSystem
 * Guids and by object references.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMKlass : DMBaseObject
    {
        public string ClassCode { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// No constructor creates this, so it is null, not empty, until assigned.
        /// </summary>
        public List<DMKlass> Children { get; set; }

     
        public Guid ParentId { get; set; }

        public Guid RefKlassificationSystem { get; set; }

        public string Title { get; set; }

        public DMKlassificationSystem ClassificationSystem { get; set; }

        //Used to newly created class under a parent
        public string ParentClassDocumasterId { get; set; }
    }
}
