/*
 * Lets the user pick packages (non-draft updates) and decide, for each picked package, which
 * systems it covers; a system is a Triplet matched by its MTM and OS pair. The constructor fills
 * the package list, collects the systems found in those packages, adds the controller's known
 * systems, and gives each system row an embedded checkbox. DefaultTriplets turns the current
 * package selection into a checked, unchecked or indeterminate state for each system row. Four
 * guard flags keep the two select-all boxes and the row handlers from re-triggering each other.
 * Save edits the live Update objects, passes them to the controller, and on failure restores deep
 * copies and a saved query snapshot.
 */
namespace Velnelix.Gui.Dialog
{
    using Nls;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;
    using Beans;
    using Localrepository;
    using SettingsManager;
    using Gui;
    using Gui.CustomControls;
    using Gui.Messages;
    using Gui.Util;

    public class AssignSystem : Form
    {
        private IContainer components;
        private Masthead masthead;
        private GroupBox groupBox1;
        private VelnelixCheckBox ckbSelectAllPackage;
        private VelnelixListView lvPackages;
        private GroupBox groupBox2;
        private VelnelixCheckBox ckbSelectAllSystem;
        private VelnelixButton btnSave;
        private VelnelixButton btnCancel;
        private VelnelixButton btnAddSystem;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private VelnelixListViewEx lvSystems;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        /// <summary>
        /// The array passed to the constructor. Its Update objects are the same ones tagged on the
        /// package rows, so Save changes them in place and then passes the whole array to
        /// AssginTriplets.
        /// </summary>
        private Update[] updates;
        private bool saved;
        /// <summary>
        /// Systems gathered from non-draft packages, holding one entry per MTM/OS pair. LoadUpdates
        /// rebuilds it and LoadTriplets reads it.
        /// </summary>
        private ArrayList arrTriplets;
        /// <summary>
        /// Each of the four guard flags is set only while a handler is running and is cleared
        /// before that handler returns, so none of them stays true between events.
        /// </summary>
        private bool packageSelected;
        private bool packageSASelected;
        private bool tripletSASelected;
        private bool tripletSelected;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. Every caption set here is replaced by SetNLSTexts in
        /// the constructor, so visible text must be changed through the resource keys, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignSystem));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnAddSystem = new VelnelixButton();
            this.btnCancel = new VelnelixButton();
            this.btnSave = new VelnelixButton();
            this.lvSystems = new VelnelixListViewEx();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.ckbSelectAllSystem = new VelnelixCheckBox();
            this.ckbSelectAllPackage = new VelnelixCheckBox();
            this.lvPackages = new VelnelixListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.masthead = new Masthead();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ckbSelectAllPackage);
            this.groupBox1.Controls.Add(this.lvPackages);
            this.groupBox1.Location = new System.Drawing.Point(14, 52);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(561, 231);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Packages";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lvSystems);
            this.groupBox2.Controls.Add(this.ckbSelectAllSystem);
            this.groupBox2.Location = new System.Drawing.Point(14, 290);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(561, 231);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select Systems";
            // 
            // btnAddSystem
            // 
            this.btnAddSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddSystem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnAddSystem.Location = new System.Drawing.Point(14, 528);
            this.btnAddSystem.Name = "btnAddSystem";
            this.btnAddSystem.Size = new System.Drawing.Size(140, 27);
            this.btnAddSystem.TabIndex = 19;
            this.btnAddSystem.Text = "Add New System";
            this.btnAddSystem.Click += new System.EventHandler(this.btnAddSystem_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnCancel.Location = new System.Drawing.Point(488, 528);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnSave.Location = new System.Drawing.Point(393, 528);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(87, 27);
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lvSystems
            // 
            this.lvSystems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSystems.ArrControls = ((System.Collections.ArrayList)(resources.GetObject("lvSystems.ArrControls")));
            this.lvSystems.CheckBoxes = true;
            this.lvSystems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader7,
            this.columnHeader4,
            this.columnHeader5});
            this.lvSystems.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lvSystems.FullRowSelect = true;
            this.lvSystems.GridLines = true;
            this.lvSystems.ImageSize = new System.Drawing.Size(1, 16);
            this.lvSystems.Location = new System.Drawing.Point(7, 48);
            this.lvSystems.Name = "lvSystems";
            this.lvSystems.Size = new System.Drawing.Size(546, 175);
            this.lvSystems.SorterEnable = true;
            this.lvSystems.TabIndex = 2;
            this.lvSystems.UseCompatibleStateImageBehavior = false;
            this.lvSystems.View = System.Windows.Forms.View.Details;
            this.lvSystems.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvSystems_ColumnClick);
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "";
            this.columnHeader7.Width = 25;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Machine type";
            this.columnHeader4.Width = 200;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Operating system";
            this.columnHeader5.Width = 200;
            // 
            // ckbSelectAllSystem
            // 
            this.ckbSelectAllSystem.AutoSize = true;
            this.ckbSelectAllSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ckbSelectAllSystem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.ckbSelectAllSystem.Location = new System.Drawing.Point(7, 22);
            this.ckbSelectAllSystem.Name = "ckbSelectAllSystem";
            this.ckbSelectAllSystem.Size = new System.Drawing.Size(80, 20);
            this.ckbSelectAllSystem.TabIndex = 1;
            this.ckbSelectAllSystem.Text = "Select All";
            this.ckbSelectAllSystem.CheckedChanged += new System.EventHandler(this.ckbSelectAllSystem_CheckedChanged);
            // 
            // ckbSelectAllPackage
            // 
            this.ckbSelectAllPackage.AutoSize = true;
            this.ckbSelectAllPackage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ckbSelectAllPackage.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.ckbSelectAllPackage.Location = new System.Drawing.Point(7, 22);
            this.ckbSelectAllPackage.Name = "ckbSelectAllPackage";
            this.ckbSelectAllPackage.Size = new System.Drawing.Size(80, 20);
            this.ckbSelectAllPackage.TabIndex = 1;
            this.ckbSelectAllPackage.Text = "Select All";
            this.ckbSelectAllPackage.CheckedChanged += new System.EventHandler(this.ckbSelectAllPackage_CheckedChanged);
            // 
            // lvPackages
            // 
            this.lvPackages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvPackages.CheckBoxes = true;
            this.lvPackages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lvPackages.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lvPackages.FullRowSelect = true;
            this.lvPackages.GridLines = true;
            this.lvPackages.Location = new System.Drawing.Point(7, 48);
            this.lvPackages.Name = "lvPackages";
            this.lvPackages.Size = new System.Drawing.Size(546, 175);
            this.lvPackages.SorterEnable = true;
            this.lvPackages.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvPackages.TabIndex = 0;
            this.lvPackages.UseCompatibleStateImageBehavior = false;
            this.lvPackages.View = System.Windows.Forms.View.Details;
            this.lvPackages.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvPackages_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Package ID";
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Title";
            this.columnHeader2.Width = 260;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Version";
            this.columnHeader3.Width = 100;
            // 
            // masthead
            // 
            this.masthead.BackColor = System.Drawing.Color.Black;
            this.masthead.Dock = System.Windows.Forms.DockStyle.Top;
            this.masthead.Location = new System.Drawing.Point(0, 0);
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(589, 45);
            this.masthead.TabIndex = 14;
            this.masthead.TabStop = false;
            this.masthead.Title = "Assign System";
            // 
            // AssignSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(589, 569);
            this.Controls.Add(this.btnAddSystem);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.masthead);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "AssignSystem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AssignSystem";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Creates the controls, sets the icon and then localizes the captions. The constructor
        /// that takes packages runs this one first, so every path has the controls built before any
        /// data is loaded.
        /// </summary>
        public AssignSystem()
        {
            this.InitializeComponent();
            this.Icon = ResourcesManager.AppIcon;
            this.SetNLSTexts();
        }

        /// <summary>
        /// Reads each caption from ResourcesManager by key. Both select-all boxes share one key and
        /// so always show the same text.
        /// </summary>
        private void SetNLSTexts()
        {
            this.columnHeader1.Text = ResourcesManager.GetString("TABLE_NAME_TEXT");
            this.columnHeader2.Text = ResourcesManager.GetString("TABLE_TITLE_TEXT");
            this.columnHeader3.Text = ResourcesManager.GetString("TABLE_VERSION_TEXT");
            this.columnHeader4.Text = ResourcesManager.GetString("ASTS_SYSTEM");
            this.columnHeader5.Text = ResourcesManager.GetString("OPERATING_SYSTEM_TEXT");
            this.masthead.Title = ResourcesManager.GetString("SHOW_PACKAGES_ASSIGN_TEXT");
            this.Text = ResourcesManager.ProductNameText;
            this.btnAddSystem.Text = ResourcesManager.GetString("MODIFY_SYSTEMS_ADD_NEW_TEXT");
            this.btnCancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
            this.btnSave.Text = ResourcesManager.GetString("SAVE_TEXT");
            this.groupBox1.Text = ResourcesManager.GetString("AS_SELECT_PACKAGES_TEXT");
            this.groupBox2.Text = ResourcesManager.GetString("AS_SELECT_SYSTEMS_TEXT");
            this.ckbSelectAllPackage.Text = ResourcesManager.GetString("MODIFY_SYSTEMS_SELECT_ALL_TEXT");
            this.ckbSelectAllSystem.Text = ResourcesManager.GetString("MODIFY_SYSTEMS_SELECT_ALL_TEXT");
        }

        public AssignSystem(Update[] ups) : this()
        {
            // Only the array reference is stored. Nothing is copied here, so edits made later by
            // Save reach the caller's Update objects.
            this.updates = ups;
            // LoadUpdates fills arrTriplets, which LoadTriplets reads, so this order is required.
            this.LoadUpdates();
            this.LoadTriplets(true);

            // Checking select-all here also runs DefaultTriplets, giving the system rows their
            // initial tri-states. LoadTriplets must already have built the rows.
            if (this.lvPackages.Items.Count > 0)
            {
                this.ckbSelectAllPackage.Checked = true;
            }

            // Runs after the rows exist, so it sees the real system count. AdjustComponents comes
            // last because it measures the localized button texts.
            this.StatusCkbSelectAllSystem();
            this.AdjustComponents();
        }

        /// <summary>
        /// True only after AssginTriplets reported success. Cancel and failed saves leave it false.
        /// </summary>
        public bool Saved
        {
            get
            {
                return this.saved;
            }
        }

        /// <summary>
        /// Sizes each button to its localized text with Tools.GetLineSize, then right-aligns Cancel
        /// and Save from those new widths. The Add System button keeps its designer position.
        /// </summary>
        private void AdjustComponents()
        {
            this.btnSave.Size = Tools.GetLineSize(this.btnSave.Text, this.btnSave.Font);
            this.btnCancel.Size = Tools.GetLineSize(this.btnCancel.Text, this.btnCancel.Font);
            this.btnAddSystem.Size = Tools.GetLineSize(this.btnAddSystem.Text, this.btnAddSystem.Font);
            // Cancel is placed 18 px in from the form's right edge, and Save 10 px to its left.
            // Example: a form 595 wide and a Cancel 87 wide put Cancel at x = 490.
            this.btnCancel.Location = new Point(this.Size.Width - this.btnCancel.Width - 18, this.btnCancel.Location.Y);
            this.btnSave.Location = new Point(this.btnCancel.Location.X - this.btnSave.Width - 10, this.btnSave.Location.Y);

            this.lvSystems.NonSortableItems = new int[] { 1 };
        }

        private void StatusCkbSelectAllSystem()
        {
            // With no system rows there is nothing for select-all to act on, so it is disabled and
            // cleared.
            if (lvSystems.Items.Count == 0)
            {
                this.ckbSelectAllSystem.Enabled = false;
                this.ckbSelectAllSystem.Checked = false;

                return;
            }

            // When rows exist the box is enabled again. Its checked state is left as it was.
            this.ckbSelectAllSystem.Enabled = true;
        }

        /// <summary>
        /// Rebuilds both the package list and arrTriplets from scratch on each call. A null updates
        /// array leaves both empty. A package whose Triplets is null is still listed but
        /// contributes no systems.
        /// </summary>
        private void LoadUpdates()
        {
            this.lvPackages.Items.Clear();
            this.arrTriplets = new ArrayList();
            if (updates != null)
            {
                foreach (Update update in this.updates)
                {
                    // Draft packages are neither listed nor used as a source of systems.
                    if (update.Status != UpdateStatus.Draft)
                    {
                        ListViewItem item = new ListViewItem(new string[] { update.Id, update.Description, update.Version });
                        // The row holds the live Update, not a copy. DefaultTriplets, Save and the
                        // rollback all reach the Triplets lists through this Tag.
                        item.Tag = update;
                        lvPackages.Items.Add(item);
                        if (update.Triplets != null)
                        {
                            foreach (Triplet triplet in update.Triplets)
                            {
                                bool flag = false;
                                if (this.arrTriplets != null)
                                {
                                    foreach (Triplet triplet2 in this.arrTriplets)
                                    {
                                        // Systems are de-duplicated by MTM and OS together. The
                                        // first occurrence across the packages is the one kept.
                                        if ((triplet2.MTM == triplet.MTM) && (triplet2.OS == triplet.OS))
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                }
                                if (!flag)
                                {
                                    this.arrTriplets.Add(triplet);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every system row, so each call discards all existing row checkboxes and their
        /// states. Example: package systems A/X and B/Y with known systems B/Y and C/Z give the
        /// rows A/X, B/Y and C/Z. The B/Y row is tagged with the package's Triplet object, not the
        /// known-system one.
        /// </summary>
        private void LoadTriplets(bool bNeedSort)
        {
            ListViewItem item;
            this.lvSystems.Items.Clear();
            if (this.arrTriplets != null)
            {
                foreach (Triplet triplet in this.arrTriplets)
                {
                    // Column 0 stays empty because InitCheckBox puts the row checkbox in that
                    // cell. Column 1 shows ToSystem and column 2 shows the OS.
                    item = new ListViewItem(new string[] { "", triplet.ToSystem(), triplet.OS });
                    item.Tag = triplet;
                    this.lvSystems.Items.Add(item);
                }
            }
            // Systems from the selected packages come first. Globally known systems are then
            // appended only when no row already has the same MTM and OS.
            Triplet[] systems = GuiController.Instance.Systems;
            if (systems != null)
            {
                foreach (Triplet triplet2 in systems)
                {
                    ListViewItem item2;
                    bool flag2 = false;
                    if (this.lvSystems.Items != null)
                    {
                        foreach (ListViewItem item3 in this.lvSystems.Items)
                        {
                            // Tags still hold Triplets here, because the list was just cleared and
                            // InitCheckBox has not yet swapped them for CheckBoxes.
                            Triplet tag = (Triplet) item3.Tag;
                            if ((tag.MTM == triplet2.MTM) && (tag.OS == triplet2.OS))
                            {
                                flag2 = true;
                                break;
                            }
                        }
                    }
                    if (!flag2)
                    {
                        item2 = new ListViewItem(new string[] { "", triplet2.ToSystem(), triplet2.OS });
                        item2.Tag = triplet2;
                        this.lvSystems.Items.Add(item2);
                    }
                }
            }
            // The constructor passes true. btnAddSystem_Click passes false.
            if (bNeedSort)
            {
                // Column 1 is the machine-type column, since column 0 only holds the row checkbox.
                this.lvSystems.SortByColumn(1);
            }
            else
            {
                // With bNeedSort false, the sorter's current order is inverted before column 1 is
                // sorted.
                if (this.lvSystems.Sorter.SortOrder == SortOrder.Ascending)
                {
                    this.lvSystems.Sorter.SortOrder = SortOrder.Descending;
                }
                else
                {
                    this.lvSystems.Sorter.SortOrder = SortOrder.Ascending;
                }
                this.lvSystems.SortByColumn(1);
            }

            // Runs last, after sorting, and numbers the rows by their position in Items. This also
            // turns each row's Tag from a Triplet into a CheckBox.
            this.InitCheckBox();
        }

        /// <summary>
        /// Requires each row Tag to still be a Triplet. LoadTriplets guarantees this by clearing
        /// and rebuilding the rows just before the call. ClearAllControls removes the previous
        /// embedded boxes before new ones are created.
        /// </summary>
        private void InitCheckBox()
        {
            int row = 0;
            this.lvSystems.ClearAllControls();
            if (this.lvSystems.Items != null)
            {
                foreach (ListViewItem item in this.lvSystems.Items)
                {
                    // After this loop, each system row's Tag is its CheckBox and the CheckBox's
                    // Tag is the Triplet. Every later handler casts through this two-level Tag.
                    CheckBox box = this.lvSystems.CreateCheckBox(row, 0);
                    box.Tag = item.Tag;
                    item.Tag = box;
                    // All row boxes share this one handler. It keeps the system select-all box in
                    // step and re-evaluates whether Save is enabled.
                    box.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
                    this.lvSystems.AddControlToCell(box, row, 0);
                    row++;
                }
            }
        }

        private void btnAddSystem_Click(object sender, EventArgs e)
        {
            // Adding systems rebuilds every row checkbox, which discards the user's manual checks.
            // DefaultTriplets then restores each row's state from the checked packages.
            GuiController.Instance.ShowDialogAddSystemsToSearch();
            // Returns focus to this dialog after the modal add-systems dialog closes.
            this.FindForm().Focus();
            // Clearing select-all before the rebuild means its handler, if it runs, still finds
            // CheckBox Tags on the old rows.
            this.ckbSelectAllSystem.Checked = false;
            this.LoadTriplets(false);
            this.DefaultTriplets();
            this.StatusCkbSelectAllSystem();
            if (this.lvPackages.CheckedItems != null && this.lvPackages.CheckedItems.Count < 1)
            {
                this.ckbSelectAllSystem.Checked = false;
            }
            this.FindForm().Focus();
            // The number of system rows may have changed, so whether Save is enabled is checked
            // again.
            this.CheckControlsAvailable();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without touching any Update, so Saved stays false.
            this.saved = false;
            this.Close();
        }

        private void AddTripletToPackage(Update update, Triplet triplet)
        {
            // A package whose Triplets list is null is left unchanged. Contains prevents adding an
            // entry that compares equal to one already there.
            if (((update != null) && (update.Triplets != null)) && !update.Triplets.Contains(triplet))
            {
                update.Triplets.Add(triplet);
            }
        }

        /// <summary>
        /// Same null rules as AddTripletToPackage. A package that lacks the system is left
        /// unchanged.
        /// </summary>
        private void RemoveTripletFormPackage(Update update, Triplet triplet)
        {
            if (((update != null) && (update.Triplets != null)) && update.Triplets.Contains(triplet))
            {
                update.Triplets.Remove(triplet);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A repository on a UNC path (starting with \\) cannot be written while no network is
            // available. The check aborts before anything is snapshotted or changed, so nothing
            // needs rolling back.
            if (SettingsManager.Instance.LocalRepositoryLocation.StartsWith(@"\\") && !NetworkInterface.GetIsNetworkAvailable())
            {
                VelnelixMessageBox.ShowMessage(NlsResources.Instance.TranslatedStrings.GetString("CORRUPTED_DATABASE_MESSAGE"), NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"], NlsResources.Instance.TranslatedStrings.GetString("MASTHEAD_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            int index = 0;
            // updateArray holds copies of the checked packages in CheckedItems order. updateArray2
            // holds copies of every update in the order of the updates array. The rollback relies
            // on both orders.
            Update[] updateArray = new Update[this.lvPackages.CheckedItems.Count];
            Update[] updateArray2 = new Update[this.updates.Length];
            MemoryStream stream = new MemoryStream();
            // Snapshot of the repository query state, taken before any Triplets list is changed.
            // It is only used by the rollback below.
            LocalRepository.Instance.Query.Save(stream);
            // Deep copies made by a BinaryFormatter round trip, so later edits to the live
            // Triplets lists cannot reach the copies. Update must be serializable for this to
            // work.
            foreach (ListViewItem item in this.lvPackages.CheckedItems)
            {
                Update update = (Update)item.Tag;
                MemoryStream serializationStream = new MemoryStream();
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(serializationStream, update);
                MemoryStream stream3 = new MemoryStream(serializationStream.ToArray());
                Update update2 = (Update)formatter.Deserialize(stream3);
                serializationStream.Close();
                stream3.Close();
                updateArray[index++] = update2;
            }
            index = 0;
            foreach (Update update3 in this.updates)
            {
                Update update4 = update3;
                MemoryStream stream4 = new MemoryStream();
                BinaryFormatter formatter2 = new BinaryFormatter();
                formatter2.Serialize(stream4, update4);
                MemoryStream stream5 = new MemoryStream(stream4.ToArray());
                Update update5 = (Update)formatter2.Deserialize(stream5);
                stream4.Close();
                stream5.Close();
                updateArray2[index++] = update5;
            }
            if (this.lvSystems.Items != null)
            {
                // Each system row applies its tri-state to every checked package. Unchecked
                // removes the system, Checked adds it, and Indeterminate leaves each package's own
                // membership unchanged.
                foreach (ListViewItem item2 in this.lvSystems.Items)
                {
                    CheckBox tag = (CheckBox) item2.Tag;
                    if (tag.CheckState == CheckState.Unchecked)
                    {
                        Triplet triplet = (Triplet) tag.Tag;
                        if (this.lvPackages.CheckedItems != null)
                        {
                            foreach (ListViewItem item3 in this.lvPackages.CheckedItems)
                            {
                                // The same Triplet object from the row is given to every checked
                                // package, so those packages may end up sharing one instance.
                                this.RemoveTripletFormPackage((Update) item3.Tag, triplet);
                            }
                        }
                    }
                    else if (tag.CheckState == CheckState.Checked)
                    {
                        Triplet triplet2 = (Triplet) tag.Tag;
                        if (this.lvPackages.CheckedItems != null)
                        {
                            foreach (ListViewItem item4 in this.lvPackages.CheckedItems)
                            {
                                this.AddTripletToPackage((Update) item4.Tag, triplet2);
                            }
                        }
                    }
                }
            }
            // AssginTriplets gets the whole update array, including unchecked packages. If it
            // fails, each package's Triplets is restored from the copies made before editing, and
            // the query state is reloaded, so the in-memory data matches its state before the
            // click.
            if (!GuiController.Instance.AssginTriplets(this.updates))
            {
                index = 0;
                // The copies are matched to CheckedItems by position, so the checked items must
                // keep the order they had when the copies were made.
                foreach (Update update6 in updateArray)
                {
                    ((Update)this.lvPackages.CheckedItems[index++].Tag).Triplets = update6.Triplets;
                }
                index = 0;
                // This runs after the checked-item restore and covers every update, including the
                // unchecked ones, again matched by array index.
                foreach (Update update7 in updateArray2)
                {
                    this.updates[index++].Triplets = update7.Triplets;
                }
                // Save left the stream positioned at its end, so it must be rewound before Load
                // can read it.
                stream.Position = 0L;
                LocalRepository.Instance.Query.Load(stream);
            }
            else
            {
                // Success is the only path that sets Saved, and the caller reads it after the
                // dialog closes.
                this.saved = true;
                this.Close();
            }
            // The snapshot stream is closed on both paths. After a failure the dialog stays open
            // with the edited checkbox states, so Save can be pressed again.
            stream.Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Save always starts disabled when the form loads, whatever the constructor set. Only
            // a later checkbox change or an Add System action can enable it.
            this.btnSave.Enabled = false;
            base.OnLoad(e);
        }

        private void ckbSelectAllPackage_CheckedChanged(object sender, EventArgs e)
        {
            // packageSelected and packageSASelected stop these two handlers from re-triggering
            // each other. CheckAll raises ItemChecked for every row, and setting the select-all
            // box raises CheckedChanged.
            if (!this.packageSelected)
            {
                this.packageSASelected = true;
                if (this.ckbSelectAllPackage.Checked)
                {
                    this.lvPackages.CheckAll();
                }
                else
                {
                    this.lvPackages.UncheckAll();
                }
                // Only the select-all path recomputes the system row states. Toggling a single
                // package in lvPackages_ItemChecked does not call DefaultTriplets.
                this.DefaultTriplets();
                this.CheckControlsAvailable();
                this.packageSASelected = false;
            }
        }

        /// <summary>
        /// Sets the package select-all box to match whether every row is checked. Example: with 3
        /// packages of which 2 are checked, it becomes false. Changing it raises
        /// ckbSelectAllPackage_CheckedChanged, which returns at once because packageSelected is
        /// set.
        /// </summary>
        private void lvPackages_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // While select-all is checking or unchecking every row, the select-all box is not
            // recomputed per item.
            if (!this.packageSASelected)
            {
                this.packageSelected = true;
                if (this.lvPackages.CheckedItems.Count == this.lvPackages.Items.Count)
                {
                    this.ckbSelectAllPackage.Checked = true;
                }
                else
                {
                    this.ckbSelectAllPackage.Checked = false;
                }
                this.packageSelected = false;
            }
            // Runs even while select-all is working, so Save's enabled state follows each
            // individual row change.
            this.CheckControlsAvailable();
        }

        private void CheckControlsAvailable()
        {
            // Save needs at least one checked package and at least one system row.
            if ((this.lvPackages.CheckedItems != null) && (this.lvPackages.CheckedItems.Count > 0)
                && (this.lvSystems.Items != null) && (this.lvSystems.Items.Count > 0))
            {
                this.btnSave.Enabled = true;
            }
            else
            {
                this.btnSave.Enabled = false;
            }
        }

        private void ckbSelectAllSystem_CheckedChanged(object sender, EventArgs e)
        {
            // tripletSelected and tripletSASelected play the same role for the system checkboxes.
            // Without them, setting each box would reset the select-all box midway through the
            // loop.
            if (!this.tripletSelected)
            {
                this.tripletSASelected = true;
                if (this.ckbSelectAllSystem.Checked)
                {
                    // Setting Checked to true replaces any Indeterminate state with Checked. After
                    // select-all, Save will therefore add every system to all checked packages, or
                    // remove every system from them when select-all is cleared.
                    foreach (ListViewItem item in this.lvSystems.Items)
                    {
                        CheckBox box = (CheckBox) item.Tag;
                        box.Checked = true;
                    }
                }
                else
                {
                    foreach (ListViewItem item2 in this.lvSystems.Items)
                    {
                        CheckBox box2 = (CheckBox) item2.Tag;
                        box2.Checked = false;
                    }
                }
                this.tripletSASelected = false;
            }
        }

        /// <summary>
        /// Indeterminate boxes also report Checked as true, so rows in that state count as checked
        /// here. Example: rows Checked, Indeterminate and Checked set select-all to true. Any
        /// Unchecked row sets it to false.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.tripletSASelected)
            {
                this.tripletSelected = true;
                bool flag = true;
                foreach (ListViewItem item in this.lvSystems.Items)
                {
                    CheckBox box = (CheckBox) item.Tag;
                    if (!box.Checked)
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    this.ckbSelectAllSystem.Checked = true;
                }
                else
                {
                    this.ckbSelectAllSystem.Checked = false;
                }
                this.tripletSelected = false;
            }
            CheckControlsAvailable();
        }

        /// <summary>
        /// Requires the row Tags to be CheckBoxes, so InitCheckBox must already have run. Setting
        /// CheckState raises a box's CheckedChanged whenever its Checked value flips, which can
        /// also update the system select-all box.
        /// </summary>
        private void DefaultTriplets()
        {
            if (this.lvSystems.Items != null)
            {
                foreach (ListViewItem item in this.lvSystems.Items)
                {
                    // The row's tri-state comes from how many checked packages already contain
                    // this system, matched by MTM and OS. Example: with 3 checked packages of
                    // which 2 contain it, num is 2 and the box shows Indeterminate. With no
                    // checked packages, num is 0 and every row is Unchecked.
                    Triplet tag = (Triplet) ((CheckBox) item.Tag).Tag;
                    int num = 0;
                    if (this.lvPackages.CheckedItems != null)
                    {
                        foreach (ListViewItem item2 in this.lvPackages.CheckedItems)
                        {
                            Update update = (Update) item2.Tag;
                            if (update.Triplets != null)
                            {
                                foreach (Triplet triplet2 in update.Triplets)
                                {
                                    if ((triplet2.MTM == tag.MTM) && (triplet2.OS == tag.OS))
                                    {
                                        num++;
                                        // The break counts each package at most once, even if its
                                        // list holds the same MTM/OS twice. This keeps num no
                                        // larger than the checked count.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Checked means every checked package already contains the system, so Save
                    // will add nothing new for this row. Unchecked with packages checked means
                    // none of them contain it.
                    if (num == 0)
                    {
                        ((CheckBox) item.Tag).CheckState = CheckState.Unchecked;
                    }
                    else if (num == this.lvPackages.CheckedItems.Count)
                    {
                        ((CheckBox) item.Tag).CheckState = CheckState.Checked;
                    }
                    else
                    {
                        ((CheckBox) item.Tag).CheckState = CheckState.Indeterminate;
                    }
                }
            }
        }

        /// <summary>
        /// Each header click only asks the list control to re-apply its sort through SortRefresh.
        /// lvPackages has no column-click handler in this dialog.
        /// </summary>
        private void lvSystems_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.lvSystems.SortRefresh();
        }
    }
}
