/*
 * Edits the list of BIOS dates held by a BIOS-date detection rule. Dates are stored as DateTime
 * values in a _BiosDateElement and shown in the DataList as yyyy-MM-dd strings, the same custom
 * format the picker uses. Reading Rule parses every list text back with DateTime.Parse, and
 * setting Rule rebuilds the list from the element. The picker supplies values for Add and Update,
 * and dates already in the list are not added again. After each edit the picker is reset to the
 * current time, the list is revalidated, an empty list becomes an error, and ContentChange is
 * raised.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;


namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// UserControl component to create or edit a BIOS date
	/// detection method.
	/// </summary>
	[Serializable]
	public class BiosDate : System.Windows.Forms.UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        #region [ Private fields ]

        /// <summary>
        /// Single list column; its caption is set in initialize from the translated texts.
        /// </summary>
        private ColumnHeader column;
        /// <summary>
        /// Last status from validate; ControlStatusChange is raised only when this value changes.
        /// </summary>
        private Status      status;                // Project item properties
        private StringRepository transTexts = Resources.TranslatedTexts;
        private ErrorProvider errorOut = Resources.ErrorOut;
        /// <summary>
        /// Element shown by the editor; updateBiosDateGui replaces null with a new empty element.
        /// </summary>
        private _BiosDateElement biosDate;         // UpToDateInfo elements
        private DataList dataList;
        private DateTimePicker dateTimePicker;
        private Panel tpnlTop;
        private Panel tpnlList;
        private VelnelixLabel tlbBiosDate;
        private Container components = null;        // Required designer variable

        #endregion

		// Public interface
        public BiosDate()
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			initialize ();
		}
		
		// Override Dispose method to release allocated resources
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}

			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support, but should not be
		/// modified by the user. Always use the Windows Forms designer to modify the
		/// contents of this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.tpnlTop = new System.Windows.Forms.Panel();
			this.tpnlList = new System.Windows.Forms.Panel();
			this.tlbBiosDate = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tpnlTop.SuspendLayout();
			this.tpnlList.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataList
			// 
			this.dataList.Align = Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListAlign.Right;
			this.dataList.Comparer = null;
			this.dataList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataList.Location = new System.Drawing.Point(0, 0);
			this.dataList.Name = "dataList";
			this.dataList.Size = new System.Drawing.Size(300, 265);
			this.dataList.TabIndex = 0;
			this.dataList.Updatable = false;
			this.dataList.UpdateStarts += new System.EventHandler(this.dataList_UpdateStarts);
			this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
			this.dataList.ClickUpdate += new System.EventHandler(this.dataList_ClickUpdate);
			this.dataList.ClickCancel += new System.EventHandler(this.dataList_ClickCancel);
			this.dataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimePicker.CustomFormat = "yyyy-MM-dd";
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker.Location = new System.Drawing.Point(160, 7);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(136, 20);
			this.dateTimePicker.TabIndex = 1;
			// 
			// tpnlTop
			// 
			this.tpnlTop.Controls.Add(this.tlbBiosDate);
			this.tpnlTop.Controls.Add(this.dateTimePicker);
			this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpnlTop.Location = new System.Drawing.Point(0, 0);
			this.tpnlTop.Name = "tpnlTop";
			this.tpnlTop.Size = new System.Drawing.Size(300, 35);
			this.tpnlTop.TabIndex = 2;
			// 
			// tpnlList
			// 
			this.tpnlList.Controls.Add(this.dataList);
			this.tpnlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpnlList.Location = new System.Drawing.Point(0, 35);
			this.tpnlList.Name = "tpnlList";
			this.tpnlList.Size = new System.Drawing.Size(300, 265);
			this.tpnlList.TabIndex = 3;
			// 
			// tlbBiosDate
			// 
			this.tlbBiosDate.Text = "<Bios date>";
			this.tlbBiosDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tlbBiosDate.Size = new System.Drawing.Size(150, 34);
			this.tlbBiosDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbBiosDate.Location = new System.Drawing.Point(0, 0);
			this.tlbBiosDate.Name = "tlbBiosDate";
			this.tlbBiosDate.TabIndex = 1;
			// 
			// BiosDate
			// 
			this.Controls.Add(this.tpnlList);
			this.Controls.Add(this.tpnlTop);
			this.Name = "BiosDate";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.BiosDate_Enter);
			this.tpnlTop.ResumeLayout(false);
			this.tpnlList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


        /// <summary>
        /// Starts with a static no-op handler, so raising the event with no outside subscriber does
        /// not throw.
        /// </summary>
        public event EventHandler ContentChange = new EventHandler (BiosDate_ContentChange);

        public event EventHandler ControlStatusChange = new EventHandler (BiosDate_ControlStatusChange);


        public Status ControlStatus
        {
			get
			{
				return status;
			}
		}


		public event EventHandler Change;


		public event EventHandler ErrorFound;


		public IRule Rule
		{
			get
			{
				// Rebuilds the element's dates from the list texts before returning it.
				updateBiosDateElement ();
				return biosDate;
			}
			set
			{
				// Any rule that is not a _BiosDateElement becomes null here and is replaced by an
				// empty element.
				biosDate = value as _BiosDateElement;
				updateBiosDateGui ();
			}
        }


        /// <summary>
        /// Returns a constant false, independent of status.
        /// </summary>
        public bool Error
        {
            get { return false; }
        }


        private void initialize()
        {
            column = new System.Windows.Forms.ColumnHeader();
            // Placeholder caption, replaced by setComponentsTexts two lines below.
            column.Text = "<Bios Date>";
            dataList.ListView.AddColumnsRange(new ColumnHeader[] { column });
            setComponentsTexts();
            dateTimePicker.Font = ResourcesManager.NormalFont;
        }


        private void setComponentsTexts()
        {
            tlbBiosDate.Text = transTexts["BIOSDATE_DATE_TEXT"];
            column.Text = transTexts["BIOSDATE_LIST_TEXT"];
		}


		private void updateBiosDateGui ()
		{
			if (biosDate == null)
			{
				biosDate = new _BiosDateElement ();
			}

			// Drop the dates of any previous rule before showing the new one
			dataList.ListView.Items.Clear ();

			if (biosDate.Date != null)
			{
				// Update the viewlist
				ListViewItem item;
				string temp;
				foreach (DateTime bgVer in biosDate.Date)
				{
					item = new ListViewItem ();
					// Same format as the picker's CustomFormat, so a listed date and the picker
					// text for that day compare equal.
					temp = bgVer.ToString ("yyyy-MM-dd");

					item.Text = temp;
					// Existing items were cleared above, so only this rule's dates are listed.
					dataList.ListView.AddItem (item);
				}
			}

			// Revalidate every thing
			validate ();
		}


        private void updateBiosDateElement()
        {
			// Read list and create the DateTime[] list
			string[] strList = dataList.Texts;
			// An empty list gives an empty array, so Date is set to no dates rather than null.
			DateTime[] list = new DateTime[strList.Length];

			for (int i = 0; i < strList.Length; i++)
			{
				// Reads the yyyy-MM-dd text back; the time part of the result is midnight.
				list [i] = DateTime.Parse (strList [i]);
			}

			biosDate.Date = list;

			// Revalidate every thing
			validate ();
        }


        private void validate()
        {
			Status tmpStatus = Status.Success;

			// Update the status
			// Empty list
			if (dataList.Count == 0)
			{
				dataList.SetError (errorOut, transTexts ["BIOSDATE_LIST_EMPTY_ERROR"]);
				tmpStatus = Status.Error;
			}
			else
			{
				// Clears any empty-list message previously set on the list.
				dataList.QuitError ();
				tmpStatus = Status.Success;
			}

			// if the status changed report it
			if (status != tmpStatus)
			{
				// Status is stored before the event, so handlers see the new value through
				// ControlStatus.
				status = tmpStatus;
				ControlStatusChange(this, new EventArgs ());
			}
        }


        private static void BiosDate_ContentChange(object sender, EventArgs e)
        {
            // no-op
        }

        private static void BiosDate_ControlStatusChange(object sender, EventArgs e)
        {
            // no-op
        }
		private void dataList_ClickAdd(object sender, System.EventArgs e)
		{
			if (dateTimePicker.Text.Length > 0)
			{
				ListViewItem item = new ListViewItem ();
			
				// Text is in the picker's yyyy-MM-dd custom format, matching the strings built in
				// updateBiosDateGui.
				item.Text = dateTimePicker.Text;

				// Duplicates are skipped; ContentChange still fires again after validation, so a
				// new date raises it twice and a duplicate once.
				if (! dataList.ContainsItem (item))
				{
					dataList.ListView.AddItem (item);
					ContentChange(this, new EventArgs ());
				}

				// Resets the picker to the current date and time once the value has been consumed.
				dateTimePicker.Value = System.DateTime.Now;
              
                // Validate
				validate ();

				// Indicate change
				ContentChange (this, EventArgs.Empty);
			}
		}


		private void dataList_UpdateStarts(object sender, System.EventArgs e)
		{
			// Parses the selected yyyy-MM-dd text so the picker shows the entry being edited.
			DateTime dt = DateTime.Parse (dataList.SelectedText);

			// Put the value back in the date time picker
			dateTimePicker.Value = dt;
		}


		private void dataList_ClickUpdate(object sender, System.EventArgs e)
		{
			if (dateTimePicker.Text.Length > 0)
			{
				ListViewItem item = dataList.SelectedItem;
				// Temporary item used only to compare the picker text against the list.
				ListViewItem temp = new ListViewItem ();

				// Get the values in the textbox
				temp.Text = dateTimePicker.Text;

				// Check that the new value is not in the list
				if ((item.Text.CompareTo(temp.Text) != 0) &&  // not the same
					(! dataList.ContainsItem (temp)))         // not present
				{
					// Changed only when the new date differs from the selected one and is not
					// already listed elsewhere.
					item.Text = temp.Text;
					ContentChange (this, new EventArgs ());
				}

				// Restore the dateTimePicker to its original state.
				dateTimePicker.Value = System.DateTime.Now;

				// Perform validation
				validate ();

				// Indicate change
				ContentChange (this, EventArgs.Empty);
			}
		}


		private void dataList_ClickCancel(object sender, System.EventArgs e)
		{
			// Restore the dateTimePicker to its original state.
			dateTimePicker.Value = System.DateTime.Now;
		}


		/// <summary>
		/// Unlike ClickAdd, ContentChange is raised here whenever an item is removed.
		/// </summary>
		private void dataList_ItemRemoved(object sender,
			Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
		{
			// Perform validation
			validate ();

			// Indicate change
			ContentChange (this, EventArgs.Empty);
		}


		private void BiosDate_Enter(object sender, System.EventArgs e)
		{
			// Points the main window's help at this editor's page when the control gains focus.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_BiosDate.htm";
		}
	}
}
