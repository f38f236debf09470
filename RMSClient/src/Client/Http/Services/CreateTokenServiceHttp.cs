/*
 * Builds an Identity through chained setters, then PUTs it as the request body to the create-token
 * action on the RMS server. The returned string replaces the client's AuthToken, and the builder
 * is then cleared so the next token starts from an empty Identity. Name, EffectiveUserId and
 * RealUserId overwrite their value on each call. Role, AccessCode and AccessCodeGrant add to
 * collections, so repeated calls accumulate entries.
 */
using System.Text;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class CreateTokenServiceHttp : HttpServiceRMS, ICreateTokenService
    {
        private const string ACTION = "dots/v1/create-token";
        /// <summary>
        /// Holds the fields set since construction or since the last successful CreateTokenHttp,
        /// whichever came later.
        /// </summary>
        private Identity identity;

        public CreateTokenServiceHttp(HttpClientRMS client) : base(client)
        {
            identity = new Identity();
        }

        public ICreateTokenService Name(string name)
        {
            identity.Name = name;
            return this;
        }

        public ICreateTokenService EffectiveUserId(string effectiveUserId)
        {
            identity.EffectiveUserId = effectiveUserId;
            return this;
        }

        public ICreateTokenService RealUserId(string realUserId)
        {
            identity.RealUserId = realUserId;
            return this;
        }

        public ICreateTokenService Role(string role)
        {
            // Adds to the collection instead of replacing it, so Role("a").Role("b") sends both
            // roles.
            identity.Roles.Add(role);
            return this;
        }

        public ICreateTokenService AccessCode(string accessCode)
        {
            identity.AccessCodes.Add(accessCode);
            return this;
        }

        public ICreateTokenService AccessCodeGrant(string accessCodeGrant)
        {
            identity.AccessCodesGrant.Add(accessCodeGrant);
            return this;
        }

        /// <exception cref="ConflictException">If the authentication token is expired</exception>
        /// <exception cref="ServiceException">Implementation summary</exception>
        public string CreateToken()
        {
            StringResponse response = CreateTokenHttp();
            return response.Response;
        }

        /// <exception cref="ConflictException">If the authentication token is expired</exception>
        /// <exception cref="ServiceException">Implementation summary</exception>
        public StringResponse CreateTokenHttp()
        {
            StringResponse response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.PUT,
                identity,
                new StringResponseHandler(Encoding.UTF8)
            );

            // Overwrites the token on the shared client, replacing whatever a login or an earlier
            // CreateToken stored.
            GetClient().AuthToken = response.Response;

            // Reached only when Call returns normally. If Call throws, the built identity stays
            // and a retry sends the same data.
            Reset();

            return response;
        }

        protected void Reset()
        {
            identity = new Identity();
        }
    }
}
