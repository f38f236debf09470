/*
 * Contract that returns the server's entity types as an EntityTypes body.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api {
    public interface IGetEntityTypesService {
        EntityTypes GetEntityTypes();
    }
}
