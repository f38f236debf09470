/*
 * Request body naming a source object by id and type, the reference field and related type to
 * follow, and a page by start and size.
 */
using System;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class RelatedObjects : IHttpBody {
        public long Id { get; set; }

        public string Type { get; set; }

        public string RefField { get; set; }

        public string RelatedType { get; set; }

        public long Start { get; set; }

        public long PageSize { get; set; }
    }
}
