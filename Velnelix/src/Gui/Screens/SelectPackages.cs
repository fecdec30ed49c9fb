using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;
using Velnelix.Log;

using Telrevex.Log;
using Telrevex.XmlPackageProcessor;


namespace Velnelix.Gui.Screens
{
    /// <summary>
    /// Second step screen: the pick list of the packages the search found. The user ticks the
    /// packages, views a readme or a licence, and Next hands the ticked ones to DownloadPackages.
    /// </summary>
    public class SelectPackages : UserControl, IScreen
    {
        private ILogger log = LogManager.Logger;

        private System.Windows.Forms.PictureBox pbStepsImage;
        private Velnelix.Gui.CustomControls.VelnelixLabel tlbHelpText;
        private Velnelix.Gui.CustomControls.VelnelixCheckBox tckbSelectAll;
        private Velnelix.Gui.CustomControls.VelnelixListView listView;
        private System.Windows.Forms.ColumnHeader chTitle;
        private System.Windows.Forms.ColumnHeader chVersion;
        private System.Windows.Forms.ColumnHeader chSeverity;
        private System.Windows.Forms.ColumnHeader chSize;
        private System.Windows.Forms.ColumnHeader chSystems;
        private System.Windows.Forms.Panel pnlButtons;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtReadme;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtLicense;
        private Velnelix.Gui.CustomControls.VelnelixLabel tlbCounter;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtNext;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set while the rows follow the Select all box, so ItemChecked does not write back to it.
        /// </summary>
        private bool selectAllFlag = false;

        public SelectPackages(Update[] updates)
        {
            log.Information("Initialize SelectPackages Screen");
            InitializeComponent();
            postInitialize();
            FillTable(updates);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.pbStepsImage = new System.Windows.Forms.PictureBox();
            this.tlbHelpText = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tckbSelectAll = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
            this.listView = new Velnelix.Gui.CustomControls.VelnelixListView();
            this.chTitle = new System.Windows.Forms.ColumnHeader();
            this.chVersion = new System.Windows.Forms.ColumnHeader();
            this.chSeverity = new System.Windows.Forms.ColumnHeader();
            this.chSize = new System.Windows.Forms.ColumnHeader();
            this.chSystems = new System.Windows.Forms.ColumnHeader();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.tbtReadme = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tbtLicense = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tlbCounter = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tbtNext = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbStepsImage
            // 
            this.pbStepsImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbStepsImage.Location = new System.Drawing.Point(0, 0);
            this.pbStepsImage.Name = "pbStepsImage";
            this.pbStepsImage.Size = new System.Drawing.Size(505, 45);
            this.pbStepsImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.pbStepsImage.TabStop = false;
            // 
            // tlbHelpText
            // 
            this.tlbHelpText.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlbHelpText.Location = new System.Drawing.Point(0, 45);
            this.tlbHelpText.Name = "tlbHelpText";
            this.tlbHelpText.Size = new System.Drawing.Size(505, 60);
            // 
            // tckbSelectAll
            // 
            this.tckbSelectAll.Dock = System.Windows.Forms.DockStyle.Top;
            this.tckbSelectAll.Location = new System.Drawing.Point(0, 105);
            this.tckbSelectAll.Name = "tckbSelectAll";
            this.tckbSelectAll.Size = new System.Drawing.Size(505, 24);
            this.tckbSelectAll.TabIndex = 0;
            this.tckbSelectAll.Text = "Select all";
            this.tckbSelectAll.Click += new EventHandler(tckbSelectAll_Click);
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.chTitle,
                this.chVersion,
                this.chSeverity,
                this.chSize,
                this.chSystems});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 129);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(505, 231);
            this.listView.TabIndex = 1;
            this.listView.ItemChecked += new ItemCheckedEventHandler(listView_ItemChecked);
            this.listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            // 
            // chTitle
            // 
            this.chTitle.Text = "Title";
            this.chTitle.Width = 200;
            // 
            // chVersion
            // 
            this.chVersion.Text = "Version";
            this.chVersion.Width = 70;
            // 
            // chSeverity
            // 
            this.chSeverity.Text = "Severity";
            this.chSeverity.Width = 90;
            // 
            // chSize
            // 
            this.chSize.Text = "Size";
            this.chSize.Width = 70;
            // 
            // chSystems
            // 
            this.chSystems.Text = "Systems";
            this.chSystems.Width = 120;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.tbtReadme);
            this.pnlButtons.Controls.Add(this.tbtLicense);
            this.pnlButtons.Controls.Add(this.tlbCounter);
            this.pnlButtons.Controls.Add(this.tbtNext);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 360);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(505, 40);
            this.pnlButtons.TabIndex = 2;
            // 
            // tbtReadme
            // 
            this.tbtReadme.Enabled = false;
            this.tbtReadme.Location = new System.Drawing.Point(0, 10);
            this.tbtReadme.Name = "tbtReadme";
            this.tbtReadme.TabIndex = 0;
            this.tbtReadme.Text = "Readme";
            this.tbtReadme.Click += new EventHandler(tbtReadme_Click);
            // 
            // tbtLicense
            // 
            this.tbtLicense.Enabled = false;
            this.tbtLicense.Location = new System.Drawing.Point(96, 10);
            this.tbtLicense.Name = "tbtLicense";
            this.tbtLicense.TabIndex = 1;
            this.tbtLicense.Text = "License";
            this.tbtLicense.Click += new EventHandler(tbtLicense_Click);
            // 
            // tlbCounter
            // 
            this.tlbCounter.Location = new System.Drawing.Point(192, 14);
            this.tlbCounter.Name = "tlbCounter";
            this.tlbCounter.Size = new System.Drawing.Size(200, 16);
            // 
            // tbtNext
            // 
            this.tbtNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbtNext.Enabled = false;
            this.tbtNext.Location = new System.Drawing.Point(416, 10);
            this.tbtNext.Name = "tbtNext";
            this.tbtNext.TabIndex = 3;
            this.tbtNext.Text = "Next";
            this.tbtNext.Click += new EventHandler(tbtNext_Click);
            // 
            // SelectPackages
            // 
            this.Controls.Add(this.listView);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.tckbSelectAll);
            this.Controls.Add(this.tlbHelpText);
            this.Controls.Add(this.pbStepsImage);
            this.Name = "SelectPackages";
            this.Size = new System.Drawing.Size(505, 400);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region IScreen - Implementation

        public GuiScreen Screen { get { return GuiScreen.SelectPackages; } }

        public UserControl Control { get { return this; } }

        public String Description { get { return ResourcesManager.TranslatedStrings.GetString("NP_GET_NEW_PACKAGES_TEXT"); } }

        #endregion

        #region Load and Translate GUI strings

        private void postInitialize()
        {
            log.Information("Postinitialize SelectPackages Screen");
            this.tlbHelpText.Font = ResourcesManager.PlainFont;
            this.tckbSelectAll.Font = ResourcesManager.PlainFont;
            this.tlbCounter.Font = ResourcesManager.PlainFont;
            this.tbtReadme.Font = ResourcesManager.PlainFont;
            this.tbtLicense.Font = ResourcesManager.PlainFont;
            this.tbtNext.Font = ResourcesManager.PlainFont;
            this.tlbHelpText.Text = ResourcesManager.GetString("SNP_STEP_DESC") + "\n\n" + ResourcesManager.GetString("SNP_ACTION_DESC");
            this.tckbSelectAll.Text = ResourcesManager.GetString("PKL_SELECT_ALL");
            this.tbtReadme.Text = ResourcesManager.GetString("README_TEXT");
            this.tbtLicense.Text = ResourcesManager.GetString("PKL_LICENSE_TEXT");
            this.tbtNext.Text = ResourcesManager.GetString("NEXT_TEXT");
            this.chTitle.Text = ResourcesManager.GetString("TABLE_TITLE_TEXT");
            this.chVersion.Text = ResourcesManager.GetString("TABLE_VERSION_TEXT");
            this.chSeverity.Text = ResourcesManager.GetString("TABLE_SEVERITY_TEXT");
            this.chSize.Text = ResourcesManager.GetString("TABLE_SIZE_TEXT");
            this.chSystems.Text = ResourcesManager.GetString("TABLE_TRIPLET_TEXT");

            //Size of the buttons, side by side from the left; Next stays at the right edge
            this.tbtReadme.Size = Tools.GetLineSize(tbtReadme);
            this.tbtLicense.Size = Tools.GetLineSize(tbtLicense);
            this.tbtNext.Size = Tools.GetLineSize(tbtNext);
            this.tbtLicense.Location = new Point(this.tbtReadme.Right + 10, this.tbtLicense.Top);
            this.tlbCounter.Location = new Point(this.tbtLicense.Right + 20, this.tlbCounter.Top);
            this.tbtNext.Location = new Point(this.pnlButtons.Width - this.tbtNext.Width - 5, this.tbtNext.Top);

            //Step Icon
            this.pbStepsImage.Image = ResourcesManager.Step2Of3;
            this.updateCounter();
        }

        /// <summary>
        /// One row a package, ticked; a null list shows an empty table.
        /// </summary>
        private void FillTable(Update[] updates)
        {
            this.listView.Items.Clear();
            if (updates == null)
            {
                return;
            }
            foreach (Update update in updates)
            {
                ListViewItem item = new ListViewItem();
                item.Tag = update;
                item.Text = update.Description;
                item.SubItems.Add(update.Version);
                item.SubItems.Add(GetSeverityString(update.Severity));
                item.SubItems.Add(Tools.GetBytesSize(update.Size));
                item.SubItems.Add(GetSystemsString(update));
                this.listView.Items.Add(item);
            }
            this.tckbSelectAll.Enabled = (updates.Length != 0);
        }

        private string GetSeverityString(SeverityType severity)
        {
            switch (severity)
            {
                case SeverityType.Critical:
                    return ResourcesManager.GetString("TABLE_CRITICAL_TEXT");
                case SeverityType.Recommended:
                    return ResourcesManager.GetString("TABLE_RECOMMENDED_TEXT");
                case SeverityType.Optional:
                    return ResourcesManager.GetString("TABLE_OPTIONAL_TEXT");
                default:
                    return ResourcesManager.GetString("TABLE_UNDEFINED_TEXT");
            }
        }

        /// <summary>
        /// The systems the package was found for, e.g. "2373-WIN7, 6072-WIN7".
        /// </summary>
        private string GetSystemsString(Update update)
        {
            ArrayList systems = new ArrayList();
            if (update.Triplets != null)
            {
                foreach (Triplet triplet in update.Triplets)
                {
                    systems.Add(triplet.ToString("-"));
                }
            }
            return String.Join(", ", systems.ToArray(typeof(string)) as string[]);
        }

        /// <summary>
        /// The ticked packages, in the order of the rows.
        /// </summary>
        private Update[] GetSelectedUpdates()
        {
            ArrayList selected = new ArrayList();
            foreach (ListViewItem item in this.listView.CheckedItems)
            {
                selected.Add(item.Tag);
            }
            return selected.ToArray(typeof(Update)) as Update[];
        }

        /// <summary>
        /// Shows how many packages are ticked and their size, and enables Next when there are any.
        /// </summary>
        private void updateCounter()
        {
            long size = 0;
            Update[] selected = GetSelectedUpdates();
            foreach (Update update in selected)
            {
                size += update.Size;
            }
            this.tlbCounter.Text = ResourcesManager.GetString("SELECTED_UPDATES_TEXT", selected.Length.ToString(), Tools.GetBytesSize(size));
            this.tlbCounter.Size = Tools.GetLineSize(tlbCounter);
            this.tbtNext.Enabled = (selected.Length != 0);
        }

        /// <summary>
        /// The highlighted package, whose readme and licence the buttons show; null when none is.
        /// </summary>
        private Update SelectedUpdate
        {
            get
            {
                if (this.listView.SelectedItems.Count == 0)
                {
                    return null;
                }
                return this.listView.SelectedItems[0].Tag as Update;
            }
        }

        #endregion

        #region Event Handlers

        void tckbSelectAll_Click(object sender, EventArgs e)
        {
            this.selectAllFlag = true;
            if (tckbSelectAll.Checked)
            {
                log.Information("SelectAll at SelectPackages");
                this.listView.CheckAll();
            }
            else
            {
                log.Information("UnSelectAll at SelectPackages");
                this.listView.UncheckAll();
            }
            this.selectAllFlag = false;
            this.updateCounter();
        }

        private void listView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!this.selectAllFlag)
            {
                // Select all is ticked only while every row is.
                this.tckbSelectAll.Checked = (this.listView.Items.Count != 0 && this.listView.CheckedItems.Count == this.listView.Items.Count);
                this.updateCounter();
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            Update update = this.SelectedUpdate;
            this.tbtReadme.Enabled = (update != null);
            this.tbtLicense.Enabled = (update != null && update.LicenseAvailable);
        }

        void tbtReadme_Click(object sender, EventArgs e)
        {
            if (this.SelectedUpdate != null)
            {
                log.Information("Showing the readme of " + this.SelectedUpdate.Name);
                GuiController.Instance.ShowDialogReadme(this.SelectedUpdate);
            }
        }

        void tbtLicense_Click(object sender, EventArgs e)
        {
            if (this.SelectedUpdate != null)
            {
                log.Information("Showing the license of " + this.SelectedUpdate.Name);
                GuiController.Instance.ShowDialogLicense(this.SelectedUpdate);
            }
        }

        /// <summary>
        /// Go to the licences and the download of the ticked packages
        /// </summary>
        void tbtNext_Click(object sender, EventArgs e)
        {
            Update[] selected = GetSelectedUpdates();
            if (selected.Length == 0)
            {
                log.Information("No Selected Packages to continue at SelectPackages Screen");
                GuiController.Instance.ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_NO_SELECTED_PACKAGES"), 2);
            }
            else
            {
                log.Information("Downloading " + selected.Length + " packages from SelectPackages Screen");
                GuiController.Instance.DownloadPackages(selected);
            }
        }

        #endregion
    }
}
