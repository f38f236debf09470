/*
 * Extends DMParty with unit, caseworker and type. DocumentRegistryEntryId is XmlIgnore'd, so that
 * Guid is left out of serialized XML.
 */
using System;
using System.Xml.Serialization;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMCorrespondenceParty : DMParty
    {
        public string AdministrativeUnit { get; set; }
        public string CaseWorker { get; set; }
        public DMKodeValue CorrespondencePartyType { get; set; }
        [XmlIgnore]
        public Guid DocumentRegistryEntryId { get; set; }
    }

    }
