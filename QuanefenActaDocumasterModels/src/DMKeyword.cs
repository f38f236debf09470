using System;
using System.Xml.Serialization;


namespace Quanefen.Acta.DocumasterModels
{
    //Class to hold keywords for documenttregistryEntity 
    public class DMKeyword : DMBaseObject
    {
        /// <summary>
        /// Differs in case from the Keyword property on the link classes.
        /// </summary>
        public string KeyWord { get; set; }

        [XmlIgnore]
        public Guid PkKeywordid { get; set; }
        
    }
}
