using System.Collections.Generic;

namespace Velnelix.Beans
{
    /// <summary>
    /// Orders versions newest first.
    /// </summary>
    public class ReverseVersionComparer : IComparer<Version>
    {
        public int Compare(Version x, Version y)
        {
            if (y == null)
            {
                return (x == null) ? 0 : -1;
            }
            return y.CompareTo(x);
        }
    }
}
