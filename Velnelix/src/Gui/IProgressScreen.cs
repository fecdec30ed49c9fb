using System;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui
{
    /// <summary>
    /// A screen that shows the progress of a long task and lets the user cancel it.
    /// </summary>
    public interface IProgressScreen
    {
        /// <summary>
        /// Enables or disables the cancel button of the screen.
        /// </summary>
        bool CancelEnable { set; }

        /// <summary>
        /// Gets the pane that shows the steps and the progress of the task.
        /// </summary>
        ProgressPane ProgressPane { get; }
    }
}
