/*
 * Exception type with only a message and an optional inner exception, both passed straight to
 * Exception.
 */
using System;

namespace Velnelix.Engine
{
    public class HelpCenterServiceDisableException : Exception
    {
        public HelpCenterServiceDisableException() 
            : base(){}
        public HelpCenterServiceDisableException(string msg) 
            : base(msg) { }
        public HelpCenterServiceDisableException(string msg, Exception inner) 
            : base(msg, inner) { }
    }
}
