using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Dialog
{
    /// <summary>
    /// The download history: the packages the program downloaded into the repository, from
    /// HistoryDB, newest first.
    /// </summary>
    public class DownloadHistory : CustomControls.VelnelixDialog
    {
        private CustomControls.VelnelixButton btnOK;
        private CustomControls.VelnelixListView lvView;

        private System.Windows.Forms.ColumnHeader chDate;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.ColumnHeader chVersion;
        private System.Windows.Forms.ColumnHeader chStatus;

        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// The title goes into the masthead; a package downloaded in full shows successText as its
        /// status, any other shows the status recorded.
        /// </summary>
        public DownloadHistory(string successText, string title, List<string[]> entries)
        {
            this.InitializeComponent();
            SetNlsText(title);
            InsertEntries(successText, entries);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// Don't modify the contents of this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.lvView = new Velnelix.Gui.CustomControls.VelnelixListView();
            this.chDate = new System.Windows.Forms.ColumnHeader();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chVersion = new System.Windows.Forms.ColumnHeader();
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Size = new System.Drawing.Size(594, 39);
            this.masthead.Title = "Download history";

            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 332);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(594, 40);
            this.panel1.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(252, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lvView
            // 
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chDate, this.chName, this.chVersion, this.chStatus });
            this.lvView.CheckBoxes = false;
            this.lvView.FullRowSelect = true;
            this.lvView.GridLines = true;
            this.lvView.Location = new System.Drawing.Point(0, 45);
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(594, 287);
            this.lvView.TabIndex = 2;
            this.lvView.UseCompatibleStateImageBehavior = false;
            this.lvView.View = System.Windows.Forms.View.Details;
            // 
            // chDate
            // 
            this.chDate.Text = "Date and time";
            this.chDate.Width = 170;
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 150;
            // 
            // chVersion
            // 
            this.chVersion.Text = "Version";
            this.chVersion.Width = 100;
            // 
            // chStatus
            // 
            this.chStatus.Text = "Status";
            this.chStatus.Width = 150;
            // 
            // DownloadHistory
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(594, 372);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lvView);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "DownloadHistory";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.SetChildIndex(this.lvView, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void SetNlsText(string title)
        {
            masthead.Title = title;
            btnOK.Text = ResourcesManager.GetString("OK_TEXT");
            btnOK.Font = ResourcesManager.PlainFont;

            lvView.Font = ResourcesManager.PlainFont;

            chDate.Text = ResourcesManager.GetString("EH_COLUMN_DATETIME_TEXT");
            chName.Text = ResourcesManager.GetString("TABLE_NAME_TEXT");
            chVersion.Text = ResourcesManager.GetString("TABLE_VERSION_TEXT");
            chStatus.Text = ResourcesManager.GetString("EH_COLUMN_STATUS_TEXT");
        }

        /// <summary>
        /// One row a download: date, id, version and status (HistoryDB.GetAllEntries order).
        /// </summary>
        private void InsertEntries(string successText, List<string[]> entries)
        {
            lvView.BeginUpdate();

            ListViewItem item;
            DateTime date;
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                string[] entry = entries[i];
                item = new ListViewItem();
                item.Text = DateTime.TryParse(entry[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date.ToString() : entry[0];
                item.SubItems.Add(entry[1]);
                item.SubItems.Add(entry[3]);
                item.SubItems.Add(entry[4] == Telrevex.FileDownloader.DownloadStatus.Downloaded.ToString() ? successText : entry[4]);
                lvView.Items.Add(item);
            }

            lvView.EndUpdate();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
