/*
 * Contract with a single Ping call that returns a bool.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IPingService {
        bool Ping();
    }
}
