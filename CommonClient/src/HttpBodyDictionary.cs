/*
 * Lets a plain dictionary serve as an IHttpBody, so it is sent as a JSON request body.
 */
using System.Collections.Generic;

namespace CommonClient
{
    public class HttpBodyDictionary : Dictionary<string, object>, IHttpBody
    {
        public HttpBodyDictionary(Dictionary<string, object> dict) : base(dict)
        {
        }
    }
}
