/*
 * Lifts screening from an archive object. Id, Type and Recursive fill an N5Unscreen request,
 * UnscreenHttp POSTs it to noark5/v1/unscreen and then starts a new empty request, and Unscreen
 * reports true only when the server answered 200.
 */
using System.Net;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class N5UnscreenServiceHttp : HttpServiceRMS, IN5UnscreenService
    {
        private const string ACTION = "noark5/v1/unscreen";
        /// <summary>
        /// Request under construction, kept on the instance between the setters and the send.
        /// </summary>
        private N5Unscreen unscreen;

        public N5UnscreenServiceHttp(HttpClientRMS client) : base(client)
        {
            unscreen = new N5Unscreen();
        }

        public IN5UnscreenService Id(long id)
        {
            unscreen.Id = id;
            return this;
        }

        public IN5UnscreenService Type(string type)
        {
            unscreen.Type = type;
            return this;
        }

        public IN5UnscreenService Recursive(bool recursive)
        {
            unscreen.Recursive = recursive;
            return this;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public bool Unscreen()
        {
            Response response = UnscreenHttp();

            // Statuses other than 200 that reach here return false. Translated failures throw
            // before this check.
            if (response.StatusCode == HttpStatusCode.OK)
                return true;

            return false;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public StringResponse UnscreenHttp()
        {
            StringResponse response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                unscreen,
                new StringResponseHandler(System.Text.Encoding.UTF8)
            );

            // The request is cleared only after success. If Call throws, the previous settings are
            // sent again on the next attempt.
            Reset();
            return response;
        }

        protected void Reset()
        {
            unscreen = new N5Unscreen();
        }
    }
}
