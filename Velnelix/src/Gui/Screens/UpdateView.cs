/*
 * Shows a list of updates in a checkable, sortable table, with four combo boxes that filter it by
 * operating system, machine type, severity and status, and a select-all box. The constructor or
 * SetUpdates stores the full array, snapshots each update's triplet list, fills the boxes (machine
 * types come from the updates' own triplets), and UseUpdates rebuilds the rows from the filtered
 * array. Changing a box runs FilterUpdates, which narrows the displayed array and rebuilds the
 * rows again. Ticks are kept in htSelectedUpdates under "Id-Version" keys, so they survive each
 * rebuild, and every tick change raises boxselectevent. The populatingboxes flag stops the filter
 * handler from reacting while the boxes are refilled or set in code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

using Telrevex.XmlPackageProcessor;
using Telrevex.Log;

using Velnelix.Beans;
using Velnelix.SettingsManager;
using Velnelix.Util;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Velnelix.Mivoza.Gui;
using System.Text;

namespace Velnelix.Gui.Screens
{
    public class UpdateView : System.Windows.Forms.UserControl,IUpdateView
    {
        #region Declaration Section
        /// <summary>
        /// Shared logger, used for the layout trace, unexpected severities and rows skipped while
        /// building the table.
        /// </summary>
        private ILogger logger = LogManager.Logger;
        /// <summary>
        /// Localized text added as the last item of the OS and machine-type boxes, and shown in the
        /// MT cell of updates without triplets; the matching code tests for it by index
        /// (Items.Count - 1), not by this text.
        /// </summary>
        private string unassigned = ResourcesManager.GetString("UNASSIGNED_TEXT");
        /// <summary>
        /// The array given here becomes both the full and the displayed set. The handler is stored
        /// as boxselectevent and raised after each tick change.
        /// </summary>
        public UpdateView(UpdateDetails[] ud,EventHandler eh)
        {
            updatedetails = ud;
            displayedupdates = ud;
            // Must follow the assignment of updatedetails, because BackUpTriplets walks that
            // array.
            this.BackUpTriplets();
            boxselectevent = eh;
            InitializeComponent();
            // Index 0 in every box is the "all" entry, so UseUpdates below shows every update that
            // has an Id, Name and Version.
            LoadBoxes(0, 0, 0, 0);
            UseUpdates();
            // The filter handlers are wired only here, after the boxes have been filled, so the
            // first LoadBoxes cannot trigger FilterChanged.
            AdjustComponent();
		}

        /// <summary>
        /// Builds only the controls. updatedetails stays null until a SetUpdates overload supplies
        /// data, and the methods that loop over it need that data first.
        /// </summary>
        public UpdateView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Ticked updates, keyed "Id-Version" and holding the Update object. Rebuilding the rows
        /// does not reset it; SetUpdates and DeleteSelectedUpdates prune it.
        /// </summary>
        System.Collections.Hashtable htSelectedUpdates = new System.Collections.Hashtable();
        /// <summary>
        /// Gate read by cbSelectAll_Click. lvTable_ItemCheck sets it and always leaves it true when
        /// it returns.
        /// </summary>
        bool listchecked = true;
        #endregion
        #region Method Section
        #region Constructor
        #region InitializeComponent
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the tooltip and context menu created
            // elsewhere are not part of it.
            if (disposing && (components != null))
            {

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.osbox = new VelnelixComboBox();
            this.oslabel = new VelnelixLabel();
            this.filter = new System.Windows.Forms.GroupBox();
            this.mtmbox = new VelnelixComboBox();
            this.mtmlabel = new VelnelixLabel();
            this.statuslabel = new VelnelixLabel();
            this.sevlabel = new VelnelixLabel();
            this.sevbox = new VelnelixComboBox();
            this.statusbox = new VelnelixComboBox();
            this.lvTable = new VelnelixListViewEx();
            this.ilIcon = new System.Windows.Forms.ImageList(this.components);
            this.tablepanel = new System.Windows.Forms.Panel();
            this.cbSelectAll = new VelnelixCheckBox();
            this.pbToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ttView = new System.Windows.Forms.ToolTip(this.components);
            this.filter.SuspendLayout();
            this.tablepanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // osbox
            // 
            this.osbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.osbox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.osbox.Items.AddRange(new object[] {
            "Windows 2000 Professional",
            "Windows 2000 Server",
            "Windows XP Home",
            "Windows XP Professional",
            "Windows 2003 Server"});
            this.osbox.Location = new System.Drawing.Point(144, 40);
            this.osbox.Name = "osbox";
            this.osbox.Size = new System.Drawing.Size(121, 25);
            this.osbox.TabIndex = 3;
            // 
            // oslabel
            // 
            this.oslabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.oslabel.Location = new System.Drawing.Point(152, 16);
            this.oslabel.Name = "oslabel";
            this.oslabel.Size = new System.Drawing.Size(120, 23);
            this.oslabel.TabIndex = 0;
            this.oslabel.Text = "Operating System:";
            // 
            // filter
            // 
            this.filter.Controls.Add(this.mtmbox);
            this.filter.Controls.Add(this.mtmlabel);
            this.filter.Controls.Add(this.statuslabel);
            this.filter.Controls.Add(this.sevlabel);
            this.filter.Controls.Add(this.sevbox);
            this.filter.Controls.Add(this.statusbox);
            this.filter.Controls.Add(this.osbox);
            this.filter.Controls.Add(this.oslabel);
            this.filter.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.filter.Location = new System.Drawing.Point(0, 0);
            this.filter.Name = "filter";
            this.filter.Size = new System.Drawing.Size(64, 23);
            this.filter.TabIndex = 7;
            this.filter.TabStop = false;
            this.filter.Text = "Filter on:";
            // 
            // mtmbox
            // 
            this.mtmbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mtmbox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.mtmbox.Items.AddRange(new object[] {
            "All Machine types",
            "2668",
            "8895",
            "2007"});
            this.mtmbox.Location = new System.Drawing.Point(408, 40);
            this.mtmbox.Name = "mtmbox";
            this.mtmbox.Size = new System.Drawing.Size(121, 25);
            this.mtmbox.TabIndex = 7;
            // 
            // mtmlabel
            // 
            this.mtmlabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.mtmlabel.Location = new System.Drawing.Point(408, 16);
            this.mtmlabel.Name = "mtmlabel";
            this.mtmlabel.Size = new System.Drawing.Size(100, 23);
            this.mtmlabel.TabIndex = 6;
            this.mtmlabel.Text = "Machine type";
            // 
            // statuslabel
            // 
            this.statuslabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.statuslabel.Location = new System.Drawing.Point(688, 16);
            this.statuslabel.Name = "statuslabel";
            this.statuslabel.Size = new System.Drawing.Size(100, 23);
            this.statuslabel.TabIndex = 11;
            this.statuslabel.Text = "Status";
            // 
            // sevlabel
            // 
            this.sevlabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.sevlabel.Location = new System.Drawing.Point(544, 16);
            this.sevlabel.Name = "sevlabel";
            this.sevlabel.Size = new System.Drawing.Size(100, 23);
            this.sevlabel.TabIndex = 10;
            this.sevlabel.Text = "Severity";
            // 
            // sevbox
            // 
            this.sevbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sevbox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.sevbox.Items.AddRange(new object[] {
            "All Severity types",
            "Critical",
            "Recommended",
            "Optional"});
            this.sevbox.Location = new System.Drawing.Point(544, 40);
            this.sevbox.Name = "sevbox";
            this.sevbox.Size = new System.Drawing.Size(121, 25);
            this.sevbox.TabIndex = 8;
            // 
            // statusbox
            // 
            this.statusbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.statusbox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.statusbox.Items.AddRange(new object[] {
            "All Status",
            "Active",
            "Archive",
            "Test"});
            this.statusbox.Location = new System.Drawing.Point(688, 40);
            this.statusbox.Name = "statusbox";
            this.statusbox.Size = new System.Drawing.Size(121, 25);
            this.statusbox.TabIndex = 9;
            // 
            // lvTable
            // 
            this.lvTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.lvTable.CheckBoxes = true;
            this.lvTable.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lvTable.FullRowSelect = true;
            this.lvTable.MultiSelect=false;
            this.lvTable.GridLines = true;
            this.lvTable.HideSelection = false;
            this.lvTable.ImageSize = new System.Drawing.Size(1, 16);
            this.lvTable.Location = new System.Drawing.Point(0, 5);
            this.lvTable.Name = "lvTable";
            this.lvTable.Size = new System.Drawing.Size(465, 282);
            this.lvTable.SmallImageList = this.ilIcon;
            this.lvTable.SorterEnable = true;
            this.lvTable.TabIndex = 5;
            this.lvTable.UseCompatibleStateImageBehavior = false;
            this.lvTable.View = System.Windows.Forms.View.Details;
            this.lvTable.Click += new System.EventHandler(this.lvTable_Click);
            this.lvTable.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvTable_ItemCheck);
            this.lvTable.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvTable_MouseMove);
            this.lvTable.MouseDoubleClick += new MouseEventHandler(this.lvTable_DoubleClick);
            this.lvTable.ColumnClick += new ColumnClickEventHandler(this.lvTable_SetItemBackgroundColor);
            this.lvTable.MouseClick += new MouseEventHandler(this.lvTable_MouseClick);
            // 
            // ilIcon
            // 
            this.ilIcon.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ilIcon.ImageSize = new System.Drawing.Size(24, 24);
            this.ilIcon.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tablepanel
            // 
            this.tablepanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablepanel.Controls.Add(this.lvTable);
            this.tablepanel.Location = new System.Drawing.Point(0, 0);
            this.tablepanel.Name = "tablepanel";
            this.tablepanel.Size = new System.Drawing.Size(465, 312);
            this.tablepanel.TabIndex = 6;
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbSelectAll.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.cbSelectAll.Location = new System.Drawing.Point(0, 55);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(200, 20);
            this.cbSelectAll.TabIndex = 0;
            this.cbSelectAll.Text = "Select all";
            this.cbSelectAll.Click += new System.EventHandler(this.cbSelectAll_Click);
            // 
            // pbToolTip
            // 
            this.pbToolTip.AutoPopDelay = 5000;
            this.pbToolTip.InitialDelay = 2000;
            this.pbToolTip.ReshowDelay = 100;
            // 
            // UpdateView
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.tablepanel);
            this.Controls.Add(this.filter);
            this.Name = "UpdateView";
            this.Load += new System.EventHandler(this.UpdateView_Load);
            this.Size = new System.Drawing.Size(505, 404);
            this.filter.ResumeLayout(false);
            this.tablepanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Opens the context menu only for a right click that lands on the description cell of a
        /// row.
        /// </summary>
        private void lvTable_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem item = lvTable.GetItemAt(e.X,e.Y);
                
                if (item != null)
                {
                    ListViewItem.ListViewSubItem subItem = item.GetSubItemAt(e.X, e.Y);
                    // "Title" is the name UseUpdates gives the description cell, whether it shows
                    // the description or the undefined text.
                    if (subItem != null && subItem.Name != null && subItem.Name == "Title")
                        menu.Show(lvTable, e.Location);
                }
            }
        }

        /// <summary>
        /// Replaces the menu created by the field initializer with a one-entry menu. The strip's
        /// own MouseClick runs menu_MouseClick, so a click anywhere on the menu opens the details.
        /// </summary>
        private void UpdateView_Load(object sender, EventArgs e)
        {
            menu = new ContextMenuStrip();
            menu.Items.Add(ResourcesManager.TranslatedStrings.GetString("SNP_VIEWDETAIL"));
            menu.MouseClick += new MouseEventHandler(menu_MouseClick);
        }

        /// <summary>
        /// Acts on the selected row, not the row under the mouse. MultiSelect is off, so the loop
        /// finds at most one UpdateDetails.
        /// </summary>
        private void menu_MouseClick(object sender, MouseEventArgs e)
        {
            if (lvTable.SelectedItems.Count > 0)
            {
                UpdateDetails ud = null;
                foreach (ListViewItem item in lvTable.SelectedItems)
                {
                    if (item.Tag is UpdateDetails)
                    {
                        ud = item.Tag as UpdateDetails;
                        break;
                    }
                }
                if (ud != null)
                {
                    // Opens the details dialog modally, always with the Quest origin type.
                    Information information =
                        new Information(ud.Update, UpdateOriginType.Quest);
                    information.ShowDialog();
                }
            }
        }

        #endregion                
        #region Update item background color
        /// <summary>
        /// Stripes rows by their current position: even indexes get a light gray (247, 247, 247)
        /// and odd ones white. It runs on each column click and at the end of UseUpdates, which
        /// passes nulls because the arguments are not read.
        /// </summary>
        private void lvTable_SetItemBackgroundColor(object sender, ColumnClickEventArgs e)
        {
            for (int i = 0; i < this.lvTable.Items.Count; i++)
            {
                if (i % 2 == 0)
                    this.lvTable.Items[i].BackColor = Color.FromArgb((247), (247), (247));
                else
                    this.lvTable.Items[i].BackColor = Color.White;
            }
        }
        #endregion

        #endregion
        #region Property Section
        /// <summary>
        /// Returns the full array last supplied, not the filtered one.
        /// </summary>
        public UpdateDetails[] AllUpdates
        {
            get
            {
                return updatedetails;
            }
        }
        /// <summary>
        /// Order is OS, machine type, severity, status. The setter needs at least four values. Each
        /// assignment raises SelectedIndexChanged, so callers set populatingboxes first, as
        /// SetUpdates does, to avoid refiltering four times.
        /// </summary>
        public int[] CurrentFilterIndecies
        {
            get
            {
                return new int[] { osbox.SelectedIndex, mtmbox.SelectedIndex, sevbox.SelectedIndex, statusbox.SelectedIndex };
            }
            set
            {
                osbox.SelectedIndex = value[ 0];mtmbox.SelectedIndex = value[ 1];
                sevbox.SelectedIndex = value[ 2];statusbox.SelectedIndex = value[ 3];
            }
        }
        /// <summary>
        /// The setter ticks every row now in the table whose Id matches an entry, ignoring case and
        /// Version. Each tick raises ItemCheck, which adds the row to htSelectedUpdates. Rows
        /// hidden by the filter are not ticked, and the value must not be null.
        /// </summary>
        public Update[] CheckedUpdates
        {
            get { return checkedUpdates; }
            set 
            {
                checkedUpdates = value;
                // if there are any checkedUpdates, we should check these updates.
                Update tempup;
                foreach( Update up in checkedUpdates)
                {
                    foreach( ListViewItem item in this.lvTable.Items)
                    {
                        tempup = ((UpdateDetails)item.Tag).Update;
                        if( tempup.Id.ToLower() == up.Id.ToLower())
                            item.Checked = true; 
                    }
                }
            }
        }

        /// <summary>
        /// Copies the ticked updates into an array in Hashtable enumeration order, which is not the
        /// table order. It can hold updates that the current filter hides, since filtering alone
        /// does not prune the hashtable.
        /// </summary>
        public Update[] SelectedUpdates
        {
            get
            {
                int i = 0;
                Update[] sups = new Update[htSelectedUpdates.Count];
                foreach (DictionaryEntry de in htSelectedUpdates)
                {
                    sups[i] = (Update)de.Value;
                    i++;
                }
                return sups;
            }
        }
        #endregion
        #region External Method
        /// <summary>
        /// Shows the updates again after a change, keeping the filters where the boxes still have
        /// them and the ticks of the updates still shown.
        /// </summary>
        public void SetUpdates(UpdateDetails[] upd, EventHandler eh)
        {
            // Read before LoadBoxes, which resets every box to index 0.
            int[] filter = CurrentFilterIndecies;
            updatedetails = upd;
            displayedupdates = upd;
            this.BackUpTriplets();
            boxselectevent = eh;
            // Rebuilds all four boxes from the new data with populatingboxes set.
            LoadBoxes(0, 0, 0, 0);
            // The machine types come from the updates, so the box may have fewer now.
            if (filter[1] >= mtmbox.Items.Count)
            {
                // Example: the machine box had index 5 selected, and the new data yields "all"
                // plus two machine types plus the unassigned entry, four items in all; 5 >= 4, so
                // the filter falls back to "all machine types". A smaller index is kept even if it
                // now names a different entry.
                filter[1] = 0;
            }
            // Suppresses FilterChanged while the four indexes are restored, so filtering runs
            // once, just below.
            populatingboxes = true;
            CurrentFilterIndecies = filter;
            populatingboxes = false;
            // This rebuilds the updates hashtable from the filtered rows, and the loop below
            // checks keys against it.
            FilterUpdates(filter[0], filter[1], filter[2], filter[3]);
            // The ticks stay with the updates that are still here, as their new objects.
            foreach (string key in new ArrayList(htSelectedUpdates.Keys))
            {
                // The keys are copied into an ArrayList first because changing a Hashtable while
                // enumerating its Keys throws. A tick whose key is no longer among the processed
                // rows, because it was removed or filtered out, is dropped; the others are pointed
                // at the new Update object.
                if (updates.ContainsKey(key))
                    htSelectedUpdates[key] = updates[key];
                else
                    htSelectedUpdates.Remove(key);
            }
            // Lets the listener see the pruned selection.
            if (boxselectevent != null)
                boxselectevent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the other overload, this one resets every filter to "all" and leaves
        /// boxselectevent unchanged. Each call adds eh to ItemCheck again, and AdjustComponent adds
        /// its images, columns and handlers again.
        /// </summary>
        public void SetUpdates(UpdateDetails[] upd, ItemCheckEventHandler eh)
        {
            updatedetails = upd;
            displayedupdates = upd;
            this.BackUpTriplets();
            this.lvTable.ItemCheck += eh;
            AdjustComponent();
            LoadBoxes(0, 0, 0, 0);
            UseUpdates();
        }

        /// <summary>
        /// Keeps every update whose "Id-Version" key is not ticked. Example: updates A-1, B-2 and
        /// C-1 with B-2 ticked leave A-1 and C-1. The selection is cleared first so SetUpdates has
        /// nothing to carry over; it then keeps the filters and raises the change event.
        /// </summary>
        public void DeleteSelectedUpdates()
        {
            List<UpdateDetails> kept = new List<UpdateDetails>();
            foreach (UpdateDetails ud in updatedetails)
            {
                if (!htSelectedUpdates.ContainsKey(ud.Update.Id + "-" + ud.Update.Version))
                    kept.Add(ud);
            }
            htSelectedUpdates.Clear();
            SetUpdates(kept.ToArray(), boxselectevent);
        }

        /// <summary>
        /// Puts back each update's Triplets from the snapshot by position. It relies on
        /// updatedetails having the same length and order as when BackUpTriplets last ran.
        /// </summary>
        public void UseBackUp()
        {
            int i = 0;
            foreach (UpdateDetails ud in updatedetails)
            {
                ud.Update.Triplets = this.tripletsbackup[i++];
            }
        }

        /// <summary>
        /// Takes a new snapshot of the triplet lists of the current updates.
        /// </summary>
        public void BackUp()
        {
            BackUpTriplets();
        }
        #endregion
        #region Internal Method
        #region Form control method
        /// <summary>
        /// One-time setup after the boxes are filled: localized texts, row icons, columns, label
        /// sizes, layout and event wiring.
        /// </summary>
        private void AdjustComponent()
        {
            logger.Information("Adjusting PackageView screen...");
            SetNLSTexts();
            // Image index 0 is the icon UseUpdates sets on rows of Quest updates. The path is
            // built from the install directory.
            ilIcon.Images.Add(Image.FromStream(System.IO.File.OpenRead(SettingsManager.SettingsManager.InstallDirectory + "resources\\NoTranslated\\media\\quest.gif")));
            ilIcon.Images.Add(Image.FromStream(System.IO.File.OpenRead(SettingsManager.SettingsManager.InstallDirectory + "resources\\NoTranslated\\media\\Plus.gif")));
            // Columns follow the cell order UseUpdates builds: Id, title, version, reboot,
            // severity, license, status, machine types. Version is column 2, which
            // lvTable_ItemCheck reads to rebuild the key.
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_NAME_TEXT"), 120, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_TITLE_TEXT"), 350, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_VERSION_TEXT"),
                Tools.GetLineSize(ResourcesManager.GetString("TABLE_VERSION_TEXT"), lvTable.Font).Width, HorizontalAlignment.Left);
            // The narrow columns take their header text's width; the reboot column gets 30 extra
            // pixels.
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_REBOOT_TYPE_TEXT"),
                Tools.GetLineSize(ResourcesManager.GetString("TABLE_REBOOT_TYPE_TEXT"), lvTable.Font).Width + 30, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_SEVERITY_TEXT"),
                Tools.GetLineSize(ResourcesManager.GetString("TABLE_SEVERITY_TEXT"), lvTable.Font).Width, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_LICENSE_TEXT"),
                Tools.GetLineSize(ResourcesManager.GetString("TABLE_LICENSE_TEXT"), lvTable.Font).Width, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_STATUS_TEXT"),
                Tools.GetLineSize(ResourcesManager.GetString("TABLE_STATUS_TEXT"), lvTable.Font).Width, HorizontalAlignment.Left);
            lvTable.Columns.Add(ResourcesManager.GetString("TABLE_MT_TEXT"), 320, HorizontalAlignment.Left);
            // Labels are sized to their localized text before ArrangeItems uses oslabel.Height for
            // its vertical layout.
            oslabel.Size = Tools.GetLineSize(oslabel);
            mtmlabel.Size = Tools.GetLineSize(mtmlabel);
            sevlabel.Size = Tools.GetLineSize(sevlabel);
            statuslabel.Size = Tools.GetLineSize(statuslabel);

            ArrangeItems();

            // Wired after the first LoadBoxes, so that call does not refilter; later box refills
            // are guarded by populatingboxes.
            osbox.SelectedIndexChanged += new EventHandler(this.FilterChanged);
            mtmbox.SelectedIndexChanged += new EventHandler(this.FilterChanged);
            sevbox.SelectedIndexChanged += new EventHandler(this.FilterChanged);
            statusbox.SelectedIndexChanged += new EventHandler(this.FilterChanged);
            this.SizeChanged += new EventHandler(this.AdjustSize);

            this.lvTable.NonSortableItems = new int[] { 8 };
        }

        /// <summary>
        /// Refilters from the current box indexes, then sets the select-all box: it is checked only
        /// when the checked row count equals the number of updates processed by the rebuild and is
        /// not zero, so an empty table leaves it unchecked.
        /// </summary>
        private void FilterChanged(object sender, EventArgs e)
        {
            if (!populatingboxes)
            {
                FilterUpdates(osbox.SelectedIndex, mtmbox.SelectedIndex, sevbox.SelectedIndex, statusbox.SelectedIndex);
                if (this.lvTable.CheckedItems.Count == updates.Count && this.lvTable.CheckedItems.Count != 0)
                {
                    cbSelectAll.CheckState = CheckState.Checked;
                }
                else
                {
                    cbSelectAll.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Parameters come in the order update, machine type, OS, unlike FilterUpdates. With both
        /// boxes at "all", every update passes. An update without triplets passes only when either
        /// box is on its last item, the unassigned entry. Otherwise a single triplet must match
        /// both boxes, and a box at index 0 matches anything. Example: machine at "all" and OS at
        /// unassigned lets an update without triplets through; a specific machine with OS "all"
        /// does not.
        /// </summary>
        private bool IsUpdateMatchedByTriplet(UpdateDetails ud, int mtmSelectedIndex, int osSelectedIndex)
        {
            if (mtmSelectedIndex == 0 && osSelectedIndex == 0)
            {
                return true;
            }
            if (!ud.HasTriplets)
                return mtmSelectedIndex == (this.mtmbox.Items.Count-1) || osSelectedIndex == (this.osbox.Items.Count-1);
            if (ud.HasTriplets)
            {
                // A triplet is compared by its ToSystem() text, the same text LoadBoxes put in the
                // machine box.
                string mtm = mtmbox.SelectedItem as string;
                string os = osbox.SelectedItem as string;
                foreach (Triplet tri in ud.Update.Triplets)
                {
                    if (tri.ToSystem().Equals(mtm) || mtmSelectedIndex == 0)
                    {
                        if (tri.OS.Equals(os) || osSelectedIndex == 0 )
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by localized text: GetSeverityString and LoadBoxes use the same resource keys,
        /// so the text equals a box item. An unexpected severity yields "Unknown", which matches no
        /// specific entry.
        /// </summary>
        private bool IsUpdateMatchedBySeverity(UpdateDetails ud, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                // always return true if this filter box has been set to ALL
                return true;
            }

            string sev = sevbox.SelectedItem as string;
            if (GetSeverityString((int)ud.Update.Package.Severity.Type).Equals(sev))
                return true;
            return false;
        }

        /// <summary>
        /// Same text-based matching as severity, via GetStatusString, which uses the same resource
        /// keys as the status box, Draft included.
        /// </summary>
        private bool IsUpdateMatchedByStatus(UpdateDetails ud, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                // always return true if this filter box has been set to ALL
                return true;
            }

            string sta = statusbox.SelectedItem as string;
            if (GetStatusString(ud.Update.Status).Equals(sta))
                return true;
            return false;
        }
        /// <summary>
        /// An update is kept only if it passes the triplet, severity and status tests. The result
        /// replaces displayedupdates, and the table is rebuilt from it.
        /// </summary>
        private void FilterUpdates(int os, int mtm, int sev, int status)
        {
            ArrayList list = new ArrayList();
            foreach (UpdateDetails ud in updatedetails)
            {
                if (IsUpdateMatchedByTriplet(ud, mtm, os) && IsUpdateMatchedBySeverity(ud, sev) &&
                    IsUpdateMatchedByStatus(ud, status))
                {
                    list.Add(ud);
                }
            }
            displayedupdates = list.ToArray(typeof(UpdateDetails)) as UpdateDetails[];
            UseUpdates();
        }
        /// <summary>
        /// Runs on every resize so the table panel follows the control's size.
        /// </summary>
        private void AdjustSize(object sender, System.EventArgs args)
        {
            ArrangeItems();
        }

        /// <summary>
        /// Lays the four label and box pairs out left to right, each 5 pixels after the previous
        /// box, with boxes sized to their content. Example: a label height of 17 puts the boxes at
        /// y = 32; with 25-pixel boxes, height becomes 32 + 25 + 20 = 77, so select-all sits at y =
        /// 77, the table panel at y = 97, and the panel's height is this.Height - 77.
        /// </summary>
        private void ArrangeItems()
        {
            int height = oslabel.Height + 15;

            oslabel.Location = new Point(10, 15);
            osbox.Size = Tools.GetLineSize(osbox);
            osbox.Location = new Point(10, height);

            mtmlabel.Location = new Point(osbox.Location.X + osbox.Width + 5, 15);
            mtmbox.Size = Tools.GetLineSize(mtmbox);
            mtmbox.Location = new Point(osbox.Location.X + osbox.Width + 5, height);

            sevlabel.Location = new Point(mtmbox.Location.X + mtmbox.Width + 5, 15);
            sevbox.Size = Tools.GetLineSize(sevbox);
            sevbox.Location = new Point(mtmbox.Location.X + mtmbox.Width + 5, height);

            statuslabel.Location = new Point(sevbox.Location.X + sevbox.Width + 5, 15);
            statusbox.Size = Tools.GetLineSize(statusbox);
            statusbox.Location = new Point(sevbox.Location.X + sevbox.Width + 5, height);

            filter.Location = new Point(5, 0);
            // The group box wraps the last box plus a 20-pixel margin, and its height covers the
            // labels, the boxes and 15 pixels.
            filter.Size = new Size(statusbox.Location.X + statusbox.Width + 20, height + statusbox.Height + 15);

            height += osbox.Height + 20;

            tablepanel.Location = new Point(5, height + 20);
            cbSelectAll.Location = new Point(5, height);

            
            tablepanel.Size = new Size(this.Width - 10, this.Height - height);
        }

        /// <summary>
        /// Replaces the designer's literal texts with localized resources. It runs before the label
        /// sizes are measured.
        /// </summary>
        private void SetNLSTexts()
        {
            filter.Text = ResourcesManager.GetString("SHOW_PACKAGES_FILTER_TEXT");
            oslabel.Text = ResourcesManager.GetString("SHOW_PACKAGES_OS_TEXT");
            mtmlabel.Text = ResourcesManager.GetString("ASTS_SYSTEM") + ":"; ;
            sevlabel.Text = ResourcesManager.GetString("SHOW_PACKAGES_SEVERITY_TEXT");
            statuslabel.Text = ResourcesManager.GetString("SHOW_PACKAGES_STATUS_TEXT");
            cbSelectAll.Text = ResourcesManager.GetString("SNP_SELECTALL");
            ttView.ToolTipTitle = ResourcesManager.GetString("TABLE_TRIPLET_TEXT");
        }

        /// <summary>
        /// Takes one entry per update, in array order. UseBackUp restores by that same position.
        /// </summary>
        private void BackUpTriplets()
        {
            this.tripletsbackup = new List<List<Triplet>>();
            foreach (UpdateDetails ud in updatedetails)
            {
                this.tripletsbackup.Add(ud.Update.Triplets);
            }
        }

        /// <summary>
        /// The arguments are the indexes to select once the boxes are filled, and each must fall
        /// within its box's new item count. populatingboxes is held true throughout, so the Clear
        /// calls and index changes do not refilter.
        /// </summary>
        private void LoadBoxes(int os, int mtm, int sev, int status)
        {
            populatingboxes = true;
            osbox.Items.Clear();
            osbox.Items.Insert(0, ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_OS_TEXT"));
            // The OS box is "all" plus the configured OS list plus the unassigned entry, so its
            // last index is always the unassigned entry.
            osbox.Items.AddRange(SettingsManager.SettingsManager.Instance.OsList);
            osbox.Items.Add(unassigned);

            
            // The machine types are ordered by MachineTypeComparer. Each key is a triplet's MTM
            // and each value is its ToSystem() display text, so every machine type appears once.
            SortedList lstMTMs = new System.Collections.SortedList(new MachineTypeComparer());
            foreach (UpdateDetails ud in updatedetails)
            {
                if (ud.HasTriplets)
                {
                    foreach (Triplet tri in ud.Update.Triplets)
                    {
                        try
                        {
                            // A repeated MTM replaces its stored text only when the old text has
                            // no "[" and the new one does. For example, a plain "X" gives way to
                            // "X [..]", but never the reverse.
                            if (!lstMTMs.ContainsKey(tri.MTM))
                            {
                                lstMTMs.Add(tri.MTM, tri.ToSystem());
                            }
                            else if (!lstMTMs[tri.MTM].ToString().Contains("[") && tri.ToSystem().Contains("["))
                            {
                                lstMTMs.Remove(tri.MTM);
                                lstMTMs.Add(tri.MTM, tri.ToSystem());
                            }
                        } 
                        catch {}
                    }
                }
            }
            // Any exception while reading a triplet was swallowed above, so that triplet
            // contributes no entry.
            mtmbox.Items.Clear();
            ArrayList list = new ArrayList(lstMTMs.Values);
            list.Insert(0, ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_MACHINE_TEXT"));
            // The machine box is "all", then the sorted display texts, then the unassigned entry
            // last.
            mtmbox.Items.AddRange(list.ToArray(typeof(string)) as string[]);
            mtmbox.Items.Add(unassigned);

            // The severity order here matches the codes 1 to 3 in GetSeverityString.
            sevbox.Items.Clear();
            sevbox.Items.Insert(0, ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_SEV_TEXT"));
            sevbox.Items.AddRange(new string[] { ResourcesManager.GetString("TABLE_CRITICAL_TEXT"), 
												ResourcesManager.GetString("TABLE_RECOMMENDED_TEXT"), 
                                                ResourcesManager.GetString("TABLE_OPTIONAL_TEXT")});

            // The status box has four specific entries, Draft included, while the designer list
            // had three.
            statusbox.Items.Clear();
            statusbox.Items.Insert(0, ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_STATUS_TEXT"));
            statusbox.Items.AddRange(new string[] { ResourcesManager.GetString("SHOW_PACKAGES_ACTIVE_TEXT"), 
                                                    ResourcesManager.GetString("SHOW_PACKAGES_ARCHIVE_TEXT"), 
                                                    ResourcesManager.GetString("SHOW_PACKAGES_TEST_TEXT"),
                                                    ResourcesManager.GetString("SHOW_PACKAGES_DRAFT_TEXT")});

            osbox.SelectedIndex = os;
            mtmbox.SelectedIndex = mtm;
            sevbox.SelectedIndex = sev;
            statusbox.SelectedIndex = status;
            populatingboxes = false;
        }

        /// <summary>
        /// Rebuilds the whole table from displayedupdates and resets the updates hashtable to the
        /// keys processed in this pass. Rows whose key is in htSelectedUpdates come back ticked.
        /// </summary>
        private void UseUpdates()
        {
            updates = new Hashtable();
            this.lvTable.Items.Clear();
            this.lvTable.ClearAllControls();

            if (lbTooltip != null)
            {
                lbTooltip.Dispose();
                lbTooltip = null;
            }

            ArrayList lstUpdates = new ArrayList();
            ArrayList lstItems = new ArrayList();
            int i;
            for (i = 0; i < displayedupdates.Length; i++)
            {
                // Entries that are null or lack a Name or Version get no row and no key.
                if (displayedupdates[i] != null && displayedupdates[i].Update.Name != null
                    && displayedupdates[i].Update.Version != null)
                    lstItems.Add(displayedupdates[i]);
            }
            for (i = 0; i < lstItems.Count; i++)
                lstUpdates.Add((UpdateDetails)lstItems[i]);
            // Rows are built in UpdateDetailsIDSorter order; clicking a column header can re-sort
            // them later.
            lstUpdates.Sort(new UpdateDetailsIDSorter());

            List<ListViewItem> items = new List<ListViewItem>();
            foreach (UpdateDetails ud in lstUpdates.ToArray(typeof(UpdateDetails)) as UpdateDetails[])
            {
                bool matched = false;

                String sUpdKey = null;
                sUpdKey = ud.Update.Id + "-" + ud.Update.Version;
                try
                {
                    // Hashtable.Add throws on a duplicate key, so a second update with the same Id
                    // and Version jumps to the catch below and gets no row.
                    updates.Add(sUpdKey, ud.Update);

                    ListViewItem lvItem = new ListViewItem();
                    lvItem.Text = ud.Update.Id;
                    lvItem.Tag = ud;
                    // Uses image 0, loaded first in AdjustComponent.
                    if (ud.IsQuestUpdate)
                        lvItem.ImageIndex = 0;

                    // Cells must be added in column order; naming this one "Title" is what lets
                    // the right-click menu find it.
                    if (ud.Update.Description != null)
                    {
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = ud.Update.Description;
                        subItem.Name = "Title";
                        lvItem.SubItems.Add(subItem);
                    }
                    else
                    {
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = ResourcesManager.GetString("TABLE_UNDEFINED_TEXT");
                        subItem.Name = "Title";
                        lvItem.SubItems.Add(subItem);
                    }

                    // The Version text becomes column 2, which lvTable_ItemCheck joins with the Id
                    // to rebuild the "Id-Version" key.
                    if (ud.Update.Version != null)
                    {
                        lvItem.SubItems.Add(ud.Update.Version);
                    }
                    else
                    {
                        lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_UNDEFINED_TEXT"));
                    }

                    // A missing reboot entry, like an unknown type, shows the undefined text.
                    if (ud.Update.Package.Reboot != null)
                    {
                        switch (ud.Update.Package.Reboot.Type)
                        {
                            case RebootType.NoReboot:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_REBOOT_DEFAULT_TEXT"));
                                break;
                            case RebootType.RebootForced:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_REBOOT_FORCE_TEXT"));
                                break;
                            case RebootType.RebootRequired:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_REBOOT_REQUIRE_TEXT"));
                                break;
                            case RebootType.Shutdown:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_REBOOT_SHUTDOWN_TEXT"));
                                break;
                            case RebootType.Reserved:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_REBOOT_RESERVED_TEXT"));
                                break;
                            default:
                                lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_UNDEFINED_TEXT"));
                                break;
                        }
                    }
                    else
                    {
                        lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_UNDEFINED_TEXT"));
                    }

                    // Severity is passed as its integer code, 1 to 3 for the known kinds.
                    lvItem.SubItems.Add(GetSeverityString((int)ud.Update.Package.Severity.Type));
                    // Any license setting other than Display or NotDisplay shows the default
                    // license text.
                    if (ud.Update.DisplayLicense == DisplayUpdateLicense.Display)
                    {
                        lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_LICENSE_DISPLAY_TEXT"));
                    }
                    else if (ud.Update.DisplayLicense == DisplayUpdateLicense.NotDisplay)
                    {
                        lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_LICENSE_NO_DISPLAY_TEXT"));
                    }
                    else
                    {
                        lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_LICENSE_DEFAULT_TEXT"));
                    }

                    // Uses the same resource keys as GetStatusString, so the cell text equals the
                    // status filter's entries.
                    switch (ud.Update.Status)
                    {
                        case UpdateStatus.Active:
                            lvItem.SubItems.Add(ResourcesManager.GetString("SHOW_PACKAGES_ACTIVE_TEXT"));
                            break;
                        case UpdateStatus.Archived:
                            lvItem.SubItems.Add(ResourcesManager.GetString("SHOW_PACKAGES_ARCHIVE_TEXT"));
                            break;
                        case UpdateStatus.Test:
                            lvItem.SubItems.Add(ResourcesManager.GetString("SHOW_PACKAGES_TEST_TEXT"));
                            break;
                        case UpdateStatus.Draft:
                            lvItem.SubItems.Add(ResourcesManager.GetString("SHOW_PACKAGES_DRAFT_TEXT"));
                            break;
                        default:
                            lvItem.SubItems.Add(ResourcesManager.GetString("TABLE_UNDEFINED_TEXT"));
                            break;
                    }

                    // Lists each distinct MTM once, taken only from triplets that match both the
                    // machine and the OS boxes, and joins them through
                    // Tools.GetReadableStringFromList.
                    if (ud.HasTriplets)
                    {
                        List<String> tripletString = new List<String>();
                        foreach (Triplet tri in ud.Update.Triplets)
                        {
                            if (this.IsTripletMatchedByMTM(tri, mtmbox.SelectedIndex) && this.IsTripletMatchedByOS(tri, osbox.SelectedIndex))
                                if (!tripletString.Contains(tri.MTM))
                                    tripletString.Add(tri.MTM);
                        }
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = Tools.GetReadableStringFromList(tripletString);
                        subItem.Name = "MT";
                        lvItem.SubItems.Add(subItem);
                        
                    }
                    else
                    {
                        ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                        subItem.Text = unassigned;
                        subItem.Name = "MT";
                        lvItem.SubItems.Add(subItem);
                    }

                    // This check is separate from FilterUpdates: the row is added only if it
                    // passes here too.
                    if (ud.HasTriplets)
                    {
                        foreach (Triplet tri in ud.Update.Triplets)
                        {
                            // A row is shown if either box is at "all" or any one triplet matches
                            // either box.
                            if (mtmbox.SelectedIndex == 0 || mtmbox.SelectedItem.Equals(tri.ToSystem()) ||
                                osbox.SelectedIndex == 0 || osbox.SelectedItem.Equals(tri.OS))
                            {
                                matched = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without triplets, a row is shown when either box is at "all" or at its
                        // last, unassigned entry.
                        if (mtmbox.SelectedIndex == 0 || osbox.SelectedIndex == 0 || mtmbox.SelectedIndex == ( mtmbox.Items.Count - 1) || osbox.SelectedIndex == (osbox.Items.Count - 1))
                        {
                            matched = true;
                        }
                    }
                    // Ticking happens before the row is in the list view, carrying the earlier
                    // selection across the rebuild.
                    if (htSelectedUpdates.ContainsKey(sUpdKey))
                        lvItem.Checked = true;
                    
                    // Only matched rows are added. An unmatched row's key stays in the updates
                    // hashtable.
                    if (matched)
                    {
                        items.Add(lvItem);
                        // focusedItem is static, so all instances share it, and only the first
                        // matched row is focused while it is still null.
                        if (focusedItem == null)
                        {
                            lvItem.Focused = true;
                            focusedItem = lvItem;
                        }
                    }
                    // When a row with the same Id as the remembered item is built, the new row
                    // object takes its place, even if that row is not added.
                    if(focusedItem != null && focusedItem.Tag != null && ((UpdateDetails)focusedItem.Tag).Update.Id == ((UpdateDetails)lvItem.Tag).Update.Id)
                    {
                        focusedItem = lvItem;
                    }
                }
                catch (Exception)
                {
                    // Any exception while building a row, not only a duplicate key, skips that row
                    // and logs this message.
                    logger.Information("Same update was add in database.xml");
                }
            }
            ListViewItem[] itemArray = new ListViewItem[items.Count];
            itemArray = items.ToArray();
            this.lvTable.Items.AddRange(itemArray);
            // Puts the table back as the panel's only control, then focuses the panel and
            // re-stripes the rows.
            tablepanel.Controls.Clear();
            tablepanel.Controls.Add(lvTable);
            tablepanel.Focus();
            lvTable_SetItemBackgroundColor(null, null);
        }

        /// <summary>
        /// Index 0 is the "all" entry; otherwise the triplet's ToSystem() text must equal the
        /// selected text.
        /// </summary>
        private bool IsTripletMatchedByMTM(Triplet triplet, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                return true;
            }
            string mtm = mtmbox.SelectedItem as string;
            if (triplet.ToSystem().Equals(mtm))
                return true;
            return false;
        }

        /// <summary>
        /// Index 0 is the "all" entry; otherwise the triplet's OS must equal the selected OS text.
        /// </summary>
        private bool IsTripletMatchedByOS(Triplet triplet, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                return true;
            }
            string os = osbox.SelectedItem as string;
            if (triplet.OS.Equals(os))
                return true;
            return false;
        }

        /// <summary>
        /// Codes 1, 2 and 3 give the critical, recommended and optional texts. Any other code is
        /// logged as a warning and gives the literal "Unknown", which no severity entry matches.
        /// </summary>
        private string GetSeverityString(int severity)
        {
            string sevString = "Unknown";
            switch (severity)
            {
                case 1:
                    sevString = ResourcesManager.GetString("TABLE_CRITICAL_TEXT");
                    break;
                case 2:
                    sevString = ResourcesManager.GetString("TABLE_RECOMMENDED_TEXT");
                    break;
                case 3:
                    sevString = ResourcesManager.GetString("TABLE_OPTIONAL_TEXT");
                    break;
                default:
                    logger.Warning("Severity type not expected: " + severity);
                    break;
            }
            return sevString;
        }

        /// <summary>
        /// Anything other than the four known statuses gives the undefined text, which is not in
        /// the status box.
        /// </summary>
        private string GetStatusString(UpdateStatus status)
        {
            switch (status)
            {
                case UpdateStatus.Active:
                    return ResourcesManager.GetString("SHOW_PACKAGES_ACTIVE_TEXT");

                case UpdateStatus.Archived:
                    return ResourcesManager.GetString("SHOW_PACKAGES_ARCHIVE_TEXT");

                case UpdateStatus.Test:
                    return ResourcesManager.GetString("SHOW_PACKAGES_TEST_TEXT");

                case UpdateStatus.Draft:
                    return ResourcesManager.GetString("SHOW_PACKAGES_DRAFT_TEXT");

                default:
                    return ResourcesManager.GetString("TABLE_UNDEFINED_TEXT");
            }
        }

        #endregion
        #region Event Method
        /// <summary>
        /// Flips the row's tick, which raises ItemCheck and updates the selection, then opens the
        /// update in GuiManager.RunMainForm and rebuilds the rows. Trace for an unticked row A-1:
        /// the flip adds A-1, the check below removes it and remembers it, and after the edit the
        /// update is added back under its possibly new key, so the row ends ticked. For a ticked
        /// row, the flip removes A-1 and it stays unticked.
        /// </summary>
        private void lvTable_DoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = this.lvTable.GetItemAt(e.X, e.Y);
            if (item == null)
                return;

            bool isUpdateInSelectedUpdate = false;

            if (item == null)
                return;
            else
                item.Checked = !item.Checked;

            Update update = ((UpdateDetails)item.Tag).Update;
            // An update without a package is only flipped, not opened.
            if (update.Package == null)
            {
                return;
            }
            else
            {
                String sUpdKey = null;

                sUpdKey = update.Id + "-" + update.Version;

                if (htSelectedUpdates.ContainsKey(sUpdKey))
                {
                    htSelectedUpdates.Remove(sUpdKey);
                    isUpdateInSelectedUpdate = true;
                }
            }

            GuiManager.RunMainForm(update);


            String key = null;

            // Recomputed after RunMainForm, so an Id or Version changed during editing is used for
            // the new key.
            key = update.Id + "-" + update.Version;

            // The key is recomputed after RunMainForm, so an Id or Version changed during editing
            // gives the new key.
            if (isUpdateInSelectedUpdate)
                htSelectedUpdates.Add(key, update);

            UseUpdates();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so e.NewValue is the coming state and
        /// CheckedItems still holds the old count, hence the +1 or -1 below. Example: 5 rows with 4
        /// ticked; ticking the fifth gives 4 + 1 = 5, equal to Items.Count, so select-all becomes
        /// checked.
        /// </summary>
        private void lvTable_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Rebuilds "Id-Version" from the Id text and the version cell. A key missing from
            // updates stores a null value, since the Hashtable indexer returns null for a missing
            // key.
            string key = this.lvTable.Items[e.Index].Text + "-" + this.lvTable.Items[e.Index].SubItems[2].Text;
            int count = 0;
            if (e.NewValue == CheckState.Checked)
            {
                if (!htSelectedUpdates.ContainsKey(key))
                    htSelectedUpdates.Add(key, updates[key]);
            }
            else
                htSelectedUpdates.Remove(key);

            listchecked = true;
            try
            {
                // While select-all is changing every row, sachecked is true and the select-all box
                // is left alone.
                if (!sachecked)
                {
                    count = this.lvTable.CheckedItems.Count;
                    if (e.NewValue == CheckState.Checked)
                    {
                        count++;
                    }
                    else
                    {
                        count--;
                    }
                    if (count == this.lvTable.Items.Count)

                    {
                        listchecked = true;
                        cbSelectAll.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        listchecked = false;
                        cbSelectAll.CheckState = CheckState.Unchecked;
                    }
                }
                
                listchecked = true;
            }
            catch (System.Exception)
            {
            }
            // Raised once per tick change, so a select-all raises it once for each row.
            if (boxselectevent != null)
                boxselectevent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows a tooltip listing an update's triplets while the mouse is over its MT cell, and
        /// hides it anywhere else. currentSubItem keeps the tooltip from being rebuilt while the
        /// mouse stays on the same cell.
        /// </summary>
        private void lvTable_MouseMove(object sender, MouseEventArgs e)
        {
            ListViewItem lvi = this.lvTable.GetItemAt(e.X, e.Y);
            if (lvi == null)
            {
                try
                {
                    if (tooltip != null)
                    {
                        tooltip.Active = false;
                        tooltip.Dispose();
                        tooltip = null;
                    }
                }
                catch (System.Exception)
                {
                }
                currentSubItem = null;
                return;
            }
            ListViewItem.ListViewSubItem subitem = lvi.GetSubItemAt(e.X, e.Y);
            if (subitem == null)
            {
                try
                {
                    if (tooltip != null)
                    {
                        tooltip.Active = false;
                        tooltip.Dispose();
                        tooltip = null;
                    }
                }
                catch (System.Exception)
                {
                }
                currentSubItem = null;
                return;
            }
            if (subitem.Name != "MT")
            {
                try
                {
                    if (tooltip != null)
                    {
                        tooltip.Active = false;
                        tooltip.Dispose();
                        tooltip = null;
                    }
                }
                catch (System.Exception)
                {
                }
                currentSubItem = null;
                return;
            }
            if (subitem != currentSubItem)
            {
                currentSubItem = subitem;
                UpdateDetails ud = lvi.Tag as UpdateDetails;
                if (ud != null)
                {
                    // The designer tooltip is turned off; a new ToolTip is created for each cell
                    // below, with the title read when the control was constructed.
                    ttView.Active = false;
                    ttView.ShowAlways = false; ;
                    StringBuilder sb = new StringBuilder();
                    if (ud.HasTriplets)
                    {
                        TripletComparer comparer = new TripletComparer();
                        // Sorts the update's Triplets list in place, so the order seen by other
                        // code changes as well.
                        ud.Update.Triplets.Sort(comparer);
						foreach(Triplet tri in ud.Update.Triplets)
						{
							// Each triplet goes on its own line, after a leading line break that
							// separates the list from the title.
							sb.AppendLine();
                            sb.Append(tri.ToString());
						}
					}
                    else
                    {
                        sb.AppendLine();
                        sb.Append(unassigned);
                    }
                    try
                    {
                        if (tooltip != null)
                        {
                            tooltip.Active = false;
                            tooltip.Dispose();
                            tooltip = null;
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    try
                    {
                        tooltip = new System.Windows.Forms.ToolTip();
                        tooltip.ToolTipTitle = toolTipTitle;
                        // Shown 10 pixels right of and below the cursor.
                        tooltip.Show(sb.ToString(), lvTable, new System.Drawing.Point(e.X + 10, e.Y + 10));
                    }
                    catch 
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Only acts when lbTooltip exists, giving it the system highlight colors.
        /// </summary>
        private void lvTable_Click(object sender, System.EventArgs e)
        {
            if (lbTooltip != null)
            {
                lbTooltip.ForeColor = Color.FromKnownColor(KnownColor.HighlightText);
                lbTooltip.BackColor = Color.FromKnownColor(KnownColor.Highlight);
            }
        }

        /// <summary>
        /// Called when [cb select all_ click]. Allow user to select all updates in Action List.
        /// </summary>
        /// <param name="sender">Click event sender</param>
        /// <param name="e">Event arguments</param>
        private void cbSelectAll_Click(object sender, System.EventArgs e)
        {
            // With sachecked set, lvTable_ItemCheck updates the selection for each row but does
            // not touch the select-all box. The box's Checked state already holds the new value
            // when Click runs.
            sachecked = true;
            if (listchecked)
            {
                if (cbSelectAll.Checked)
                {
                    foreach (ListViewItem item in lvTable.Items)
                        item.Checked = true;
                }
                else
                {
                    foreach (ListViewItem item in lvTable.Items)
                        item.Checked = false;
                }
            }
            sachecked = false;
        }
        #endregion

        #endregion
        #region Private Control
        private VelnelixComboBox osbox;
        private VelnelixLabel oslabel;
        private System.Windows.Forms.GroupBox filter;
        private VelnelixListViewEx lvTable;
        /// <summary>
        /// Full set of updates given to the control, before filtering.
        /// </summary>
        private UpdateDetails[] updatedetails;
        /// <summary>
        /// The filtered subset that UseUpdates builds the rows from.
        /// </summary>
        private UpdateDetails[] displayedupdates;
        /// <summary>
        /// Listener raised after tick changes and after SetUpdates with an EventHandler.
        /// </summary>
        private EventHandler boxselectevent;
        /// <summary>
        /// "Id-Version" key to Update for the rows processed by the last UseUpdates.
        /// lvTable_ItemCheck looks ticked Updates up here, and SetUpdates uses it to prune ticks.
        /// </summary>
        private Hashtable updates;
        /// <summary>
        /// True while the boxes are being filled or set in code; FilterChanged does nothing then.
        /// </summary>
        private bool populatingboxes = false;
        private System.Windows.Forms.Panel tablepanel;
        /// <summary>
        /// Triplet lists of updatedetails, by position, as of the last BackUpTriplets.
        /// </summary>
        private List<List<Triplet>> tripletsbackup;
        private ImageList ilIcon;
        private VelnelixCheckBox cbSelectAll;
        private VelnelixComboBox mtmbox;
        private VelnelixComboBox sevbox;
        private VelnelixComboBox statusbox;
        private VelnelixLabel mtmlabel;
        private VelnelixLabel sevlabel;
        private VelnelixLabel statuslabel;
        /// <summary>
        /// True only while cbSelectAll_Click is changing every row.
        /// </summary>
        private bool sachecked = false;
        /// <summary>
        /// Last list given to the CheckedUpdates setter; ticks are tracked in htSelectedUpdates,
        /// not here.
        /// </summary>
        private Update[] checkedUpdates;
        private System.Windows.Forms.ToolTip pbToolTip;
        private static System.Windows.Forms.ComboBox cb;
        private static System.Windows.Forms.PictureBox pb;
        /// <summary>
        /// Static, so every instance of this control shares one remembered row.
        /// </summary>
        private static ListViewItem focusedItem = null;
        private System.Windows.Forms.ToolTip ttView;
        /// <summary>
        /// Starts as a fresh subitem no cell equals, so the first MT cell reached always builds a
        /// tooltip.
        /// </summary>
        private System.Windows.Forms.ListViewItem.ListViewSubItem currentSubItem = new System.Windows.Forms.ListViewItem.ListViewSubItem();
        private Label lbTooltip;

        /// <summary>
        /// Replaced in UpdateView_Load by the menu that holds the details entry.
        /// </summary>
        private ContextMenuStrip menu = new ContextMenuStrip();
        private MenuItem item = new MenuItem();

        /// <summary>
        /// Read once at construction; SetNLSTexts sets ttView's title separately.
        /// </summary>
        private String toolTipTitle = ResourcesManager.GetString("TABLE_TRIPLET_TEXT");
        /// <summary>
        /// Disposed and recreated by lvTable_MouseMove each time the mouse reaches a new MT cell.
        /// </summary>
        private System.Windows.Forms.ToolTip tooltip = new ToolTip();
        
        #endregion
        #region Private Resource
        private System.ComponentModel.IContainer components;
        #endregion 
    }
    #endregion
}
