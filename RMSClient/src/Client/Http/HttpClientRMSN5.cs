/*
 * Adds the N5 screen, unscreen, close and extract services to the RMS HTTP client; its
 * constructors pass their arguments unchanged to HttpClientRMS, so the TLS 1.2 setting and the IdP
 * address handling work the same way.
 */
using CommonClient;
using RMSClient.Api.WebServices.Api;
using RMSClient.Client.Http.Services;

namespace RMSClient.Client.Http
{
  public class HttpClientRMSN5 : HttpClientRMS, IClientRMSN5
  {
    public HttpClientRMSN5(string rmsAddress) : base(rmsAddress)
    {
    }

    public HttpClientRMSN5(string rmsAddress, string idpAddress) : base(rmsAddress, idpAddress)
    {
    }

    public HttpClientRMSN5(string rmsAddress, string idpAddress, string certificatePath, string certificatePass, bool ignoreCertificateErrors) : base(rmsAddress, idpAddress, certificatePath, certificatePass, ignoreCertificateErrors)
    {
    }

    public IN5ScreenService ServiceN5Screen()
    {
      // Like the base factories, each N5 method returns a new service bound to this client.
      return new N5ScreenServiceHttp(this);
    }

    public IN5UnscreenService ServiceN5Unscreen()
    {
      return new N5UnscreenServiceHttp(this);
    }

    public IN5CloseService ServiceN5Close()
    {
      return new N5CloseServiceHttp(this);
    }

    public IN5ExtractService ServiceN5Extract()
    {
      return new N5ExtractServiceHttp(this);
    }
  }
}
