/*
 * A ServiceException subtype that only wraps an inner exception, so catch blocks can tell this
 * case apart.
 */
using System;

namespace CommonClient.Exceptions
{
    public class ConflictException : ServiceException
    {
        public ConflictException(Exception innerException) : base(innerException)
        {
        }
    }
}
