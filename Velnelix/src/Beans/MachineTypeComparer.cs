using System;
using System.Collections;

namespace Velnelix.Beans
{
    /// <summary>
    /// Orders machine types (MTM strings, the keys of a SortedList) ignoring case.
    /// </summary>
    public class MachineTypeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return String.Compare(x as string, y as string, StringComparison.OrdinalIgnoreCase);
        }
    }
}
