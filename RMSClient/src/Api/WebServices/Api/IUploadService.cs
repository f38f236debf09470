/*
 * Defines a service contract that uploads a named stream and returns search results.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api
{
    public interface IUploadService
    {
        SearchResults Upload(System.IO.Stream inputStream, string fileName);
    }
}
