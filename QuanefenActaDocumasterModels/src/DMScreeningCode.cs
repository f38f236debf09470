/*
 * Screening code record whose two Guid keys are XmlIgnore'd, so XML carries only the code,
 * description and name.
 */
using System;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMScreeningCode
    {
        [XmlIgnore]
        public Guid PK_ScreeningCodeId { get; set; }

        public string Screeningcode { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        [XmlIgnore]
        public Guid F_ScreeningSystemId { get; set; }
    }
}
