/*
 * Fluent contract that chains Id, Type and All before fetching a ScreeningInfo body.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api {
    public interface IGetScreeningInfoService {
        IGetScreeningInfoService Id(long id);

        IGetScreeningInfoService Type(string type);

        IGetScreeningInfoService All();

        ScreeningInfo GetScreeningInfo();
    }
}
