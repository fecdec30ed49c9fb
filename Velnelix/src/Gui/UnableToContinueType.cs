using System;

namespace Velnelix.Gui
{
    /// <summary>
    /// The kind of problem reported through the UnableToContinue dialog.
    /// </summary>
    public enum UnableToContinueType
    {
        ERROR
    }
}
