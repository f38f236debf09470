/*
 * Fluent search builder: type, query, aliases, parameters and sort fields are chained, then Search
 * fetches one page from start with the given page size.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api {
    public interface ISearchService {
        ISearchService Type(string type);

        ISearchService Query(string query);

        ISearchService Alias(string refField, string alias);

        ISearchService Parameter(string name, object value);

        ISearchService SortOrder(string field, Search.SortOrderEnum order);

        SearchResults Search(long start, long pageSize);
    }
}
