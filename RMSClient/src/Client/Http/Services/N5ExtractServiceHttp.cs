/*
 * Requests an archive extraction from noark5/v1/extract. Chained calls fill one Extract request:
 * IncludeObject groups ids by type, flags control documents, initial revisions and formats, the
 * separation methods pick one of two fixed strings per direction, and the other setters fill
 * descriptive text. The same request is POSTed either asynchronously, returning the server's
 * string reply, or synchronously, streaming the body into the caller's stream. Only the
 * synchronous path resets the request afterwards.
 */
using System.IO;
using System.Text;
using CommonClient;
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;

namespace RMSClient.Client.Http.Services
{
    public class N5ExtractServiceHttp : HttpServiceRMS, IN5ExtractService
    {
        private const string ACTION = "noark5/v1/extract";
        /// <summary>
        /// Pending extraction request, kept across calls until a successful synchronous extract
        /// replaces it.
        /// </summary>
        private Extract extract;

        public N5ExtractServiceHttp(HttpClientRMS client) : base(client)
        {
            extract = new Extract();
        }

        public IN5ExtractService IncludeObject(string type, long id)
        {
            // Creates the type's id list on first use, so IncludeObject("a", 1).IncludeObject("a",
            // 2) gives one "a" entry holding 1 then 2. Adding the same id twice lists it twice.
            if (!extract.IncludedObjects.ContainsKey(type))
                extract.IncludedObjects.Add(type, new System.Collections.Generic.LinkedList<long>());

            extract.IncludedObjects[type].AddLast(id);
            return this;
        }

        public IN5ExtractService IncludeDocuments(bool includeDocuments)
        {
            extract.IncludeDocuments = includeDocuments;
            return this;
        }

        public IN5ExtractService IncludeInitialRevisions(bool includeInitialRevisions)
        {
            extract.IncludeInitialRevisions = includeInitialRevisions;
            return this;
        }

        public IN5ExtractService ExcludeArchiveFormats()
        {
            // Only exclusion is offered here. The starting value of this flag comes from Extract
            // itself.
            extract.IncludeArchiveFormats = false;
            return this;
        }

        public IN5ExtractService ExcludeProductionFormats()
        {
            extract.IncludeProductionFormats = false;
            return this;
        }

        public IN5ExtractService InboundSeparationSkarpt()
        {
            // Inbound and outbound separation are set independently, and within each pair the
            // later call wins.
            extract.InboundSeparation = "skarpt";
            return this;
        }

        public IN5ExtractService InboundSeparationMykt()
        {
            extract.InboundSeparation = "mykt";
            return this;
        }

        public IN5ExtractService OutboundSeparationSkarpt()
        {
            extract.OutboundSeparation = "skarpt";
            return this;
        }

        public IN5ExtractService OutboundSeparationMykt()
        {
            extract.OutboundSeparation = "mykt";
            return this;
        }

        public IN5ExtractService DeliveringAuthorityName(string deliveringAuthorityName)
        {
            extract.DeliveringAuthorityName = deliveringAuthorityName;
            return this;
        }

        public IN5ExtractService ContactPersonName(string contactPersonName)
        {
            extract.ContactPersonName = contactPersonName;
            return this;
        }

        public IN5ExtractService ProducerName(string producerName)
        {
            extract.ProducerName = producerName;
            return this;
        }

        public IN5ExtractService Comment(string comment)
        {
            extract.Comment = comment;
            return this;
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public string ExtractAsynchronous()
        {
            return ExtractAsynchronousHttp().Response;
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public StringResponse ExtractAsynchronousHttp()
        {
            // Switches the shared request to asynchronous mode. It is not reset afterwards, so the
            // built fields and this flag carry into the next extract call on this instance.
            extract.Asynchronous = true;
            return Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                extract,
                new StringResponseHandler(Encoding.UTF8)
            );
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public void ExtractSynchronous(Stream outputStream)
        {
            ExtractSynchronousHttp(outputStream);
        }

        /// <exception cref="ServiceException">Implementation summary.</exception>
        public OutputStreamResponse ExtractSynchronousHttp(Stream outputStream)
        {
            // Set explicitly because an earlier ExtractAsynchronous leaves Asynchronous true on
            // the kept request.
            extract.Asynchronous = false;

            OutputStreamResponse response = Call(
                GetClient().ServerAddress,
                ACTION,
                HttpMethod.POST,
                extract,
                new OutputStreamResponseHandler(outputStream)
            );

            // After success the request is replaced, so the next extraction starts empty. On
            // failure it keeps its fields.
            Reset();
            return response;
        }

        protected void Reset()
        {
            extract = new Extract();
        }
    }
}
