/*
 * Result of StringResponseHandler: the status details plus the whole body as text.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.ResponseClasses
{
    public class StringResponse : Response
    {
        public string Response { get; private set; }
        public StringResponse(string contenType, HttpStatusCode statusCode, string statusMessage, string response) : base(contenType, statusCode, statusMessage)
        {
            Response = response;
        }
    }
}
