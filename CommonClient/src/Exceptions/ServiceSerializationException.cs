/*
 * Exception, not derived from ServiceException, that the response handlers throw for JSON mapping
 * errors. The wrapping constructors pass a null message, so Exception's default message is used.
 */
using Newtonsoft.Json;
using System;

namespace CommonClient.Exceptions
{
    public class ServiceSerializationException : Exception
    {
        public ServiceSerializationException()
        {
        }

        public ServiceSerializationException(Exception exception)
            : base(null, exception)
        {
        }

        public ServiceSerializationException(JsonSerializationException exception)
            : base(null, exception)
        {
        }

        public ServiceSerializationException(string message)
            : base(message)
        {
        }
    }
}
