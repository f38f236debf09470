/*
 * Handler for calls whose body is not needed; it closes the response, which releases its
 * connection.
 */
using System.Net;

namespace CommonClient.ResponseHandlers.Handlers
{
    public class ResponseHandler : IResponseHandler
    {
        public void HandleResponse(HttpWebResponse response)
        {
            response.Close();
        }
    }
}
