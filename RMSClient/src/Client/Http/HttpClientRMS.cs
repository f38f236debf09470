/*
 * Connects an RMS client to a server over HTTP on top of CommonClient.HttpClient, which receives
 * the server address and any certificate settings. An optional IdP address is kept alongside it
 * and normalized to end in a path separator. Each Service method returns a new service object that
 * wraps this client, so every service shares its address, certificate and IdP settings.
 */
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using CommonClient;
using RMSClient.Api.WebServices.Api;
using RMSClient.Client.Http.Services;
using HttpClient = CommonClient.HttpClient;

namespace RMSClient.Client.Http
{
  public class HttpClientRMS : HttpClient, IClientRMS
  {
    /// <summary>
    /// Null unless a constructor got a non-null IdP address; the public setter stores values
    /// without adding a trailing separator.
    /// </summary>
    public string IdpAddress{ get; set; }

    public HttpClientRMS(string rmsAddress) : this(rmsAddress, null)
    {
    }

    public HttpClientRMS(string rmsAddress, string idpAddress) : base(rmsAddress)
    {
      SetupIdpAddress(idpAddress);
    }

    public HttpClientRMS(string rmsAddress, string idpAddress, string certificatePath, string certificatePass, bool ignoreCertificateErrors) : base(rmsAddress, certificatePath, certificatePass, ignoreCertificateErrors)
    {
      // SecurityProtocol is a static, process-wide setting, so this forces TLS 1.2 for every
      // ServicePointManager connection in the process, not only this client's; the two shorter
      // constructors leave it unchanged.
      ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
      SetupIdpAddress(idpAddress);
    }

    private void SetupIdpAddress(string idpAddress)
    {
      if (idpAddress != null)
      {
        // For example "idp/api" becomes "idp/api/", while "idp/api/" or "idp\api\" is stored
        // unchanged.
        if (!idpAddress.EndsWith("/") && !idpAddress.EndsWith("\\"))
        {
          idpAddress += "/";
        }

        IdpAddress = idpAddress;
      }
    }

    public IPingService ServicePing()
    {
      // A new wrapper is built on every call; none is cached.
      return new PingServiceHttp(this);
    }

    public ILoginService ServiceLogin()
    {
      return new LoginServiceHttp(this);
    }

    public ICreateTokenService ServiceCreateToken()
    {
      return new CreateTokenServiceHttp(this);
    }

    public ICheckTokenService ServiceCheckToken()
    {
      return new CheckTokenServiceHttp(this);
    }

    public ISearchService ServiceSearch()
    {
      return new SearchServiceHttp(this);
    }

    public IGetEntityTypesService ServiceGetEntityTypes()
    {
      return new GetEntityTypesServiceHttp(this);
    }

    public IGetScreeningInfoService ServiceGetScreeningInfo()
    {
      return new GetScreeningInfoServiceHttp(this);
    }

    public IUploadService ServiceUpload()
    {
      return new UploadServiceHttp(this);
    }

    public IDownloadService ServiceDownload()
    {
      return new DownloadServiceHttp(this);
    }

    public IGetRelatedObjectsService ServiceGetRelatedObjects()
    {
      return new GetRelatedObjectsServiceHttp(this);
    }

    public IPushService ServicePush()
    {
      return new PushServiceHttp(this);
    }
  }
}
