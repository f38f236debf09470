/*
 * Contract that writes a document, chosen by id, into a stream the caller supplies.
 */
using System.IO;

namespace RMSClient.Api.WebServices.Api {
    public interface IDownloadService {
        void Download(string docId, Stream outputStream);
    }
}
