/*
 * Two contracts consume an HttpWebResponse: one only acts on it, the other also returns a T.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.Handlers
{
    public interface IResponseHandler
    {
        void HandleResponse(HttpWebResponse response);
    }

    public interface IResponseHandler<T>
    {
        T HandleResponse(HttpWebResponse response);
    }
}
