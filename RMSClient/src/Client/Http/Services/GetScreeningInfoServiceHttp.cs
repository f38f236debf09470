/*
 * Fetches screening information with a GET to get-screening-info, sending the options as a query
 * string instead of a body. Id, Type and All append name/value pairs to a list in call order,
 * QueryString.Format turns that list into the query, and the list is emptied after a successful
 * call. Because pairs are appended, calling Id twice sends two id parameters.
 */
using System.Collections.Generic;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using CommonClient.Utils;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class GetScreeningInfoServiceHttp : HttpServiceRMS, IGetScreeningInfoService
    {
        private const string ACTION = "dots/v1/get-screening-info";
        private LinkedList<KeyValuePair<string, string>> parameters;

        public GetScreeningInfoServiceHttp(HttpClientRMS client) : base(client)
        {
            this.parameters = new LinkedList<KeyValuePair<string, string>>();
        }

        public IGetScreeningInfoService Id(long id)
        {
            parameters.AddLast(new KeyValuePair<string, string>("id", id.ToString()));
            return this;
        }

        public IGetScreeningInfoService Type(string type)
        {
            // A null type is skipped, so no type parameter is sent at all.
            if (type != null)
                parameters.AddLast(new KeyValuePair<string, string>("type", type));

            return this;
        }

        public IGetScreeningInfoService All()
        {
            // bool.TrueString is "True", so this lowers it and sends all=true.
            parameters.AddLast(new KeyValuePair<string, string>("all", bool.TrueString.ToLower()));
            return this;
        }

        /// <exception cref="ServiceException">Implementation summary</exception>
        public ScreeningInfo GetScreeningInfo()
        {
            return GetScreeningInfoHttp().Class;
        }

        /// <exception cref="ServiceException">Implementation summary</exception>
        public ClassResponse<ScreeningInfo> GetScreeningInfoHttp()
        {
            // For Id(5).All(), the list holds id then all, in that order. The "?" is added even
            // when no parameter was set.
            string queryString = QueryString.Format(parameters);

            ClassResponse<ScreeningInfo> response = Call(
                GetClient().ServerAddress,
                ACTION + "?" + queryString,
                HttpMethod.GET,
                new ClassResponseHandler<ScreeningInfo>(GetClient().MapperSettings)
            );

            Reset();

            return response;
        }

        protected void Reset()
        {
            parameters = new LinkedList<KeyValuePair<string, string>>();
        }
    }
}
