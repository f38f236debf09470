/*
 * The same chain as screening but with no code; Unscreen returns a bool.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IN5UnscreenService {
        IN5UnscreenService Id(long id);

        IN5UnscreenService Type(string type);

        IN5UnscreenService Recursive(bool recursive);

        bool Unscreen();
    }
}
