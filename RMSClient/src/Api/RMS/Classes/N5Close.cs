/*
 * Request body naming one object by id and type, with a code and a recursive flag.
 */
using System;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class N5Close : IHttpBody {

        public long Id { get; set; }

        public string Type { get; set; }

        public string Code { get; set; }

        public bool Recursive { get; set; }
    }
}
