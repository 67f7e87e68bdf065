/*
 * Message-only exception; SiteTests expects its type name on the page when a request is refused.
 */
using System;

namespace com.caltazo.exception
{
    public class ResponseException : Exception
    {
        public ResponseException(string message) : base(message)
        {
        }
    }
}
