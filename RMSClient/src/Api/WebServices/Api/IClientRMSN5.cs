/*
 * Extends the base client with screen, unscreen, close and extract services.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IClientRMSN5 : IClientRMS {
        IN5ScreenService ServiceN5Screen();

        IN5UnscreenService ServiceN5Unscreen();

        IN5CloseService ServiceN5Close();

        IN5ExtractService ServiceN5Extract();
    }
}
