/*
 * Deserializes the whole response body into T with the supplied serializer settings and wraps the
 * result with the status details. JSON mapping errors become ServiceSerializationException, and
 * other failures become ServiceException.
 */
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CommonClient.ResponseHandlers.Handlers
{
    public class ClassResponseHandler<T> : IResponseHandler<ClassResponse<T>> where T : IHttpBody
    {
        private readonly JsonSerializerSettings mapperSettings;
        /// <summary>
        /// Stays null unless an encoding is passed, and HandleResponse then falls back to UTF-8.
        /// </summary>
        private readonly Encoding encoding;
        public ClassResponseHandler(JsonSerializerSettings mapperSettings, Encoding encoding = null)
        {
            this.mapperSettings = mapperSettings;
            if (encoding != null)
            {
                this.encoding = encoding;
            }
        }

        public ClassResponse<T> HandleResponse(HttpWebResponse response)
        {
            T t = default(T);
            Stream responseStream = null;
            try
            {
                responseStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(responseStream, encoding ?? Encoding.UTF8))
                {
                    // Ownership of the stream passes to the reader here, so the finally block
                    // disposes it only when creating the reader failed.
                    responseStream = null;
                    t = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), mapperSettings);
                }
            }
            catch (JsonSerializationException e)
            {
                throw new ServiceSerializationException(e);
            }
            catch (Exception e)
            {
                throw new ServiceException(e);
            }
            finally
            {
                if (responseStream != null) responseStream.Dispose();
            }

            return new ClassResponse<T>(response.ContentType, response.StatusCode, response.StatusDescription, t);
        }
    }
}
