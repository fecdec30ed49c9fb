/*
 * Exception type derived directly from Exception, with three constructors forwarding the message
 * and inner exception to the base.
 */
using System;

namespace Telrevex.UNC_Authenticator
{
    public class ConnectionFailureException : Exception
    {
        public ConnectionFailureException() : base() { }
        public ConnectionFailureException(String str) : base(str) { }
        public ConnectionFailureException(String str, Exception exc) : base(str, exc) { }
    }
}
