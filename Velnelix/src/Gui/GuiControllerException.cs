/*
 * Plain exception type whose three constructors just pass the message and the inner cause to
 * Exception.
 */
using System;

namespace Velnelix.Gui
{
    /// <summary>
    /// Výjimka pro gui kontroler
    /// </summary>
    public class GuiControllerException : Exception
    {
        public GuiControllerException() { }

        public GuiControllerException(String msg) : base(msg) { }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public GuiControllerException(String msg, Exception inner) : base(msg, inner) { }
    }
}
