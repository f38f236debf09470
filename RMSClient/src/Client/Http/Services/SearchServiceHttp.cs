/*
 * HTTP implementation of the search builder. The builder methods write into one Search body held
 * per instance. SearchHttp sets paging, POSTs that body to dots/v1/search on the client's server
 * address and decodes the reply as SearchResults. It then replaces the body with an empty one, so
 * the next search starts with no settings.
 */
using CommonClient;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services {
    public class SearchServiceHttp : HttpServiceRMS, ISearchService {
        private static readonly string action = "dots/v1/search";
        private Search search;

        public SearchServiceHttp(HttpClientRMS client) : base(client) {
            search = new Search();
        }

        public ISearchService Type(string type) {
            search.Type = type;
            return this;
        }

        public ISearchService Query(string query) {
            search.Query = query;
            return this;
        }

        public ISearchService Alias(string refField, string alias) {
            // Stored as alias to refField, the reverse of the parameter order; adding the same
            // alias twice throws ArgumentException.
            search.Aliases.Add(alias, refField);
            return this;
        }

        public ISearchService Parameter(string name, object value) {
            // An ObjectId is unwrapped to its raw value, so new ObjectId(42) is stored as the
            // boxed long 42.
            if (value is ObjectId) {
                value = ((ObjectId)value).Value;
            }
            search.Params.Add(name, value);
            return this;
        }

        public ISearchService SortOrder(string field, Search.SortOrderEnum order) {
            // Stored as the enum name text, "asc" or "desc"; a repeated field throws
            // ArgumentException.
            search.SortOrder.Add(field, order.ToString());
            return this;
        }

        public SearchResults Search(long start, long pageSize) {
            return SearchHttp(start, pageSize).Class;
        }

        public ClassResponse<SearchResults> SearchHttp(long start, long pageSize) {
            search.Start = start;
            search.PageSize = pageSize;

            ClassResponse<SearchResults> result = Call(GetClient().ServerAddress, action,
                    HttpMethod.POST, search, new ClassResponseHandler<SearchResults>(
                            GetClient().MapperSettings));

            // Reset runs only after Call returns; if Call throws, the earlier settings stay in
            // place for the next search.
            Reset();
            return result;
        }

        /// <summary>
        /// Declared with new, so a call made through the base type would not reach it; SearchHttp
        /// calls it directly.
        /// </summary>
        protected new void Reset() {
            search = new Search();
        }
    }
}
