/*
 * Fetches a document by id with a GET to the download action and writes the response body into a
 * stream the caller supplies. Download calls DownloadHttp and drops the response wrapper.
 */
using System.IO;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class DownloadServiceHttp : HttpServiceRMS, IDownloadService
    {
        private const string ACTION = "dots/v1/download";

        public DownloadServiceHttp(HttpClientRMS client) : base(client)
        {
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public void Download(string docId, Stream outputStream)
        {
            DownloadHttp(docId, outputStream);
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public OutputStreamResponse DownloadHttp(string docId, Stream outputStream)
        {
            // The id is appended to the path as given, so docId "42" requests
            // dots/v1/download/?id=42. The handler writes the body into outputStream, which the
            // caller owns.
            return Call(
                GetClient().ServerAddress,
                ACTION + "/?id=" + docId,
                HttpMethod.GET,
                new OutputStreamResponseHandler(outputStream)
            );
        }
    }
}
