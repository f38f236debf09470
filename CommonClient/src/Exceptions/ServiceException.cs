using System;

namespace CommonClient.Exceptions
{
    /// <summary>
    /// A failed service call. Keeps the original failure as its inner exception, or carries a
    /// message of its own.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(Exception innerException) : base(innerException.Message, innerException)
        {
        }

        public ServiceException(string message) : base(message)
        {
        }
    }
}
