/*
 * Result of ClassResponseHandler: the status details plus the body deserialized into T, which must
 * be an IHttpBody.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.ResponseClasses
{
    public class ClassResponse<T>: Response where T : IHttpBody
    {
        public ClassResponse(string contenType, HttpStatusCode statusCode, string statusMessage, T klass): base (contenType, statusCode, statusMessage)
        {
            Class = klass;
        }

        public T Class { get; private set; }

    }
}
