/*
 * Logs in by POSTing to idp/login on the client's IdpAddress, not its ServerAddress, and stores
 * the returned string as the client's AuthToken. Login returns that token, and a rejected login
 * surfaces as UnauthorizedException through the base class.
 */
using System.Text;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class LoginServiceHttp : HttpServiceRMS, ILoginService
    {
        private const string ACTION = "idp/login";

        public LoginServiceHttp(HttpClientRMS client) : base(client)
        {
        }

        /// <exception cref="UnauthorizedException">Implementation summary</exception>
        /// <exception cref="ServiceException">Implementation summary</exception>
        public string Login(string username, string password)
        {
            return LoginHttp(username, password).Response;
        }

        /// <exception cref="UnauthorizedException">Implementation summary</exception>
        /// <exception cref="ServiceException">Implementation summary</exception>
        public StringResponse LoginHttp(string username, string password)
        {
            // Both null arguments fill the slots before the handler with nothing. The username and
            // password go in as Call's last two arguments.
            StringResponse response = Call(
                GetClient().IdpAddress,
                ACTION,
                HttpMethod.POST,
                null,
                null,
                new StringResponseHandler(Encoding.UTF8),
                username,
                password
            );

            // Runs only if Call returned, so a failed login leaves the previous token in place.
            GetClient().AuthToken = response.Response;
            return response;
        }
    }
}
