/*
 * Fluent extract builder. Objects are added one type and id at a time. Document, revision and
 * format options, separation modes and descriptive names are chained. The extract is then either
 * started asynchronously, returning a string, or written synchronously into a stream the caller
 * supplies.
 */
using System.IO;

namespace RMSClient.Api.WebServices.Api {
    public interface IN5ExtractService {
        IN5ExtractService IncludeObject(string type, long id);

        IN5ExtractService IncludeDocuments(bool includeDocuments);

        IN5ExtractService IncludeInitialRevisions(bool includeInitialRevisions);

        IN5ExtractService ExcludeArchiveFormats();

        IN5ExtractService ExcludeProductionFormats();

        IN5ExtractService InboundSeparationSkarpt();

        IN5ExtractService InboundSeparationMykt();

        IN5ExtractService OutboundSeparationSkarpt();

        IN5ExtractService OutboundSeparationMykt();

        IN5ExtractService DeliveringAuthorityName(string deliveringAuthorityName);

        IN5ExtractService ContactPersonName(string contactPersonName);

        IN5ExtractService ProducerName(string producerName);

        IN5ExtractService Comment(string comment);

        string ExtractAsynchronous();

        void ExtractSynchronous(Stream outputStream);
    }
}
