/*
 * Like the screen body but without a code: only id, type and a recursive flag.
 */
using System;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class N5Unscreen : IHttpBody {

        public long Id { get; set; }

        public string Type { get; set; }

        public bool Recursive { get; set; }
    }
}
