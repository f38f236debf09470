/*
 * Fluent contract: chain id, type, reference field and related type, then fetch one page of
 * related objects as SearchResults.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api {
    public interface IGetRelatedObjectsService {
        IGetRelatedObjectsService Id(long id);

        IGetRelatedObjectsService Type(string type);

        IGetRelatedObjectsService RefField(string refField);

        IGetRelatedObjectsService RelatedType(string type);

        SearchResults GetRelatedObjects(long start, long pageSize);
    }
}
