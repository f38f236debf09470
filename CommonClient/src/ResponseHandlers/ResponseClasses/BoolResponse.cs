/*
 * Result of BoolResponseHandler: the status details plus the body parsed as a JSON boolean.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.ResponseClasses
{
    public class BoolResponse: Response
    {
        public bool Response { get; private set; }
        public BoolResponse(string contenType, HttpStatusCode statusCode, string statusMessage, bool response) : base(contenType, statusCode, statusMessage)
        {
            Response = response;
        }
    }
}
