/*
 * Turns an HttpWebResponse into a typed result of type T.
 */
using System.Net;

namespace RMSClient.Api.WebServices.Api {
    public interface IResponseHandler<T> {
        T HandleResponse(HttpWebResponse response);
    }
}
