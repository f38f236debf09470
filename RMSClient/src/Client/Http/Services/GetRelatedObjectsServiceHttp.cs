/*
 * Queries objects related to a given object. Chained setters fill a RelatedObjects request, and
 * GetRelatedObjectsHttp adds the paging window, POSTs the request to get-related-objects and
 * deserializes the answer as SearchResults. After each successful call the request is replaced
 * with an empty one, so every page needs Id, Type, RefField and RelatedType set again.
 */
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class GetRelatedObjectsServiceHttp : HttpServiceRMS, IGetRelatedObjectsService
    {
        private const string ACTION = "dots/v1/get-related-objects";
        /// <summary>
        /// The pending request is shared by every call on this instance, so setters from
        /// interleaved callers would mix into one request.
        /// </summary>
        private RelatedObjects related;

        public GetRelatedObjectsServiceHttp(HttpClientRMS client) : base(client)
        {
            related = new RelatedObjects();
        }

        public IGetRelatedObjectsService Id(long id)
        {
            related.Id = id;
            return this;
        }

        public IGetRelatedObjectsService Type(string type)
        {
            related.Type = type;
            return this;
        }

        public IGetRelatedObjectsService RefField(string refField)
        {
            related.RefField = refField;
            return this;
        }

        public IGetRelatedObjectsService RelatedType(string type)
        {
            related.RelatedType = type;
            return this;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public SearchResults GetRelatedObjects(long start, long pageSize)
        {
            return GetRelatedObjectsHttp(start, pageSize).Class;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public ClassResponse<SearchResults> GetRelatedObjectsHttp(long start, long pageSize)
        {
            // Paging values are written at send time from this call's arguments, overwriting
            // whatever an earlier call left.
            related.Start = start;
            related.PageSize = pageSize;

            ClassResponse<SearchResults> response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                related,
                new ClassResponseHandler<SearchResults>(GetClient().MapperSettings)
            );

            // The request is cleared only after a successful call. If Call throws, the fields
            // remain and the same page can be retried.
            Reset();
            return response;
        }

        protected void Reset()
        {
            related = new RelatedObjects();
        }
    }
}
