using System;
using System.Collections.Generic;

namespace Velnelix.Beans
{
    /// <summary>
    /// Orders systems by MTM, then OS, ignoring case (the order of the system lists).
    /// </summary>
    public class TripletComparer : IComparer<Triplet>
    {
        public int Compare(Triplet x, Triplet y)
        {
            if (x == null || y == null)
            {
                return (x == null) ? ((y == null) ? 0 : -1) : 1;
            }
            int result = String.Compare(x.MTM, y.MTM, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
            {
                result = String.Compare(x.OS, y.OS, StringComparison.OrdinalIgnoreCase);
            }
            return result;
        }
    }
}
