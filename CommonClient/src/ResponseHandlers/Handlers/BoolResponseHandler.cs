/*
 * Reads the whole response body, parses it as a JSON boolean and returns it with the content type
 * and status. JSON mapping errors become ServiceSerializationException, and any other failure
 * becomes ServiceException.
 */
using CommonClient.Exceptions;
using CommonClient.ResponseHandlers.ResponseClasses;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;

namespace CommonClient.ResponseHandlers.Handlers
{
    public class BoolResponseHandler : IResponseHandler<BoolResponse>
    {
        public BoolResponse HandleResponse(HttpWebResponse response)
        {
            bool respBool;
            Stream responseStream = null;
            try
            {
                responseStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(responseStream))
                {
                    // The reader now owns the stream and disposes it. Clearing the local keeps the
                    // finally block from disposing it again, so that block acts only if the reader
                    // could not be created.
                    responseStream = null;
                    respBool = JsonConvert.DeserializeObject<bool>(reader.ReadToEnd());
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

            return new BoolResponse(response.ContentType, response.StatusCode, response.StatusDescription, respBool);
        }
    }
}
