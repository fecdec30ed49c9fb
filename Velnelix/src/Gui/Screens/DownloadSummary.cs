using System;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;
using Velnelix.Log;

using Telrevex.FileDownloader;
using Telrevex.Log;


namespace Velnelix.Gui.Screens
{
    /// <summary>
    /// Last screen of getting new packages: what was downloaded, with its download status.
    /// </summary>
    public class DownloadSummary : UserControl, IScreen
    {
        private ILogger log = LogManager.Logger;

        private Velnelix.Gui.CustomControls.VelnelixLabel tlbHeading;
        private Velnelix.Gui.CustomControls.VelnelixListView lvView;
        private System.Windows.Forms.ColumnHeader chTitle;
        private System.Windows.Forms.ColumnHeader chVersion;
        private System.Windows.Forms.ColumnHeader chStatus;
        private System.ComponentModel.Container components = null;

        public DownloadSummary(Update[] updates)
        {
            log.Information("Initialize DownloadSummary Screen");
            InitializeComponent();
            SetNlsText();
            InsertUpdates(updates);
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
            this.tlbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.lvView = new Velnelix.Gui.CustomControls.VelnelixListView();
            this.chTitle = new System.Windows.Forms.ColumnHeader();
            this.chVersion = new System.Windows.Forms.ColumnHeader();
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // tlbHeading
            // 
            this.tlbHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlbHeading.Location = new System.Drawing.Point(0, 0);
            this.tlbHeading.Name = "tlbHeading";
            this.tlbHeading.Padding = new System.Windows.Forms.Padding(0, 5, 5, 5);
            this.tlbHeading.Size = new System.Drawing.Size(505, 40);
            this.tlbHeading.TabIndex = 0;
            // 
            // lvView
            // 
            this.lvView.CheckBoxes = false;
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.chTitle,
                this.chVersion,
                this.chStatus});
            this.lvView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvView.Location = new System.Drawing.Point(0, 40);
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(505, 360);
            this.lvView.TabIndex = 1;
            // 
            // chTitle
            // 
            this.chTitle.Text = "Title";
            this.chTitle.Width = 260;
            // 
            // chVersion
            // 
            this.chVersion.Text = "Version";
            this.chVersion.Width = 80;
            // 
            // chStatus
            // 
            this.chStatus.Text = "Status";
            this.chStatus.Width = 160;
            // 
            // DownloadSummary
            // 
            this.Controls.Add(this.lvView);
            this.Controls.Add(this.tlbHeading);
            this.Name = "DownloadSummary";
            this.Size = new System.Drawing.Size(505, 400);
            this.ResumeLayout(false);
        }
        #endregion

        #region IScreen Members

        public GuiScreen Screen
        {
            get { return GuiScreen.DownloadSummary; }
        }

        public UserControl Control
        {
            get { return this; }
        }

        public string Description
        {
            get { return ResourcesManager.TranslatedStrings.GetString("NP_GET_NEW_PACKAGES_TEXT"); }
        }

        #endregion

        #region Nls
        private void SetNlsText()
        {
            this.tlbHeading.Font = ResourcesManager.PlainFont;
            this.tlbHeading.Text = ResourcesManager.GetString("SD_HEADING_TEXT");
            this.chTitle.Text = ResourcesManager.GetString("TABLE_TITLE_TEXT");
            this.chVersion.Text = ResourcesManager.GetString("TABLE_VERSION_TEXT");
            this.chStatus.Text = ResourcesManager.GetString("TABLE_STATUS_TEXT");
        }
        #endregion

        /// <summary>
        /// One row a package with its download status; failed rows are in bold italic.
        /// </summary>
        private void InsertUpdates(Update[] updates)
        {
            this.lvView.BeginUpdate();
            foreach (Update update in updates)
            {
                ListViewItem item = new ListViewItem();
                item.Tag = update;
                item.Text = update.Description;
                item.SubItems.Add(update.Version);
                switch (update.StatusDownload)
                {
                    case DownloadStatus.Downloaded:
                        item.SubItems.Add(ResourcesManager.GetString("SD_SUCCESSFULL"));
                        break;
                    case DownloadStatus.AlreadyDownloaded:
                        item.SubItems.Add(ResourcesManager.GetString("SD_ALREADY_DOWNLOADED"));
                        break;
                    default:
                        item.SubItems.Add(ResourcesManager.GetString("SD_FAILED"));
                        item.Font = new Font(this.lvView.Font, FontStyle.Bold | FontStyle.Italic);
                        break;
                }
                this.lvView.Items.Add(item);
            }
            this.lvView.EndUpdate();
        }
    }
}
