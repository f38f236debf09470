/*
 * Copies the response body into a caller-supplied stream, rewinding it when it can seek, and
 * returns that same stream in the result. The response stream is disposed; the caller's stream
 * stays open and belongs to the caller.
 */
using CommonClient.ResponseHandlers.ResponseClasses;
using CommonClient.Utils;
using System.IO;
using System.Net;

namespace CommonClient.ResponseHandlers.Handlers
{
    public class OutputStreamResponseHandler : IResponseHandler<OutputStreamResponse>
    {
        private Stream os;
        public OutputStreamResponseHandler(Stream os)
        {
            this.os = os;
        }
        public OutputStreamResponse HandleResponse(HttpWebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            {
                StreamUtils.Copy(stream, os);
            }

            return new OutputStreamResponse(response.ContentType, response.StatusCode, response.StatusDescription, os);
        }
    }
}
