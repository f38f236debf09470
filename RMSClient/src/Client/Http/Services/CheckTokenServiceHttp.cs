/*
 * Asks the RMS server, with a GET to the check-token action, whether the client's current auth
 * token is still accepted. IsTokenValid turns the outcome into a bool: a 401, which the base class
 * raises as UnauthorizedException, becomes false, while any other translated failure still
 * propagates as an exception.
 */
using System.Net;
using System.Text;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class CheckTokenServiceHttp : HttpServiceRMS, ICheckTokenService
    {
        private const string ACTION = "dots/v1/check-token";

        public CheckTokenServiceHttp(HttpClientRMS client) : base(client)
        {
        }

        public bool IsTokenValid()
        {
            Response response;

            try
            {
                response = CheckTokenHttp();
            }

            catch (UnauthorizedException e)
            {
                // A rejected token is an expected answer here, so it becomes false instead of
                // escaping as an exception.
                return false;
            }

            // Only 200 counts as valid, so any other status that reaches this point returns false.
            return response.StatusCode == HttpStatusCode.OK;
        }

        /// <exception cref="UnauthorizedException">If the authentication token is invalid</exception>
        /// <exception cref="ServiceException">Implementation summary</exception>
        public StringResponse CheckTokenHttp()
        {
            return Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.GET,
                new StringResponseHandler(Encoding.UTF8)
            );
        }
    }
}
