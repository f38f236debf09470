/*
 * Service contract that reports whether the current token is still valid.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface ICheckTokenService {
        bool IsTokenValid();
    }
}
