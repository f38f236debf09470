/*
 * Base of every typed call result: the content type, status code and status description, copied
 * from the HttpWebResponse by each handler and read-only afterwards.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.ResponseClasses
{
    public abstract class Response
    {
        public Response(string contenType, HttpStatusCode statusCode, string statusMessage)
        {
            ContentType = contenType;
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }

        public string ContentType { get; private set; }
        public HttpStatusCode StatusCode { get; private set; }
        public string StatusMessage { get; private set; }
    }
}
