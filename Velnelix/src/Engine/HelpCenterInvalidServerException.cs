/*
 * Exception type that carries an optional message and inner exception, adding no members of its
 * own, like its sibling.
 */
using System;
namespace Velnelix.Engine
{
    public class HelpCenterInvalidServerException : Exception
    {
        public HelpCenterInvalidServerException() : base() {}
        public HelpCenterInvalidServerException(string msg) : base(msg) {}
        public HelpCenterInvalidServerException(string msg, Exception inner) : base (msg, inner) {}
    }
}
