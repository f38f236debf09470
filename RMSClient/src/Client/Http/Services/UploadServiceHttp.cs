/*
 * HTTP implementation of upload: it POSTs a stream with a file name to dots/v1/upload on the
 * client's server address and decodes the reply as SearchResults. Upload returns just that body,
 * while UploadHttp also returns the response wrapper.
 */
using System.IO;

using CommonClient;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;

using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services {
    public class UploadServiceHttp : HttpServiceRMS, IUploadService {
        private const string ACTION = "dots/v1/upload";

        public UploadServiceHttp(HttpClientRMS client) : base(client) {
        }

        public SearchResults Upload(Stream inputStream, string fileName) {
            return UploadHttp(inputStream, fileName).Class;
        }

        public ClassResponse<SearchResults> UploadHttp(Stream inputStream, string fileName) {
            return Call(GetClient().ServerAddress, ACTION, HttpMethod.POST,
                    inputStream, fileName, new ClassResponseHandler<SearchResults>(
                            GetClient().MapperSettings));
        }
    }
}
