/*
 * Request body for screening: target id and type, a screening code, and whether to apply
 * recursively.
 */
using System;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class N5Screen : IHttpBody {

        public long Id { get; set; }

        public string Type { get; set; }

        public string Code { get; set; }

        public bool Recursive { get; set; }
    }
}
