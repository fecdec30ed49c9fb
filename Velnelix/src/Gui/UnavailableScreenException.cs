/*
 * Plain exception type with no members of its own, only constructors that forward to Exception.
 */
using System;

namespace Velnelix.Gui
{
    public class UnavailableScreenException : Exception
    {
        public UnavailableScreenException() { }

        public UnavailableScreenException(String msg) : base(msg) { }

        public UnavailableScreenException(String msg, Exception inner) : base(msg, inner) { }
    }
}
