/*
 * Base for service clients that send requests with HttpWebRequest and turn each response into a
 * typed Response through an IResponseHandler. Every request is built by CreateRequest on address +
 * action, with an Authorization header and the client certificate taken from the shared TC
 * instance. The Call overloads only fill in defaults and funnel into four worker paths: a JSON or
 * raw-stream body through GetHttpsResponse (typed and void handler variants), and two
 * multipart/mixed builders, one for files on disk and one for open streams. A WebException is
 * handed to the subclass's TranslateWebException; any other exception is wrapped in
 * ServiceException.
 */
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using CommonClient.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace CommonClient
{
    /// <summary>
    /// TC supplies the per-client settings read on every request (serializer settings, certificate,
    /// token); subclasses decide which ServiceException a WebException becomes.
    /// </summary>
    public abstract class CommonHttpClient<TC> where TC : HttpClient
    {
        private const string HEADER_AUTHORIZATION = "Authorization";
        private const string HEADER_CONTENT_DISPOSITION = "Content-Disposition";

        private const string AUTHORIZATION_PREFIX = "Bearer ";
        private const string AUTHORIZATION_PREFIX_BASIC = "Basic ";

        private const string MIME_TYPE_APPLICATION_JSON = "application/json";
        /// <summary>
        /// multipart/mixed is the top-level type of every multipart body, even though each part
        /// inside carries a form-data Content-Disposition.
        /// </summary>
        private const string MIME_TYPE_MULTIPART = "multipart/mixed";

        /// <summary>
        /// Set once by the constructor and read on every request, so a later change to its
        /// AuthToken applies to all subsequent calls.
        /// </summary>
        private readonly TC client;

        /// <summary>
        /// Its result is what callers receive for every WebException, which includes error status
        /// codes, since HttpWebRequest.GetResponse reports those as WebException.
        /// </summary>
        protected abstract ServiceException TranslateWebException(WebException exception);

        protected TC GetClient()
        {
            return client;
        }

        /// <summary>
        /// client must not be null: nothing checks it here, and the first request then fails with
        /// NullReferenceException when the auth header is built.
        /// </summary>
        public CommonHttpClient(TC client)
        {
            this.client = client;
        }

        protected T Call<T>(string address, string action, HttpMethod method, IResponseHandler<T> responseHandler)
            where T : Response
        {
            // The (object) cast is needed because a bare null would match both the Stream overload
            // and the file-collection overloads, which is ambiguous.
            return Call(address, action, method, (object)null, responseHandler);
        }

        protected T Call<T>(string address, string action, HttpMethod method, object body, IResponseHandler<T> responseHandler)
            where T : Response
        {
            // A null name is accepted here; only the raw-stream branch of GetHttpsResponse rejects
            // it.
            return Call(address, action, method, body, null, responseHandler);
        }

        protected T Call<T>(string address, string action, HttpMethod method,
            object body, string name, IResponseHandler<T> responseHandler)
            where T : Response
        {
            // Null basic credentials let SetAuthorizationHeader use the bearer token when the
            // client has one.
            return Call(address, action, method, body, name, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method,
            object body, string name, IResponseHandler<T> responseHandler, string basicAuthUser, string basicAuthPass)
            where T : Response
        {
            try
            {
                // The handler consumes the response. A ServiceException thrown by the handler or
                // by GetHttpsResponse is not a WebException, so the general catch below wraps it
                // in a new ServiceException.
                return responseHandler.HandleResponse(GetHttpsResponse(address, action, method, body, name, basicAuthUser, basicAuthPass));
            }
            catch (WebException e)
            {
                throw TranslateWebException(e);
            }
            catch (Exception e)
            {
                throw new ServiceException(e);
            }
        }

        protected T Call<T>(string address, string action, HttpMethod method,
            Stream file, IResponseHandler<T> responseHandler)
            where T : Response
        {
            return Call(address, action, method, file, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method,
            Stream file, IResponseHandler<T> responseHandler, string basicAuthUser, string basicAuthPass)
            where T : Response
        {
            // The stream goes in as the object body with an empty name, so GetHttpsResponse takes
            // its raw-stream branch and sends an empty filename instead of rejecting a null one.
            return Call(address, action, method, file, "", responseHandler, basicAuthUser, basicAuthPass);
        }

        protected void Call(string address, string action, HttpMethod method, IResponseHandler responseHandler)
        {
            // This null binds to the object body, because there is only one five-argument overload
            // with a non-generic handler.
            Call(address, action, method, null, responseHandler);
        }

        protected void Call(string address, string action, HttpMethod method, object body, IResponseHandler responseHandler)
        {
            Call(address, action, method, body, null, responseHandler);
        }

        protected void Call(string address, string action, HttpMethod method,
            object body, string name, IResponseHandler responseHandler)
        {
            Call(address, action, method, body, name, responseHandler, null, null);
        }

        /// <summary>
        /// Same flow as the typed worker above, for handlers that return nothing, such as
        /// ResponseHandler, which only closes the response.
        /// </summary>
        protected void Call(string address, string action, HttpMethod method,
            object body, string name, IResponseHandler responseHandler, string basicAuthUser, string basicAuthPass)
        {
            try
            {
                responseHandler.HandleResponse(GetHttpsResponse(address, action, method, body, name, basicAuthUser, basicAuthPass));
            }
            catch (WebException e)
            {
                throw TranslateWebException(e);
            }
            catch (Exception e)
            {
                throw new ServiceException(e);
            }
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<FileInfo> files,
            IResponseHandler<T> responseHandler)
            where T : Response
        {
            // With no name, each part is named after its file; with no jsonParts, only file parts
            // are sent.
            return Call<T>(address, action, method, files, null, null, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<FileInfo> files,
            string name, IResponseHandler<T> responseHandler)
            where T : Response
        {
            return Call<T>(address, action, method, files, name, null, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<FileInfo> files, string name,
            Dictionary<string, string> jsonParts, IResponseHandler<T> responseHandler)
            where T : Response
        {
            return Call(address, action, method, files, name, jsonParts, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<FileInfo> files, string name,
            Dictionary<string, string> jsonParts, IResponseHandler<T> responseHandler, string basicAuthUser, string basicAuthPass)
            where T : Response
        {
            try
            {
                // A new GUID per request serves as the multipart boundary, both in the
                // Content-Type header and in the body delimiters.
                String boundaryValue = Guid.NewGuid().ToString();

                HttpWebRequest request = CreateRequest(address, action, method, basicAuthUser, basicAuthPass);

                request.ContentType = string.Format("{0}; boundary={1}", MIME_TYPE_MULTIPART, boundaryValue);

                string newLine = Environment.NewLine;
                string endSign = string.Format("--{0}--", boundaryValue);

                // The closing delimiter "--boundary--" is preceded by a newline, which also ends
                // the last part's content. When jsonParts and files are both null, the body is
                // only this line.
                byte[] endBytes = Encoding.ASCII.GetBytes(string.Format("{0}{1}", newLine, endSign));

                // Body order is JSON parts first, then file parts, then the closing delimiter.
                // Each part written by the helpers starts with a newline, "--boundary" and another
                // newline.
                using (Stream requestStream = request.GetRequestStream())
                {
                    if (jsonParts != null)
                    {
                        WriteJsonObjects(requestStream, jsonParts, boundaryValue);
                    }

                    if (files != null)
                    {
                        WriteFileParts(requestStream, files, name, boundaryValue);
                    }

                    requestStream.Write(endBytes, 0, endBytes.Length);

                    return responseHandler.HandleResponse((HttpWebResponse)request.GetResponse());
                }
            }
            catch (WebException e)
            {
                throw TranslateWebException(e);
            }
            catch (Exception e)
            {
                throw new ServiceException(e);
            }
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<Stream> fileStreams,
            IResponseHandler<T> responseHandler) where T : Response
        {
            // The (string) cast selects the overload whose next parameter is the part name,
            // leaving jsonParts null.
            return Call<T>(address, action, method, fileStreams, (string)null, responseHandler);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<Stream> fileStreams,
            string name, IResponseHandler<T> responseHandler) where T : Response
        {
            return Call<T>(address, action, method, fileStreams, name, null, responseHandler);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<Stream> fileStreams,
            string name, Dictionary<string, string> jsonParts, IResponseHandler<T> responseHandler) where T : Response
        {
            return Call(address, action, method, fileStreams, name, jsonParts, responseHandler, null, null);
        }

        protected T Call<T>(string address, string action, HttpMethod method, IEnumerable<Stream> fileStreams,
        string name, Dictionary<string, string> jsonParts, IResponseHandler<T> responseHandler, string basicAuthUser, string basicAuthPass) where T : Response
        {
            try
            {
                // Same layout as the file-based multipart call, except that part content comes
                // from open streams and the filenames are generated.
                String boundaryValue = Guid.NewGuid().ToString();

                HttpWebRequest request = CreateRequest(address, action, method, basicAuthUser, basicAuthPass);

                request.ContentType = string.Format("{0}; boundary={1}", MIME_TYPE_MULTIPART, boundaryValue);

                string newLine = Environment.NewLine;
                string endSign = string.Format("--{0}--", boundaryValue);

                byte[] endBytes = Encoding.ASCII.GetBytes(string.Format("{0}{1}", newLine, endSign));

                using (Stream requestStream = request.GetRequestStream())
                {
                    if (jsonParts != null)
                    {
                        WriteJsonObjects(requestStream, jsonParts, boundaryValue);
                    }
                    if (fileStreams != null)
                    {
                        WriteFileParts(requestStream, fileStreams, name, boundaryValue);
                    }

                    requestStream.Write(endBytes, 0, endBytes.Length);

                    return responseHandler.HandleResponse((HttpWebResponse)request.GetResponse());
                }
            }
            catch (WebException e)
            {
                throw TranslateWebException(e);
            }
            catch (Exception e)
            {
                throw new ServiceException(e);
            }
        }

        /// <summary>
        /// Writes one part per file: delimiter, headers, a blank line, then the file bytes in
        /// 1024-byte chunks. The part name is name when it is not blank, otherwise the file's name;
        /// the filename is always the file's name. For example, name "docs" with a.txt and b.txt
        /// gives two parts, both named docs, with filenames a.txt and b.txt.
        /// </summary>
        private static void WriteFileParts(Stream stream, IEnumerable<FileInfo> files, string name,
            string boundaryValue)
        {
            string newLine = Environment.NewLine;
            string boundaryString = string.Format("--{0}", boundaryValue);
            byte[] boundaryBytes = Encoding.ASCII.GetBytes(string.Format("{0}{1}{2}", newLine, boundaryString, newLine));

            // The doubled braces survive this first Format as {0} and {1}, which the per-file
            // Format then fills with the part name and the filename.
            string writeFormatStart = string.Format("Content-Disposition: form-data; name=\"{{0}}\"; filename=\"{{1}}\"{0}Content-Type: application/octet-stream{0}{0}",
                newLine);

            foreach (FileInfo file in files)
            {
                stream.Write(boundaryBytes, 0, boundaryBytes.Length);

                string writeFormatStartFilled = string.Format(writeFormatStart, !string.IsNullOrWhiteSpace(name) ? name : file.Name, file.Name);
                byte[] writeBytesStart = Encoding.UTF8.GetBytes(writeFormatStartFilled);

                stream.Write(writeBytesStart, 0, writeBytesStart.Length);

                // Each file is open only while its own part is written. A missing file throws
                // FileNotFoundException after earlier parts are already in the request stream, and
                // the caller wraps it in ServiceException.
                using (FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                {
                    byte[] responseData = new byte[1024];
                    int responseBytesCount;
                    while ((responseBytesCount = fileStream.Read(responseData, 0, responseData.Length)) != 0)
                    {
                        stream.Write(responseData, 0, responseBytesCount);
                    }
                }
            }
        }

        private static void WriteFileParts(Stream stream, IEnumerable<Stream> files, string name,
            string boundaryValue)
        {
            string newLine = Environment.NewLine;
            string boundaryString = string.Format("--{0}", boundaryValue);
            byte[] boundaryBytes = Encoding.ASCII.GetBytes(string.Format("{0}{1}{2}", newLine, boundaryString, newLine));

            string writeFormatStart = string.Format("Content-Disposition: form-data; name=\"{{0}}\"; filename=\"{{1}}\"{0}Content-Type: application/octet-stream{0}{0}",
                newLine);

            // Only null falls back to "file"; an empty or blank name is used as it is, unlike the
            // FileInfo variant.
            var baseName = name != null ? name : "file";
            var i = 1;
            foreach (Stream file in files)
            {
                stream.Write(boundaryBytes, 0, boundaryBytes.Length);

                // Filenames are numbered from 1. With name null and two streams, both parts are
                // named file, with filenames file_1 and file_2.
                string writeFormatStartFilled = string.Format(writeFormatStart, baseName, string.Format("{0}_{1}", baseName, i++));
                byte[] writeBytesStart = Encoding.UTF8.GetBytes(writeFormatStartFilled);

                stream.Write(writeBytesStart, 0, writeBytesStart.Length);

                byte[] responseData = new byte[1024];
                int responseBytesCount;
                // Each stream is read from its current position to its end; it is neither rewound
                // nor disposed here.
                while ((responseBytesCount = file.Read(responseData, 0, responseData.Length)) != 0)
                {
                    stream.Write(responseData, 0, responseBytesCount);
                }
            }
        }

        /// <summary>
        /// Writes one part per entry: the key becomes the part name and the value is written
        /// verbatim as UTF-8, so it must already be JSON text. A null value makes GetBytes throw
        /// ArgumentNullException.
        /// </summary>
        private static void WriteJsonObjects(Stream stream, IDictionary<string, string> jsonDictionary,
            string boundaryValue)
        {
            string newLine = Environment.NewLine;
            string boundaryString = string.Format("--{0}", boundaryValue);
            byte[] boundaryBytes = Encoding.ASCII.GetBytes(string.Format("{0}{1}{2}", newLine, boundaryString, newLine));

            // The header text ends with a newline followed by a blank line; {{0}} stays as {0} for
            // the key.
            string writeFormatStart = string.Format("Content-Disposition: form-data; name=\"{{0}}\"{0}Content-Type: application/json{1}{2}", newLine, newLine, newLine);

            foreach (string name in jsonDictionary.Keys)
            {
                stream.Write(boundaryBytes, 0, boundaryBytes.Length);

                string writeFormatStartFilled = string.Format(writeFormatStart, name);
                byte[] writeBytesStart = Encoding.UTF8.GetBytes(writeFormatStartFilled);

                stream.Write(writeBytesStart, 0, writeBytesStart.Length);

                byte[] writeBytesValue = Encoding.UTF8.GetBytes(jsonDictionary[name]);

                stream.Write(writeBytesValue, 0, writeBytesValue.Length);
            }
        }

        /// <summary>
        /// Chooses the body by its runtime type. An IHttpBody is serialized to JSON with the
        /// client's MapperSettings, and a Stream is sent raw with a Content-Disposition header.
        /// Anything else, including null, sends no body and only the request line and headers.
        /// </summary>
        private HttpWebResponse GetHttpsResponse(string address, string action, HttpMethod method, object body, string name, string basicAuthUser, string basicAuthPass)
        {
            HttpWebRequest request = CreateRequest(address, action, method, basicAuthUser, basicAuthPass);

            if (body is IHttpBody)
            {
                byte[] bytes = new UTF8Encoding().GetBytes(JsonConvert.SerializeObject(body, GetClient().MapperSettings));

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                request.ContentType = MIME_TYPE_APPLICATION_JSON;
            }

            if (body is Stream)
            {
                // This ServiceException is thrown inside Call's try, so callers receive it wrapped
                // in another ServiceException.
                if (name == null) throw new ServiceException("file name cannot be null");

                // The name is percent-encoded from its UTF-8 bytes after the utf-8'' prefix; for
                // example, "a b.pdf" becomes filename*=utf-8''a%20b.pdf.
                string dispositionValue = "attachment; filename*=utf-8''" + ExtendedParameterCodec.Encode(name, System.Text.Encoding.UTF8);

                request.Headers.Add(HEADER_CONTENT_DISPOSITION, dispositionValue);

                using (Stream stream = request.GetRequestStream())
                {
                    // The caller's stream is read from its current position and left open.
                    StreamUtils.Copy((Stream)body, stream);
                }

                request.ContentType = "application/octet-stream";
            }

            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// The URL is plain concatenation with no separator added: address "base/" and action
        /// "items" give "base/items".
        /// </summary>
        private HttpWebRequest CreateRequest(string address, string action, HttpMethod method, string basicAuthUser, string basicAuthPass)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address + action);

            // method.ToString() must yield a verb HttpWebRequest accepts, such as GET.
            request.Method = method.ToString();

            SetAuthorizationHeader(request, basicAuthUser, basicAuthPass);

            // When the client was built with a certificate file, it is offered as a TLS client
            // certificate on every request.
            if (GetClient().Certificate != null)
            {
                request.ClientCertificates.Add(GetClient().Certificate);
            }


            return request;
        }

        /// <summary>
        /// Bearer is used only when a token is set and both basic credentials are null; in every
        /// other case a Basic header is built from "user:pass". For example, user u and pass p
        /// encode "u:p" as dTpw, giving "Basic dTpw". A missing half is concatenated as empty text,
        /// so user u alone yields the credentials "u:".
        /// </summary>
        private void SetAuthorizationHeader(HttpWebRequest request, string basicAuthUser, string basicAuthPass)
        {
            if(client.AuthToken != null && basicAuthUser == null && basicAuthPass == null)
            {
                request.Headers.Add(HEADER_AUTHORIZATION, AUTHORIZATION_PREFIX + client.AuthToken);
            }
            else
            {
                byte[] bytes = new UTF8Encoding().GetBytes(basicAuthUser + ":" + basicAuthPass);
                request.Headers.Add(HEADER_AUTHORIZATION, AUTHORIZATION_PREFIX_BASIC + Convert.ToBase64String(bytes));
            }
        }
    }
}
