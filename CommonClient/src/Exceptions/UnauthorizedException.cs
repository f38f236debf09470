using System;

namespace CommonClient.Exceptions
{
    /// <summary>
    /// Throws when user is unauthorized to do an action in a service
    /// </summary>
    public class UnauthorizedException : ServiceException
    {
        /// <summary>
        /// Keeps the original failure as the inner exception.
        /// </summary>
        public UnauthorizedException(Exception innerException) : base(innerException)
        {
        }
    }
}
