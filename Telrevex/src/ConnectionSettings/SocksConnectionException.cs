/*
 * Exception type derived from ApplicationException whose three constructors hand the message and
 * inner exception straight to the base.
 */
using System;

namespace Telrevex.ConnectionSettings
{
    public class SocksConnectionException : ApplicationException
    {
        public SocksConnectionException() : base() { }
        public SocksConnectionException(String str) : base(str) { }
        public SocksConnectionException(String str, Exception exc) : base(str, exc) { }
    }
}
