/*
 * Contract that logs in with a username and password and returns a string.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface ILoginService {
        string Login(string username, string password);
    }
}
