/*
 * Applies a screening code to an archive object. Id, Type, Code and Recursive fill an N5Screen
 * request, ScreenHttp POSTs it to noark5/v1/screen and replaces it with an empty one after
 * success, and Screen returns true only for a 200 response.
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
    public class N5ScreenServiceHttp : HttpServiceRMS, IN5ScreenService
    {
        private const string ACTION = "noark5/v1/screen";
        /// <summary>
        /// Pending screen request, shared by every setter call on this instance until the next
        /// successful ScreenHttp.
        /// </summary>
        private N5Screen screen;

        public N5ScreenServiceHttp(HttpClientRMS client) : base(client)
        {
            screen = new N5Screen();
        }

        public IN5ScreenService Id(long id)
        {
            screen.Id = id;
            return this;
        }

        public IN5ScreenService Type(string type)
        {
            screen.Type = type;
            return this;
        }

        public IN5ScreenService Code(string code)
        {
            screen.Code = code;
            return this;
        }

        public IN5ScreenService Recursive(bool recursive)
        {
            screen.Recursive = recursive;
            return this;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public bool Screen()
        {
            Response response = ScreenHttp();

            // A success status other than 200 gives false. Errors translated by the base class
            // throw instead of returning.
            if (response.StatusCode == HttpStatusCode.OK)
                return true;

            return false;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public StringResponse ScreenHttp()
        {
            StringResponse response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                screen,
                new StringResponseHandler(System.Text.Encoding.UTF8)
            );

            // Reached only when Call returns, so after an exception Id, Type, Code and Recursive
            // remain set for a retry.
            Reset();
            return response;
        }

        protected void Reset()
        {
            screen = new N5Screen();
        }
    }
}
