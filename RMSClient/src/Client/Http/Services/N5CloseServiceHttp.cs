/*
 * Closes an archive object. Id, Type and Recursive fill an N5Close request, CloseHttp POSTs it to
 * noark5/v1/close and then replaces it with a fresh one, and Close reports whether the server
 * answered 200. The request lives on the instance between the setter calls and the send.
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
    public class N5CloseServiceHttp : HttpServiceRMS, IN5CloseService
    {
        private const string ACTION = "noark5/v1/close";
        /// <summary>
        /// Pending close request, filled by the setters until the next successful CloseHttp.
        /// </summary>
        private N5Close close;

        public N5CloseServiceHttp(HttpClientRMS client) : base(client)
        {
            close = new N5Close();
        }

        public IN5CloseService Id(long id)
        {
            close.Id = id;
            return this;
        }

        public IN5CloseService Type(string type)
        {
            close.Type = type;
            return this;
        }

        public IN5CloseService Recursive(bool recursive)
        {
            close.Recursive = recursive;
            return this;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public bool Close()
        {
            Response response = CloseHttp();

            // A success status other than 200 yields false. Failures translated by the base class
            // throw instead of returning false.
            if (response.StatusCode == HttpStatusCode.OK)
                return true;

            return false;
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public StringResponse CloseHttp()
        {
            StringResponse response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                close,
                new StringResponseHandler(System.Text.Encoding.UTF8)
            );

            // Reset runs only when Call returns. After an exception the fields stay set, so a
            // retry sends them again.
            Reset();
            return response;
        }

        protected void Reset()
        {
            close = new N5Close();
        }
    }
}
