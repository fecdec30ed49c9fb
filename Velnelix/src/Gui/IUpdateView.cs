using System;
using Velnelix.Beans;
using Velnelix.Gui.Util;

namespace Velnelix.Gui
{
    /// <summary>
    /// A table of updates in which the user ticks the updates to work on.
    /// </summary>
    public interface IUpdateView
    {
        /// <summary>
        /// Gets the updates the user has ticked.
        /// </summary>
        Update[] SelectedUpdates { get; }

        /// <summary>
        /// Gets every update the view holds, shown or filtered out.
        /// </summary>
        UpdateDetails[] AllUpdates { get; }

        /// <summary>
        /// Shows these updates instead; eh is raised when the user ticks or unticks one.
        /// </summary>
        void SetUpdates(UpdateDetails[] upd, EventHandler eh);

        /// <summary>
        /// Takes the ticked updates out of the view.
        /// </summary>
        void DeleteSelectedUpdates();
    }
}
