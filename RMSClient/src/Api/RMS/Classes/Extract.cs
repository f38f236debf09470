/*
 * Request body for an extract: a map from string keys to lists of long ids naming the objects to
 * include, plus optional flags and free-text separation and naming fields.
 */
using System;
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class Extract : IHttpBody {
        /// <summary>
        /// Starts empty; each key holds its own list, so several ids can be grouped under one key.
        /// </summary>
        private Dictionary<String, LinkedList<long>> includedObjects = new Dictionary<String, LinkedList<long>>();

        public Dictionary<string, LinkedList<long>> IncludedObjects {
            get { return includedObjects; }
            set { this.includedObjects = value; }
        }

        /// <summary>
        /// The flags are bool?, so an unset option stays null and can be told apart from an
        /// explicit false.
        /// </summary>
        public bool? Asynchronous { get; set; }

        public bool? IncludeDocuments { get; set; }

        public bool? IncludeInitialRevisions { get; set; }

        public bool? IncludeArchiveFormats { get; set; }

        public bool? IncludeProductionFormats { get; set; }

        public string InboundSeparation { get; set; }

        public string OutboundSeparation { get; set; }

        public string DeliveringAuthorityName { get; set; }

        public string ContactPersonName { get; set; }

        public string ProducerName { get; set; }

        public string Comment { get; set; }
    }
}
