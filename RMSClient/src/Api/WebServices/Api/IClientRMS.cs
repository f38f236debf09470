/*
 * Client entry point that hands out one service object per server operation, from ping and login
 * through token handling, search, upload, download, related-object lookup and push.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface IClientRMS {
        IPingService ServicePing();

        ILoginService ServiceLogin();

        ICreateTokenService ServiceCreateToken();

        ICheckTokenService ServiceCheckToken();
        
        IGetEntityTypesService ServiceGetEntityTypes();

        IGetScreeningInfoService ServiceGetScreeningInfo();
        
        IUploadService ServiceUpload();

        IDownloadService ServiceDownload();

        ISearchService ServiceSearch();

        IGetRelatedObjectsService ServiceGetRelatedObjects();

        IPushService ServicePush();
    }
}
