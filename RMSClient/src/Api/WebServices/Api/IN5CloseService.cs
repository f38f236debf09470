/*
 * Fluent contract that sets id, type and recursion before Close returns a bool.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IN5CloseService {
        IN5CloseService Id(long id);

        IN5CloseService Type(string type);

        IN5CloseService Recursive(bool recursive);

        bool Close();
    }
}
