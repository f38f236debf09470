using System;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMBaseObject
    {
        /// <summary>
        /// Local key only; it is not written to XML, so a deserialized object gets a fresh Guid
        /// from the constructor.
        /// </summary>
        [XmlIgnore]
        public Guid Id { get; set; }

        public string CreatedBy { get; set; }

        [XmlIgnore]
        public string CreatedByUserId { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DMKodeValue ScreeningCode { get; set; }

        /// <summary>
        /// Not serialized, so it is lost on an XML round trip.
        /// </summary>
        [XmlIgnore]
        public DateTime ScreeningDate { get; set; }

        //Documaster Id is the temp id which we receive from ADMA when creating new entities
        public string DocumasterId { get; set; }

        public DMBaseObject()
        {
            // Every new instance gets its own Guid, including ones built during deserialization.
            this.Id = Guid.NewGuid();
        }
    }
}
