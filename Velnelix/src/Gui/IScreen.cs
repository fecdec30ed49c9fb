using System;
using System.Windows.Forms;

namespace Velnelix.Gui
{
    /// <summary>
    /// A screen shown in the action area of the main frame.
    /// </summary>
    public interface IScreen
    {
        /// <summary>
        /// Gets the screen this implementor stands for.
        /// </summary>
        GuiScreen Screen { get; }

        /// <summary>
        /// Gets the <c>UserControl</c> that the main frame places in its action panel.
        /// </summary>
        UserControl Control { get; }

        /// <summary>
        /// Gets a description (NLS) of what this screen does.
        /// </summary>
        string Description { get; }
    }
}
