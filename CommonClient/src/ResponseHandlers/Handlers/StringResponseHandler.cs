/*
 * Reads the whole response body as text in the encoding given to the constructor and returns it
 * with the content type and status.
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
    public class StringResponseHandler : IResponseHandler<StringResponse>
    {
        private readonly Encoding encoding;
        /// <summary>
        /// encoding must not be null. StreamReader rejects null with ArgumentNullException, which
        /// surfaces as ServiceException after the finally block has disposed the response stream.
        /// </summary>
        public StringResponseHandler(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public StringResponse HandleResponse(HttpWebResponse response)
        {
            string respString = "";
            Stream responseStream = null;
            try
            {
                responseStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(responseStream, encoding))
                {
                    // The reader now owns and disposes the stream, so the finally block is left
                    // with nothing to dispose.
                    responseStream = null;
                    respString = reader.ReadToEnd();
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

            return new StringResponse(response.ContentType, response.StatusCode, response.StatusDescription, respString);
        }
    }
}
