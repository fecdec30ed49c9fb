/*
 * Exception type that carries an optional message and inner exception, adding no members of its
 * own.
 */
using System;
namespace Velnelix.Engine
{
    public class EmptyCertificatesException : Exception
    {
        public EmptyCertificatesException() : base() {}
        public EmptyCertificatesException(string msg) : base(msg) {}
        public EmptyCertificatesException(string msg, Exception inner) : base (msg, inner) {}
    }
}
