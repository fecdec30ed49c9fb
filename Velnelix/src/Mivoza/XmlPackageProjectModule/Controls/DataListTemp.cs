using System;
using System.Collections;
using System.Windows.Forms;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// DataList whose owner adds ready ListViewItems (with sub items) itself.
	/// </summary>
	public class DataListTemp : DataList
	{
		public DataListTemp()
		{
		}

		/// <summary>
		/// The texts of the values, to test a new one against.
		/// </summary>
		public ArrayList DItems
		{
			get { return new ArrayList(Texts); }
		}

		public ListView.ListViewItemCollection Items
		{
			get { return listView.Items; }
		}

		/// <summary>
		/// Adds the item; an item whose text is listed already throws, callers catch.
		/// </summary>
		public void AddItem(ListViewItem item)
		{
			if (ContainsItem(item))
			{
				throw new ArgumentException("The value is already in the list: " + item.Text);
			}
			listView.AddItem(item);
		}

		/// <summary>
		/// Adds the item even if its text is listed already.
		/// </summary>
		public void AddItemWithoutJudge(ListViewItem item)
		{
			listView.AddItem(item);
		}
	}
}
