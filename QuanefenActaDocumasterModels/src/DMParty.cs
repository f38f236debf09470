/*
 * Shared contact fields for DMCaseParty and DMCorrespondenceParty, on top of DMBaseObject's id and
 * creation fields.
 */
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMParty : DMBaseObject
    {
        public string City { get; set; }
        public string ContactPerson { get; set; }

        public string Country { get; set; }

        public string EmailAddress { get; set; }
        public string MailingAddress { get; set; }

        /// <summary>
        /// Stored as plain strings; nothing here checks their format.
        /// </summary>
        public string SocialSecurityNumber { get; set; }
        public string PhoneNumber { get; set; }
        public string PostalCode { get; set; }
        public string TempPersonalNumber { get; set; }


        //This is name of the party
        public string  Name { get; set; }
        public string Organizationnumber  { get; set; }


        /// <summary>
        /// XmlIgnore'd, so the party type number is not written to XML and reads 0 after
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public int Partytype { get; set; }

        public string Mobilenumber { get; set; }

        public string correspondenceOptions { get; set; }
    }
}
