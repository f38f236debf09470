/*
 * Result of OutputStreamResponseHandler. OutputStream is the caller's own stream, already filled
 * with the body and rewound when it can seek.
 */
using System.IO;
using System.Net;

namespace CommonClient.ResponseHandlers.ResponseClasses
{
    public class OutputStreamResponse : Response
    {
        public Stream OutputStream { get; private set; }

        public OutputStreamResponse(string contenType, HttpStatusCode statusCode, string statusMessage, Stream outputStream) 
            : base(contenType, statusCode, statusMessage)
        {
            OutputStream = outputStream;
        }
    }
}
