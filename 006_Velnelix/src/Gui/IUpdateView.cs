using System;
using Velnelix.Beans;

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
    }
}
