/*
 * An exception type that adds nothing to Exception; each constructor passes its message and inner
 * exception to the base class.
 */
using System;

namespace Velnelix.Mivoza.Nls
{
    public class LanguageNotFoundException: Exception
    {
        public LanguageNotFoundException() {}
        public LanguageNotFoundException(string msg) : base(msg) {}
        public LanguageNotFoundException(string msg, Exception inner) : base(msg, inner) {}
    }
}
