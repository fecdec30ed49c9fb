/*
 * Exception type with the standard three constructors: none, a message, or a message plus its
 * cause.
 */
using System;

namespace Telrevex.Helpcenter.Quest
{
    public class CatalogNotFoundException : Exception
    {

        public CatalogNotFoundException()
            : base()
        {
        }

        public CatalogNotFoundException(String message)
            : base(message)
        {
        }

        public CatalogNotFoundException(String message, Exception cause)
            : base(message, cause)
        {
        }
    }
}
