/*
 * Exception that needs both a message and the inner exception that caused it.
 */
using System;

namespace com.caltazo.exception
{
    public class UnknownException : Exception
    {
        public UnknownException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
