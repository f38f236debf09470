/*
 * Reads the server's entity types with a GET to get-entity-types and deserializes the body into
 * EntityTypes using the client's MapperSettings. GetEntityTypes returns only the typed object,
 * while GetEntityTypesHttp returns the whole response.
 */
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class GetEntityTypesServiceHttp : HttpServiceRMS, IGetEntityTypesService
    {
        private const string ACTION = "dots/v1/get-entity-types";

        public GetEntityTypesServiceHttp(HttpClientRMS client) : base(client)
        {
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public EntityTypes GetEntityTypes()
        {
            return GetEntityTypesHttp().Class;
        }
        
        /// <exception cref="ServiceException">Implementation summary.</exception>
        public ClassResponse<EntityTypes> GetEntityTypesHttp()
        {
            // This service keeps no request state, so repeated calls are independent of each
            // other.
            return Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.GET,
                new ClassResponseHandler<EntityTypes>(GetClient().MapperSettings)
            );
        }
    }
}
