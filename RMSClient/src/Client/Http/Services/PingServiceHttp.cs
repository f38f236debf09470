/*
 * Checks that the RMS server answers a GET to dots/v1/ping, and Ping returns true only for status
 * 200.
 */
using System.Net;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class PingServiceHttp : HttpServiceRMS, IPingService
    {
        private const string ACTION = "dots/v1/ping";

        public PingServiceHttp(HttpClientRMS client) : base(client)
        {
        }

        public bool Ping()
        {
            // Ping declares no exception of its own, but a ServiceException from PingHttp still
            // propagates.
            Response response = PingHttp();

            if (response.StatusCode == HttpStatusCode.OK)
                return true;

            return false;
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public StringResponse PingHttp()
        {
            // An empty string fills the body argument, the slot where other services pass their
            // request object.
            return Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.GET,
                "",
                new StringResponseHandler(System.Text.Encoding.UTF8)
            );
        }
    }
}
