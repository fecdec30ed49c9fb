using System;
using System.Collections;
using Velnelix.Gui.Util;

namespace Velnelix.Beans
{
    /// <summary>
    /// Orders UpdateDetails by the Id of their update, ignoring case.
    /// </summary>
    public class UpdateDetailsIDSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            UpdateDetails a = x as UpdateDetails;
            UpdateDetails b = y as UpdateDetails;
            if (a == null || b == null)
            {
                return (a == null) ? ((b == null) ? 0 : -1) : 1;
            }
            return String.Compare(a.Update.Id, b.Update.Id, StringComparison.OrdinalIgnoreCase);
        }
    }
}
