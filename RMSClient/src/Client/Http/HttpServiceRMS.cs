/*
 * Base class for the RMS service clients. When an HTTP call fails, it turns the WebException into
 * a typed exception based on the status code: 401 becomes UnauthorizedException and 409 becomes
 * ConflictException.
 */
using System.Net;
using CommonClient;
using CommonClient.Exceptions;

namespace RMSClient.Client.Http
{
    public abstract class HttpServiceRMS : CommonHttpClient<HttpClientRMS>
    {
        protected HttpServiceRMS(HttpClientRMS client) : base(client)
        {
        }

        protected override ServiceException TranslateWebException(WebException exception)
        {
            HttpWebResponse response = (HttpWebResponse) exception.Response;

            // If the failure carried no response at all, or its status code is not matched below,
            // the caller gets a plain ServiceException.
            if (response != null)

                if (response.StatusCode == HttpStatusCode.Unauthorized)

                    return new UnauthorizedException(exception);

                else if (response.StatusCode == HttpStatusCode.Conflict)

                    return new ConflictException(exception);

            return new ServiceException(exception);
        }
    }
}
