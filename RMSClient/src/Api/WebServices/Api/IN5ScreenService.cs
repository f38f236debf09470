/*
 * Fluent contract that sets id, type, code and recursion before Screen returns a bool.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IN5ScreenService {
        IN5ScreenService Id(long id);

        IN5ScreenService Type(string type);

        IN5ScreenService Code(string code);

        IN5ScreenService Recursive(bool recursive);

        bool Screen();
    }
}
