/*
 * Request or response body holding a dictionary from string keys to long ids; the getter returns
 * the live dictionary, which starts empty.
 */
using System;
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes
{
    public class Created : IHttpBody
    {
        // tempId -> objectId
        private Dictionary<String, long> mapped = new Dictionary<String, long>();

        public Dictionary<string, long> Mapped
        {
            get { return mapped; }
            set { this.mapped = value; }
        }

    }
}
