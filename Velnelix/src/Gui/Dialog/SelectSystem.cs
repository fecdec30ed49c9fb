/*
 * A selection dialog that lists systems as Triplets with checkboxes, pre-ticks the ones passed as
 * selected, and returns the ticked ones through SelectedTriplets. The constructor builds the
 * controls and swaps in localized text. It then lays out the add-new row, adds two columns and
 * fills one row per Triplet, with each Triplet kept in the row's Tag. A row can also be added from
 * a typed machine type and a chosen operating system. The select-all box and the item ticks are
 * kept in step through the shared isChecked flag. Callers show the dialog, check for
 * DialogResult.OK and then read SelectedTriplets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Beans;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Dialog {
	/// <summary>
	/// Dialog for selecting systems.
	/// </summary>
	public class SelectSystem : Form {
        private Velnelix.Gui.CustomControls.Masthead masthead1;
        private VelnelixListView VelnelixListView1;
        private Panel panel1;
        private VelnelixButton tbtOK;
        private VelnelixButton tbtCancel;
        private CheckBox chb_selectAll;
        private Panel pnlNewSystem;
        private VelnelixLabel tlbMachineType;
        private VelnelixTextBox ttbMachineType;
        private VelnelixLabel tlbOS;
        private VelnelixComboBox tcbOS;
        private VelnelixButton tbtAddNew;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Starts true, so the first change the user makes to the select-all box is acted on.
        /// </summary>
        private bool isChecked = true;

		/// <summary>
		/// total sets which rows appear and in what order; selected only sets which of them start
		/// ticked.
		/// </summary>
		public SelectSystem(Triplet[] total, Triplet[] selected) {
            // Required for Windows Form Designer support
            //
			InitializeComponent();

            // Must follow InitializeComponent, because it positions controls from the Right and
            // Top values the designer code sets.
            InitializeNLSText();
            // Must run after InitializeComponent, since the column widths are read from the list's
            // width.
            InitializeListView();
            // Rows are added last, after the columns exist, so each row's OS sub-item lands in the
            // second column.
            InitializeListViewItem(total, selected);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Designer components are released only on an explicit dispose; the base call runs in
			// both cases.
			if (disposing)
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
        }

	    /// <summary>
	    /// Read live from the list's CheckedItems, so it reflects the ticks at the time of the
	    /// call. That includes rows added by Add new, which also carry a Triplet Tag.
	    /// </summary>
	    public Triplet[] SelectedTriplets {
	        get {
	            //Find selected Triplets
	            ArrayList selectedTripletList = new ArrayList();
	            foreach(ListViewItem item in this.VelnelixListView1.CheckedItems) {
	                Triplet triplet = (Triplet)item.Tag;
	                selectedTripletList.Add(triplet);
	            }

                // Returns an empty array when nothing is ticked. The order follows the list rows.
                return selectedTripletList.ToArray(typeof(Triplet)) as Triplet[];
	        }
	    }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.masthead1 = new Velnelix.Gui.CustomControls.Masthead();
            this.VelnelixListView1 = new Velnelix.Gui.CustomControls.VelnelixListView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbtCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tbtOK = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.chb_selectAll = new System.Windows.Forms.CheckBox();
            this.pnlNewSystem = new System.Windows.Forms.Panel();
            this.tlbMachineType = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbMachineType = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tlbOS = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tcbOS = new Velnelix.Gui.CustomControls.VelnelixComboBox();
            this.tbtAddNew = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.panel1.SuspendLayout();
            this.pnlNewSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead1
            // 
            this.masthead1.BackColor = System.Drawing.Color.Black;
            this.masthead1.Dock = System.Windows.Forms.DockStyle.Top;
            this.masthead1.Location = new System.Drawing.Point(0, 0);
            this.masthead1.Name = "masthead1";
            this.masthead1.Size = new System.Drawing.Size(476, 39);
            this.masthead1.TabIndex = 0;
            this.masthead1.TabStop = false;
            this.masthead1.Title = "<Update Retriever>";
            // 
            // VelnelixListView1
            // 
            this.VelnelixListView1.CheckBoxes = true;
            this.VelnelixListView1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.VelnelixListView1.FullRowSelect = true;
            this.VelnelixListView1.GridLines = true;
            this.VelnelixListView1.Location = new System.Drawing.Point(0, 67);
            this.VelnelixListView1.Name = "VelnelixListView1";
            this.VelnelixListView1.Size = new System.Drawing.Size(476, 291);
            this.VelnelixListView1.TabIndex = 1;
            this.VelnelixListView1.View = System.Windows.Forms.View.Details;
            this.VelnelixListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.VelnelixListView1_ItemChecked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbtCancel);
            this.panel1.Controls.Add(this.tbtOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 395);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(476, 56);
            this.panel1.TabIndex = 2;
            // 
            // tbtCancel
            // 
            this.tbtCancel.Location = new System.Drawing.Point(388, 16);
            this.tbtCancel.Name = "tbtCancel";
            this.tbtCancel.TabIndex = 1;
            this.tbtCancel.Text = "Cancel";
            this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
            // 
            // tbtOK
            // 
            this.tbtOK.Location = new System.Drawing.Point(300, 16);
            this.tbtOK.Name = "VelnelixButton1";
            this.tbtOK.TabIndex = 0;
            this.tbtOK.Text = "OK";
            this.tbtOK.Click += new System.EventHandler(this.tbtOK_Click);
            // 
            // chb_selectAll
            // 
            this.chb_selectAll.AutoSize = true;
            this.chb_selectAll.Location = new System.Drawing.Point(7, 44);
            this.chb_selectAll.Name = "chb_selectAll";
            this.chb_selectAll.Size = new System.Drawing.Size(200, 16);
            this.chb_selectAll.TabIndex = 3;
            this.chb_selectAll.Text = "checkBox1";
            this.chb_selectAll.UseVisualStyleBackColor = true;
            this.chb_selectAll.CheckedChanged += new System.EventHandler(this.chb_selectAll_CheckedChanged);
            // 
            // pnlNewSystem
            // 
            this.pnlNewSystem.Controls.Add(this.tlbMachineType);
            this.pnlNewSystem.Controls.Add(this.ttbMachineType);
            this.pnlNewSystem.Controls.Add(this.tlbOS);
            this.pnlNewSystem.Controls.Add(this.tcbOS);
            this.pnlNewSystem.Controls.Add(this.tbtAddNew);
            this.pnlNewSystem.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlNewSystem.Location = new System.Drawing.Point(0, 359);
            this.pnlNewSystem.Name = "pnlNewSystem";
            this.pnlNewSystem.Size = new System.Drawing.Size(476, 36);
            this.pnlNewSystem.TabIndex = 4;
            // 
            // tlbMachineType
            // 
            this.tlbMachineType.Location = new System.Drawing.Point(7, 10);
            this.tlbMachineType.Name = "tlbMachineType";
            this.tlbMachineType.Text = "Machine type";
            // 
            // ttbMachineType
            // 
            this.ttbMachineType.Location = new System.Drawing.Point(90, 7);
            this.ttbMachineType.Name = "ttbMachineType";
            this.ttbMachineType.Size = new System.Drawing.Size(70, 20);
            this.ttbMachineType.TabIndex = 0;
            // 
            // tlbOS
            // 
            this.tlbOS.Location = new System.Drawing.Point(168, 10);
            this.tlbOS.Name = "tlbOS";
            this.tlbOS.Text = "Operating system";
            // 
            // tcbOS
            // 
            this.tcbOS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbOS.Location = new System.Drawing.Point(280, 7);
            this.tcbOS.Name = "tcbOS";
            this.tcbOS.Size = new System.Drawing.Size(90, 20);
            this.tcbOS.TabIndex = 1;
            // 
            // tbtAddNew
            // 
            this.tbtAddNew.Location = new System.Drawing.Point(378, 6);
            this.tbtAddNew.Name = "tbtAddNew";
            this.tbtAddNew.TabIndex = 2;
            this.tbtAddNew.Text = "Add new";
            this.tbtAddNew.Click += new System.EventHandler(this.tbtAddNew_Click);
            // 
            // SelectSystem
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(488, 455);
            this.Controls.Add(this.chb_selectAll);
            this.Controls.Add(this.pnlNewSystem);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.VelnelixListView1);
            this.Controls.Add(this.masthead1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectSystem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Velnelix";
            this.panel1.ResumeLayout(false);
            this.pnlNewSystem.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
        #region NLS Initialize
        /// <summary>
        /// Replaces the designer's placeholder texts and fonts with resource strings, then lays out
        /// the add-new row from the new text widths.
        /// </summary>
        private void InitializeNLSText() {
            //Form
            this.Icon = ResourcesManager.AppIcon;
            this.Text = ResourcesManager.NoTranslatedStrings.GetString("PRODUCT_NAME_TEXT");
            this.masthead1.Title = ResourcesManager.TranslatedStrings.GetString("MASTHEAD_SELECTSYSTEM");
            this.VelnelixListView1.Font = ResourcesManager.PlainFont;
            this.tbtOK.Text = ResourcesManager.TranslatedStrings.GetString("OK_TEXT");
            this.tbtOK.Font = ResourcesManager.PlainFont;
            this.tbtCancel.Text = ResourcesManager.TranslatedStrings.GetString("CANCEL_TEXT");
            this.tbtCancel.Font = ResourcesManager.PlainFont;
            this.chb_selectAll.Text = ResourcesManager.TranslatedStrings.GetString("SNP_SELECTALL"); 
            this.chb_selectAll.Font = ResourcesManager.PlainFont;
            this.tlbMachineType.Text = ResourcesManager.TranslatedStrings.GetString("TABLE_MT_TEXT");
            this.tlbOS.Text = ResourcesManager.TranslatedStrings.GetString("OPERATING_SYSTEM_TEXT");
            this.tbtAddNew.Text = ResourcesManager.TranslatedStrings.GetString("MODIFY_SYSTEMS_ADD_NEW_TEXT");

            //New system line: each part sized to its text, side by side
            this.tlbMachineType.Size = Tools.GetLineSize(tlbMachineType);
            // Each control starts where the one before it ends. If the label's Right is 80, the
            // text box starts at X 85, and the OS label starts 10 pixels past the box's right
            // edge.
            this.ttbMachineType.Location = new Point(this.tlbMachineType.Right + 5, this.ttbMachineType.Top);
            this.tlbOS.Size = Tools.GetLineSize(tlbOS);
            this.tlbOS.Location = new Point(this.ttbMachineType.Right + 10, this.tlbOS.Top);
            this.tcbOS.Location = new Point(this.tlbOS.Right + 5, this.tcbOS.Top);
            this.tbtAddNew.Size = Tools.GetLineSize(tbtAddNew);
            this.tbtAddNew.Location = new Point(this.tcbOS.Right + 10, this.tbtAddNew.Top);
            // With an empty OS list nothing is preselected, SelectedItem stays null, and Add new
            // then does nothing.
            this.tcbOS.Items.AddRange(SettingsManager.SettingsManager.Instance.OsList);
            if (this.tcbOS.Items.Count > 0)
                this.tcbOS.SelectedIndex = 0;
        }
        #endregion

        #region Initializ ListView Item And Columns
        /// <summary>
        /// Initialize the list view's columns
        /// </summary>
        private void InitializeListView() {
            // Width -1 sizes the column to its content, but both widths are overwritten just
            // below.
            this.VelnelixListView1.Columns.Add(ResourcesManager.TranslatedStrings.GetString("ASTS_SYSTEM"), -1, HorizontalAlignment.Left);
            this.VelnelixListView1.Columns.Add(ResourcesManager.TranslatedStrings.GetString("OPERATING_SYSTEM_TEXT"), -1, HorizontalAlignment.Left);
           
            // Splits the list width 60/40. At 476 this gives 286 and 190, which replaces the -1
            // given when the columns were added.
            this.VelnelixListView1.Columns[0].Width = Convert.ToInt32(this.VelnelixListView1.Width * 0.6);
            this.VelnelixListView1.Columns[1].Width = Convert.ToInt32(this.VelnelixListView1.Width * 0.4);
        }

        /// <summary>
        /// Initialize the list view's items
        /// </summary>
        private void InitializeListViewItem(Triplet[] total, Triplet[] selected) {
            // Copied into an ArrayList so that Contains can be used for each row of total.
            ArrayList selectedList = new ArrayList();
            
            // Neither array may be null, or the foreach throws.
            foreach(Triplet triplet in selected)
                selectedList.Add(triplet);

            // A Triplet that appears twice in total yields two rows.
            foreach(Triplet triplet in total) {
                ListViewItem item = new ListViewItem();
                // SelectedTriplets casts this Tag back to Triplet.
                item.Tag = triplet;

                // ArrayList.Contains matches by Triplet's Equals. A selected Triplet that is not
                // in total adds no row and is not returned.
                if(selectedList.Contains(triplet)) {
                    item.Checked = true;
                }

                // The text goes in the first column and the OS in the second, matching the column
                // order set in InitializeListView.
                item.Text = triplet.ToSystem();
                item.SubItems.Add(triplet.OS);
                this.VelnelixListView1.Items.Add(item);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// DialogResult is set before Close, so the caller's ShowDialog returns OK and knows to
        /// read SelectedTriplets.
        /// </summary>
        private void tbtOK_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Adds the typed machine type with the chosen operating system as a ticked row; a system
        /// already listed is ticked instead. A comma would split the stored "MTM,OS,Desc" entry,
        /// so a machine type holding one is not taken.
        /// </summary>
        private void tbtAddNew_Click(object sender, EventArgs e) {
            // Trimmed first, so input of only spaces counts as empty and is refused.
            string mtm = this.ttbMachineType.Text.Trim();
            // For example, "20AB,1" is refused, and focus returns to the box so the entry can be
            // corrected.
            if (mtm.Length == 0 || mtm.Contains(",") || this.tcbOS.SelectedItem == null) {
                this.ttbMachineType.Focus();
                return;
            }

            // The new Triplet has no description, so Desc is set to an empty string.
            Triplet triplet = new Triplet();
            triplet.MTM = mtm;
            triplet.OS = this.tcbOS.SelectedItem.ToString();
            triplet.Desc = "";

            // Compared with each row's Tag through Triplet.Equals, so an existing system is ticked
            // and shown rather than added a second time.
            foreach(ListViewItem row in this.VelnelixListView1.Items) {
                if (triplet.Equals(row.Tag)) {
                    row.Checked = true;
                    row.EnsureVisible();
                    this.ttbMachineType.Text = "";
                    return;
                }
            }

            ListViewItem item = new ListViewItem();
            item.Tag = triplet;
            item.Text = triplet.ToSystem();
            item.SubItems.Add(triplet.OS);
            item.Checked = true;
            this.VelnelixListView1.Items.Add(item);
            item.EnsureVisible();
            // The box is cleared only after a successful add or match; refused input is left in
            // place for editing.
            this.ttbMachineType.Text = "";
        }

        /// <summary>
        /// DialogResult.Cancel tells the caller to ignore SelectedTriplets.
        /// </summary>
        private void tbtCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void chb_selectAll_CheckedChanged(object sender, EventArgs e) {           
            // Acts only on a user change to the box. Changes made by VelnelixListView1_ItemChecked
            // arrive with the flag false and are ignored.
            if (this.isChecked) {
                // The box's new state alone picks the list-wide action.
                if (this.chb_selectAll.CheckState == CheckState.Checked) {
                    this.VelnelixListView1.CheckAll();
                } else {
                    this.VelnelixListView1.UncheckAll();
                }
            }
        }

        private void VelnelixListView1_ItemChecked(object sender, ItemCheckedEventArgs e) {
            // Lowering the flag stops chb_selectAll_CheckedChanged from acting while the
            // select-all box is synced to the items. Without it, unticking one item would untick
            // the box, and that would untick every item.
            this.isChecked = false;

            // Both collections are compared by count, so the box reflects the whole list after
            // each single tick change.
            if (this.VelnelixListView1.CheckedItems != null && this.VelnelixListView1.Items != null) {
                // The box is ticked only when every item is ticked. Any unticked item clears it.
                if (this.VelnelixListView1.CheckedItems.Count == this.VelnelixListView1.Items.Count) {
                    this.chb_selectAll.CheckState = CheckState.Checked;
                } else {
                    this.chb_selectAll.CheckState = CheckState.Unchecked;
                }
            }
            // Raised again only after the box has been synced, so the user's next change to the
            // box is acted on.
            this.isChecked = true;
        }
        #endregion

	}
}
