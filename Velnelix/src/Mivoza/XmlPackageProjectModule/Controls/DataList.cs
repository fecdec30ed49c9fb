using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// A list of values with Add, Update, Cancel and Remove buttons. The owner fills the values from
	/// its own fields when ClickAdd or ClickUpdate is raised.
	/// </summary>
	public class DataList : UserControl
	{
		#region Nested types
		public delegate void ItemRemovedEventHandler(object sender, ItemRemovedEventArgs e);

		public class ItemRemovedEventArgs : EventArgs
		{
			private ListViewItem item;

			public ItemRemovedEventArgs(ListViewItem item)
			{
				this.item = item;
			}

			public ListViewItem Item
			{
				get { return item; }
			}
		}
		#endregion

		#region Declarations
		protected MivozaListView listView;
		private Panel tpnlButtons;
		private VelnelixButton tbtAdd;
		private VelnelixButton tbtUpdate;
		private VelnelixButton tbtCancel;
		private VelnelixButton tbtRemove;
		private ErrorProvider errorProvider;
		private bool updatable;
		private bool updating;
		private DataListAlign align = DataListAlign.Right;
		private IComparer comparer;
		private System.ComponentModel.Container components = null;

		public event EventHandler ClickAdd;
		public event EventHandler ClickUpdate;
		public event EventHandler ClickCancel;
		public event EventHandler UpdateStarts;
		public event EventHandler RemoveValue;
		public event ItemRemovedEventHandler ItemRemoved;
		#endregion

		#region Construction
		public DataList()
		{
			InitializeComponent();
			setComponentsTexts();
			updateButtons();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.listView = new MivozaListView();
			this.tpnlButtons = new Panel();
			this.tbtAdd = new VelnelixButton();
			this.tbtUpdate = new VelnelixButton();
			this.tbtCancel = new VelnelixButton();
			this.tbtRemove = new VelnelixButton();
			this.tpnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Dock = DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HideSelection = false;
			this.listView.Name = "listView";
			this.listView.View = View.Details;
			this.listView.TabIndex = 0;
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
			this.listView.DoubleClick += new EventHandler(this.tbtUpdate_Click);
			// 
			// buttons
			// 
			this.tbtAdd.Name = "tbtAdd";
			this.tbtAdd.Click += new EventHandler(this.tbtAdd_Click);
			this.tbtUpdate.Name = "tbtUpdate";
			this.tbtUpdate.Click += new EventHandler(this.tbtUpdate_Click);
			this.tbtCancel.Name = "tbtCancel";
			this.tbtCancel.Click += new EventHandler(this.tbtCancel_Click);
			this.tbtRemove.Name = "tbtRemove";
			this.tbtRemove.Click += new EventHandler(this.tbtRemove_Click);
			Button[] buttons = new Button[] {this.tbtAdd, this.tbtUpdate, this.tbtCancel, this.tbtRemove};
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Location = new Point(5, 5 + i * 28);
				buttons[i].Size = new Size(75, 23);
				buttons[i].TabIndex = i + 1;
				this.tpnlButtons.Controls.Add(buttons[i]);
			}
			this.tpnlButtons.Dock = DockStyle.Right;
			this.tpnlButtons.Name = "tpnlButtons";
			this.tpnlButtons.Width = 85;
			// 
			// DataList
			// 
			this.Controls.Add(this.listView);
			this.Controls.Add(this.tpnlButtons);
			this.Name = "DataList";
			this.Size = new Size(300, 150);
			this.tpnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Whether a selected value can be edited through Update.
		/// </summary>
		public bool Updatable
		{
			get { return updatable; }
			set { updatable = value; updateButtons(); }
		}

		/// <summary>
		/// The side of the buttons.
		/// </summary>
		public DataListAlign Align
		{
			get { return align; }
			set
			{
				align = value;
				tpnlButtons.Dock = align == DataListAlign.Left ? DockStyle.Left : DockStyle.Right;
			}
		}

		/// <summary>
		/// Sorts the list when set; null keeps the order of entry.
		/// </summary>
		public IComparer Comparer
		{
			get { return comparer; }
			set { comparer = value; listView.ListViewItemSorter = value; }
		}

		public int Count
		{
			get { return listView.Items.Count; }
		}

		public MivozaListView ListView
		{
			get { return listView; }
		}

		public ListViewItem SelectedItem
		{
			get { return listView.SelectedItems.Count > 0 ? listView.SelectedItems[0] : null; }
			set
			{
				listView.SelectedItems.Clear();
				if (value != null)
				{
					value.Selected = true;
				}
			}
		}

		public string SelectedText
		{
			get { return SelectedItem != null ? SelectedItem.Text : null; }
		}

		/// <summary>
		/// The texts of the values, in list order.
		/// </summary>
		public string[] Texts
		{
			get
			{
				string[] texts = new string[listView.Items.Count];
				for (int i = 0; i < texts.Length; i++)
				{
					texts[i] = listView.Items[i].Text;
				}
				return texts;
			}
		}

		public int MinimumHeight
		{
			get { return tbtRemove.Bottom + 5; }
		}

		protected bool Updating
		{
			get { return updating; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a value unless its text is listed already.
		/// </summary>
		public bool AddValue(string text, object value)
		{
			ListViewItem item = new ListViewItem(text);
			item.Tag = value;
			if (ContainsItem(item))
			{
				return false;
			}
			listView.AddItem(item);
			return true;
		}

		/// <summary>
		/// Changes the selected value unless another value has that text, and ends the update.
		/// </summary>
		public bool UpdateValue(string text, object value)
		{
			ListViewItem item = SelectedItem;
			if (item == null)
			{
				return false;
			}
			foreach (ListViewItem other in listView.Items)
			{
				if (other != item && other.Text == text)
				{
					return false;
				}
			}
			item.Text = text;
			item.Tag = value;
			StopUpdating();
			return true;
		}

		/// <summary>
		/// Whether a value with the item's text is listed.
		/// </summary>
		public bool ContainsItem(ListViewItem item)
		{
			foreach (ListViewItem other in listView.Items)
			{
				if (other.Text == item.Text)
				{
					return true;
				}
			}
			return false;
		}

		public void SetError(ErrorProvider errorProvider, string message)
		{
			this.errorProvider = errorProvider;
			errorProvider.SetIconAlignment(listView, ErrorIconAlignment.TopLeft);
			errorProvider.SetError(listView, message);
		}

		public void QuitError()
		{
			if (errorProvider != null)
			{
				errorProvider.SetError(listView, "");
			}
		}

		/// <summary>
		/// Ends an update started by the Update button.
		/// </summary>
		public void StopUpdating()
		{
			updating = false;
			updateButtons();
		}

		protected void RaiseItemRemoved(ListViewItem item)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(this, new ItemRemovedEventArgs(item));
			}
		}

		private void setComponentsTexts()
		{
			Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
			tbtAdd.Text = transTexts["DATALIST_ADD_TEXT"];
			tbtUpdate.Text = transTexts["DATALIST_UPDATE_TEXT"];
			tbtCancel.Text = transTexts["DATALIST_CANCEL_TEXT"];
			tbtRemove.Text = transTexts["DATALIST_REMOVE_TEXT"];
		}

		private void updateButtons()
		{
			tbtAdd.Enabled = !updating;
			tbtUpdate.Visible = updatable;
			tbtUpdate.Enabled = updatable && SelectedItem != null;
			tbtCancel.Enabled = updating;
			tbtRemove.Enabled = !updating && SelectedItem != null;
		}
		#endregion

		#region Eventhandlers
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			updateButtons();
		}

		private void tbtAdd_Click(object sender, EventArgs e)
		{
			if (ClickAdd != null)
			{
				ClickAdd(this, e);
			}
		}

		/// <summary>
		/// The first click starts the update of the selected value, the second one applies it.
		/// </summary>
		private void tbtUpdate_Click(object sender, EventArgs e)
		{
			if (!updatable || SelectedItem == null)
			{
				return;
			}
			if (!updating)
			{
				updating = true;
				updateButtons();
				tbtUpdate.Enabled = true;
				if (UpdateStarts != null)
				{
					UpdateStarts(this, e);
				}
			}
			else if (ClickUpdate != null)
			{
				ClickUpdate(this, e);
			}
		}

		private void tbtCancel_Click(object sender, EventArgs e)
		{
			StopUpdating();
			if (ClickCancel != null)
			{
				ClickCancel(this, e);
			}
		}

		private void tbtRemove_Click(object sender, EventArgs e)
		{
			ListViewItem[] items = new ListViewItem[listView.SelectedItems.Count];
			listView.SelectedItems.CopyTo(items, 0);
			foreach (ListViewItem item in items)
			{
				listView.RemoveItem(item);
				RaiseItemRemoved(item);
			}
			if (RemoveValue != null)
			{
				RemoveValue(this, e);
			}
			updateButtons();
		}
		#endregion
	}
}
