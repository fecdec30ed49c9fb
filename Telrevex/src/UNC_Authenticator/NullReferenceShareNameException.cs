/*
 * Exception deriving from ApplicationException; its three constructors pass an optional message
 * and inner exception straight to the base class without adding state.
 */
using System;
using Telrevex.Log;
using Telrevex.Util;
using Telrevex.ConnectionSettings;
using System.Windows.Forms;

namespace Telrevex.UNC_Authenticator
{
    public class NullReferenceShareNameException : System.ApplicationException
    {
        public NullReferenceShareNameException() : base()
        {
        }
        public NullReferenceShareNameException(string str) : base(str)
        {
        }
        public NullReferenceShareNameException(string str, Exception exc) : base(str, exc)
        {
        }
    } // end NullReferenceShareNameException
}
