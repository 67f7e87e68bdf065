/*
 * Exception that carries just a message and no inner exception.
 */
using System;

namespace com.caltazo.exception
{
    public class HmacVerifyException : Exception
    {
        public HmacVerifyException(string message) : base(message)
        {
        }
    }
}
