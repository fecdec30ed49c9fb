/*
 * Shows the updates passed to the constructor as a checked list and keeps a table of the checked
 * ones, keyed by name and version, to hand on when the user imports. The constructor builds the
 * columns, sets translated texts and button layout, then fills the list with every update checked.
 * Each check change, whether from the user, the select-all box or a double click, runs through
 * table_ItemCheck. That handler updates the table, the import button and the select-all box, then
 * recounts the totals through DiskCheck. The import and cancel buttons hand control to
 * GuiController.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Telrevex.Log;
using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// Used to show the Updates selected by the user for review.
	/// </summary>
	public class ImportReview : UserControl, IScreen
	{
		private CustomControls.VelnelixLabel heading;
	    private CustomControls.VelnelixLabel disksize;
		private CustomControls.VelnelixButton import;
        private CustomControls.VelnelixListView table = new CustomControls.VelnelixListView();
		private Panel reviewpanel;
        private CustomControls.VelnelixButton cancel;
        private PictureBox subway;
        private IContainer components = null;
        private CustomControls.VelnelixLabel heading2;
        /// <summary>
        /// Bulk checking is driven by its Click handler, not by a check-change handler, so code
        /// that assigns Checked does not trigger it.
        /// </summary>
        private CheckBox cb_selectAll;
		
		/// <summary>
		/// Reference to the logger.
		/// </summary>
        private ILogger logger = LogManager.Logger;

        // updateshashtable for online&offline scenario
        private Hashtable updatesHashtable = new Hashtable();

        // to handle nls text
        StringRepository transTexts = ResourcesManager.TranslatedStrings;

        /// <summary>
        /// Used to create a ReviewUpdateScreen for review.
        /// </summary>
        /// <param name="updates">The selected Updates array</param>
        public ImportReview(Velnelix.Beans.Update[] updates)
		{
			// Required for MS Form Designer support
            this.InitializeComponent();

		    // Columns must exist before SetUpdates adds items, since each item's sub-items are
		    // filled in column order.
		    this.initializePicklists();

			// Runs before SetUpdates, so the zero counter set by SetNLSTexts is replaced right
			// away by the DiskCheck call at the end of SetUpdates.
			this.AdjustComponent();
			// Fills the list with every update checked and puts each one in updatesHashtable, so
			// with no user action all updates are selected for import.
			this.SetUpdates(updates);
		}
        #region Component Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.reviewpanel = new System.Windows.Forms.Panel();
            this.subway = new System.Windows.Forms.PictureBox();
            this.cb_selectAll = new System.Windows.Forms.CheckBox();
            this.table = new Velnelix.Gui.CustomControls.VelnelixListView();
            this.cancel = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.import = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.disksize = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.heading2 = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.heading = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.reviewpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subway)).BeginInit();
            this.SuspendLayout();
            // 
            // reviewpanel
            // 
            this.reviewpanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reviewpanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.reviewpanel.Controls.Add(this.table);
            this.reviewpanel.Location = new System.Drawing.Point(0, 117);
            this.reviewpanel.Name = "reviewpanel";
            this.reviewpanel.Size = new System.Drawing.Size(500, 249);
            this.reviewpanel.TabIndex = 2;
            // 
            // subway
            // 
            this.subway.Location = new System.Drawing.Point(0, 0);
            this.subway.Name = "subway";
            this.subway.Size = new System.Drawing.Size(150, 30);
            this.subway.TabIndex = 6;
            this.subway.TabStop = false;
            // 
            // cb_selectAll
            // 
            this.cb_selectAll.AutoSize = true;
            this.cb_selectAll.Location = new System.Drawing.Point(3, 94);
            this.cb_selectAll.Name = "cb_selectAll";
            this.cb_selectAll.Size = new System.Drawing.Size(74, 19);
            this.cb_selectAll.TabIndex = 7;
            this.cb_selectAll.Text = "Select All";
            this.cb_selectAll.UseVisualStyleBackColor = true;
            this.cb_selectAll.Click += new System.EventHandler(this.cb_selectAll_Click);
            // 
            // table
            // 
            this.table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.table.CheckBoxes = true;
            this.table.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.table.FullRowSelect = true;
            this.table.GridLines = true;
            this.table.HideSelection = false;
            this.table.Location = new System.Drawing.Point(0, -2);
            this.table.Name = "table";
            this.table.Size = new System.Drawing.Size(498, 249);
            this.table.SorterEnable = true;
            this.table.TabIndex = 0;
            this.table.UseCompatibleStateImageBehavior = false;
            this.table.View = System.Windows.Forms.View.Details;
            this.table.DoubleClick += new System.EventHandler(this.table_DoubleClick);
            this.table.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.table_ItemCheck);
            // 
            // cancel
            // 
            this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.cancel.Location = new System.Drawing.Point(432, 376);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(70, 23);
            this.cancel.TabIndex = 5;
            this.cancel.Text = "Cancel";
            // 
            // import
            // 
            this.import.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.import.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.import.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.import.Location = new System.Drawing.Point(352, 376);
            this.import.Name = "import";
            this.import.Size = new System.Drawing.Size(68, 23);
            this.import.TabIndex = 4;
            this.import.Text = "<Import>";
            // 
            // disksize
            // 
            this.disksize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.disksize.AutoSize = true;
            this.disksize.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.disksize.Location = new System.Drawing.Point(0, 376);
            this.disksize.Name = "disksize";
            this.disksize.Size = new System.Drawing.Size(191, 15);
            this.disksize.TabIndex = 3;
            this.disksize.Text = "Total selected: 3 updates, 343.2 MB";
            // 
            // heading2
            // 
            this.heading2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.heading2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.heading2.Location = new System.Drawing.Point(-1, 72);
            this.heading2.Name = "heading2";
            this.heading2.Size = new System.Drawing.Size(495, 18);
            this.heading2.TabIndex = 0;
            this.heading2.Text = "Double click on an update to view additional details";
            // 
            // heading
            // 
            this.heading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.heading.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.heading.Location = new System.Drawing.Point(-2, 31);
            this.heading.Name = "heading";
            this.heading.Size = new System.Drawing.Size(495, 38);
            this.heading.TabIndex = 0;
            this.heading.Text = "Review the updates you selected.  Click Next when you are ready to begin.";
            // 
            // ImportReview
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.cb_selectAll);
            this.Controls.Add(this.subway);
            this.Controls.Add(this.reviewpanel);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.import);
            this.Controls.Add(this.disksize);
            this.Controls.Add(this.heading2);
            this.Controls.Add(this.heading);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.Name = "ImportReview";
            this.Size = new System.Drawing.Size(505, 404);
            this.reviewpanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.subway)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Checks or unchecks all items by clicking the "Select All" CheckBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_selectAll_Click(object sender, EventArgs e)
        {
            // At Click time the box already shows its new state, so Checked tells which way the
            // user toggled it.
            if (cb_selectAll.Checked)
            {
                foreach (ListViewItem lvitem in table.Items)
                {
                    if (!lvitem.Checked)
                    {
                        // Each change raises table_ItemCheck, which adds the update to
                        // updatesHashtable and refreshes the counter; rows already checked are
                        // skipped.
                        lvitem.Checked = true;
                    }

                }
            }
            else
            {
                foreach (ListViewItem lvitem in table.Items)
                {
                    if (lvitem.Checked)
                    {
                        // Each change raises table_ItemCheck, which removes the update from
                        // updatesHashtable and may disable the import button.
                        lvitem.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets called on check state change of an item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void table_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the row's state changes, so CheckedItems here still holds the
            // old state; both count tests below rely on that.
            if (e.NewValue == CheckState.Checked)
            {
                Update selectionUpdate = table.Items[e.Index].Tag as Update;
                // The key joins Name and Version with a dash, so name A and version 1.0 give
                // A-1.0; the ContainsKey test keeps a repeated check from throwing in
                // Hashtable.Add.
                if (selectionUpdate != null && !updatesHashtable.ContainsKey(selectionUpdate.Name + "-" + selectionUpdate.Version))
                {
                    updatesHashtable.Add(selectionUpdate.Name + "-" + selectionUpdate.Version, selectionUpdate);
                }

                import.Enabled = true;

                // Example: with 5 rows of which 4 are checked, checking the fifth gives 5 == 4 +
                // 1, so every row is now checked and the box follows without raising Click.
                if (table.Items.Count == table.CheckedItems.Count + 1)
                {
                    cb_selectAll.Checked = true;
                }
            }
            else
            {
                Update selectionUpdate = table.Items[e.Index].Tag as Update;
                if (selectionUpdate != null && updatesHashtable.ContainsKey(selectionUpdate.Name + "-" + selectionUpdate.Version))
                {
                    updatesHashtable.Remove(selectionUpdate.Name + "-" + selectionUpdate.Version);
                }

                // A count of 1 means the row being unchecked is the only checked one, so none
                // stays checked and import is disabled.
                if (table.CheckedItems.Count == 1)
                {
                    import.Enabled = false;
                }
                else
                {
                    import.Enabled = true;
                }

                // Assigning Checked raises no Click, so unticking the box here leaves the other
                // rows checked.
                cb_selectAll.Checked = false;
            }

            // Recomputes count and size from updatesHashtable, which already holds the new
            // selection.
            this.DiskCheck(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the Updates which should be downloaded.
        /// </summary>
        public Update[] UpdatesToDownload
        {
            get
            {
                // Only checked updates are in updatesHashtable, so this is the current selection;
                // its order follows Hashtable enumeration, not the row order in the list.
                Update[] updates = new Update[updatesHashtable.Count];
                updatesHashtable.Values.CopyTo(updates, 0);

                return updates;
            }
        }

        #region IScreen member implementation
        /// <summary>
        /// Identifier of the Screen
        /// </summary>
        public GuiScreen Screen
        {
            // Fixed identifier of this screen within GuiScreen.
            get { return GuiScreen.ImportReview; }
        }

        /// <summary>
        /// Returns the UserControl subject to a Screen.
        /// </summary>
        public UserControl Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the screen description, which can be used for example in the VersionDialog
        /// to describe what a user is allowed to see on a certain screen.
        /// </summary>
        public string Description
        {
            // Read from resources on each access rather than stored.
            get { return ResourcesManager.GetString("IMPORT_PACKAGES_TEXT"); }
        }
        #endregion
		
        /// <summary>
        /// Performs a serie of specific adjustments to the component.
        /// </summary>
        private void AdjustComponent()
		{
			logger.Information("Adjusting ImportReview screen...");

            subway.Image = ResourcesManager.Step2Of2;

            // Runs before the buttons are sized below, so the translated captions are already set
            // when Tools.GetLineSize is given the buttons.
            SetNLSTexts();

			import.Click += new EventHandler(this.ImportPackages);
			cancel.Click += new EventHandler(this.CancelImport);
			// From here on each resize reruns the button placement through AdjustSize.
			this.SizeChanged +=new EventHandler(this.AdjustSize);
         
			int yPos = subway.Height + 10;
			yPos += Tools.ArrangeItem(heading, yPos, 0);

            // The offset uses the designer sizes of the buttons, not the language sizes set below:
            // with the control at 505 by 404, xPos is 505 - 70 - 68 - 10 = 357 and yPos is 404 -
            // 23 = 381.
            int xPos = this.Width - cancel.Width - import.Width - 10;
            yPos = this.Height - cancel.Height;

            // buttons could be longer than width in Italian or French languages
            if (Velnelix.Nls.NlsResources.Instance.ActiveLanguage == "EN" || Velnelix.Nls.NlsResources.Instance.ActiveLanguage == "CHS")
            {
                import.Size = new Size(71, 28);
                cancel.Size = new Size(71, 28);
            }
            else if (Velnelix.Nls.NlsResources.Instance.ActiveLanguage == "JP")
            {
                import.Size = new Size(80, 28);
                cancel.Size = new Size(80, 28);
            }
            else if (Velnelix.Nls.NlsResources.Instance.ActiveLanguage == "DE")
            {
                import.Size = new Size(85, 28);
                cancel.Size = new Size(80, 28);
            }
            else if (Velnelix.Nls.NlsResources.Instance.ActiveLanguage == "FR")
            {
                import.Size = new Size(75, 28);
                cancel.Size = new Size(75, 28);
            }
            else
            {
                import.Size = Tools.GetLineSize(import);
                // Languages without a fixed size get the size Tools.GetLineSize returns for each
                // button.
                cancel.Size = Tools.GetLineSize(cancel);
            }

            import.Location = new Point(xPos, yPos);
            // Cancel sits 10 pixels right of import, using import's new width.
            cancel.Location = new Point(xPos + import.Width + 10, yPos);
		}

        /// <summary>
        /// Set NLS Texts
        /// </summary>
        private void SetNLSTexts()
        {
            heading.Text = ResourcesManager.GetString("IMPORT_REVIEW_HEADING_TEXT");
            import.Text = ResourcesManager.GetString("IMPORT_REVIEW_IMPORT_TEXT");
            cancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
            // Starts at zero updates and zero bytes; DiskCheck later writes the real values with a
            // different resource key, EV_COUNTER_PL_TEXT.
            disksize.Text = ResourcesManager.GetString("SELECTED_UPDATES_TEXT", "0", Tools.GetBytesSize(0L));
            heading2.Text = ResourcesManager.GetString("IMPORT_REVIEW_HEADING2_TEXT");

            cb_selectAll.Text = ResourcesManager.GetString("SNP_SELECTALL");
        }

        /// <summary>
        /// Called when the Control gets resized.
        /// </summary>
        private void AdjustSize(object sender, EventArgs args)
        {
            // ArrangeItems places only the heading and the buttons; the panel, list and other
            // labels follow the control through their anchors.
            reviewpanel.SuspendLayout();
            this.ArrangeItems();
            reviewpanel.ResumeLayout();
        }
		
        /// <summary>
        /// Called when the Control gets resized. Arranges all controls.
        /// </summary>
		private void ArrangeItems()
		{
			int yPos = subway.Height + 10;
			yPos += Tools.ArrangeItem(heading, yPos, 0);

			int xPos = this.Width - cancel.Width - import.Width - 10;
			yPos = this.Height - cancel.Height;

			import.Location = new Point(xPos, yPos);
			// Cancel's right edge lands on the control's right edge, since its X works out to
			// Width - cancel.Width. Example: Width 505 with both buttons 71 wide gives xPos 353
			// and cancel at 434, ending at 505.
			cancel.Location = new Point(xPos + import.Width + 10, yPos);
		}

        /// <summary>
        /// Called when Updates get checked/unchecked. Shows the count and total size of the selection.
        /// </summary>
        private void DiskCheck(object sender, EventArgs args)
        {
            int size = 0;
            long diskSize = 0;

            // Counts only checked updates, since unchecked ones are removed from updatesHashtable.
            size = updatesHashtable.Count;

            foreach (Velnelix.Beans.Update update in updatesHashtable.Values)
            {
                // Example: checked updates of 1000 and 500 bytes give a total of 1500, which
                // Tools.GetBytesSize formats for the label.
                diskSize += update.Size;
            }

            disksize.Text = ResourcesManager.GetString("EV_COUNTER_PL_TEXT", size.ToString(), Tools.GetBytesSize(diskSize));

            // Only disables; enabling is left to table_ItemCheck, so a non-zero count leaves the
            // button as it is.
            if (size == 0)
            {
                import.Enabled = false;
            }
        }
		
        /// <summary>
        /// To start the downloading and import of the selected updates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		private void ImportPackages(object sender, EventArgs args)
		{
            // Passes a new array built from the checked updates by UpdatesToDownload.
            GuiController.Instance.DownloadRepositoryPackages(this.UpdatesToDownload);
        }

        /// <summary>
        /// To cancel the selection of updates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		private void CancelImport(object sender, EventArgs args)
		{
            // Nothing on this screen is reset here; the selection is left as it is.
            GuiController.Instance.CancelImportPackages();
		}

        /// <summary>
        /// Called when the Screen should be updated.
        /// It extracts the native Updates into the ListView.
        /// </summary>
        private void SetUpdates(Update[] all)
        {
            ListViewItem item;
            string key;

            // adding all updates to the table
            foreach (Update update in all)
            {
                item = new ListViewItem();
                item.Tag = update;
                item.Text = update.Description;
                item.Font = ResourcesManager.PlainFont;
                item.ForeColor = System.Drawing.SystemColors.ActiveCaption;
                // Lets sub-items keep their own styles instead of taking the row's font and color.
                item.UseItemStyleForSubItems = false;
                // Every row starts checked, matching the entry added to updatesHashtable below.
                item.Checked = true;
                // Sub-items follow the column order set in initializePicklists: Id goes under the
                // name column, then severity, version and size.
                item.SubItems.Add(update.Id);
                // Any severity other than the three known types is logged and shown with the
                // undefined text.
                switch (update.Package.Severity.Type)
                {
                    case SeverityType.Critical:
                        item.SubItems.Add(this.transTexts["TABLE_CRITICAL_TEXT"]);
                        break;
                    case SeverityType.Recommended:
                        item.SubItems.Add(this.transTexts["TABLE_RECOMMENDED_TEXT"]);
                        break;
                    case SeverityType.Optional:
                        item.SubItems.Add(this.transTexts["TABLE_OPTIONAL_TEXT"]);
                        break;
                    default:
                        this.logger.Warning("Severity type not expected");
                        item.SubItems.Add(this.transTexts["TABLE_UNDEFINED_TEXT"]);
                        break;
                }
                item.SubItems.Add(update.Version);
                item.SubItems.Add(Tools.GetBytesSize(update.Size));
                this.table.Items.Add(item);

                key = update.Name + "-" + update.Version;
                // Hashtable.Add throws on a key already present, so two updates with the same name
                // and version make the constructor fail.
                this.updatesHashtable.Add(key, update);
            }

            // Sets the counter and import button for the full initial selection.
            this.DiskCheck(this, EventArgs.Empty);
        }

        /// <summary>
        /// To initialize the table listview columns
        /// </summary>
        private void initializePicklists()
        {
            // Widths are in pixels and add up to 810, more than the 498-pixel list.
            this.table.Columns.Add(transTexts["TABLE_TITLE_TEXT"], 350, HorizontalAlignment.Center);
            this.table.Columns.Add(transTexts["TABLE_NAME_TEXT"], 120, HorizontalAlignment.Center);
            this.table.Columns.Add(transTexts["TABLE_SEVERITY_TEXT"], 120, HorizontalAlignment.Center);
            this.table.Columns.Add(transTexts["TABLE_VERSION_TEXT"], 120, HorizontalAlignment.Center);
            this.table.Columns.Add(transTexts["PKL_SIZE_TEXT"], 100, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Gets called, double clicking on one item in the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void table_DoubleClick(object sender, EventArgs e)
        {
            if (this.table.SelectedItems.Count > 0)
            {
                Update selectedUpdate = new Update();
                foreach (ListViewItem item in this.table.SelectedItems)
                {
                    // With several rows selected, the loop keeps the Update of the last one for
                    // the dialog.
                    selectedUpdate = item.Tag as Update;
                }
                
                // avoid double clicking when importing updates:
                // user wants to see updates details first and do not want to import it immediately
                if (this.table.SelectedItems.Count > 0)
                {
                    // Flipping the state goes through table_ItemCheck, so updatesHashtable and the
                    // counter follow.
                    this.table.SelectedItems[0].Checked = !(this.table.SelectedItems[0].Checked);
                }
                
                // show information dialog
                Velnelix.Gui.Dialog.Information dialog = new Velnelix.Gui.Dialog.Information(selectedUpdate, UpdateOriginType.Local);
                // Modal, so this handler returns only after the dialog is closed.
                dialog.ShowDialog();
            }
        }
	}
}
