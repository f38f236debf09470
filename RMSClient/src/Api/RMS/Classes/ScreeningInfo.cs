/*
 * Response body: a two-level string map of screening entries and an unscreen flag; Screen stays
 * null until it is set.
 */
using System;
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class ScreeningInfo : IHttpBody {
        public Dictionary<String, Dictionary<String, String>> Screen { get; set; }

        public bool Unscreen { get; set; }
    }
}
