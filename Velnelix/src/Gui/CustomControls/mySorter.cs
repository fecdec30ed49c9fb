using System;
using System.Collections;
using System.Windows.Forms;

namespace Velnelix.Gui.CustomControls
{
    /// <summary>
    /// Compares the rows of a list view by the text of one column. It is set as the
    /// ListViewItemSorter of the VelnelixListView.
    /// </summary>
    public class mySorter : IComparer
    {
        private int sortColumn = 0;
        private SortOrder sortOrder = SortOrder.None;
        private CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();

        /// <summary>
        /// Gets or sets the index of the column the rows are sorted by.
        /// </summary>
        public int SortColumn
        {
            get { return this.sortColumn; }
            set { this.sortColumn = value; }
        }

        /// <summary>
        /// Gets or sets the order of the sort. With None every row compares equal, so the rows
        /// keep their order.
        /// </summary>
        public SortOrder SortOrder
        {
            get { return this.sortOrder; }
            set { this.sortOrder = value; }
        }

        /// <summary>
        /// Compares two ListViewItems by the text in SortColumn, ignoring case.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result = this.comparer.Compare(getText((ListViewItem)x), getText((ListViewItem)y));

            if (this.sortOrder == SortOrder.Ascending)
            {
                return result;
            }
            else if (this.sortOrder == SortOrder.Descending)
            {
                return -result;
            }
            return 0;
        }

        /// <summary>
        /// A row with fewer cells than SortColumn counts as empty, so it sorts first.
        /// </summary>
        private string getText(ListViewItem item)
        {
            if (this.sortColumn < item.SubItems.Count)
            {
                return item.SubItems[this.sortColumn].Text;
            }
            return String.Empty;
        }
    }
}
