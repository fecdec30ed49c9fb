using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Dialog
{
    /// <summary>
    /// The details of a package: one row a property of the update and its descriptor. The status
    /// is a repository's, so it shows only for a package of the repository (Quest); a package
    /// about to be imported (Local) has none yet.
    /// </summary>
    public class Information : CustomControls.VelnelixDialog
    {
        private CustomControls.VelnelixButton btnOK;
        private CustomControls.VelnelixListView lvView;

        private System.Windows.Forms.ColumnHeader chProperty;
        private System.Windows.Forms.ColumnHeader chValue;

        private System.Windows.Forms.Panel panel1;

        public Information(Update update, UpdateOriginType type)
        {
            this.InitializeComponent();
            SetNlsText();
            InsertDetails(update, type);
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
            this.chProperty = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Size = new System.Drawing.Size(594, 39);
            this.masthead.Title = "Details";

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
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chProperty, this.chValue });
            this.lvView.CheckBoxes = false;
            this.lvView.FullRowSelect = true;
            this.lvView.GridLines = true;
            this.lvView.Location = new System.Drawing.Point(0, 45);
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(594, 287);
            this.lvView.SorterEnable = false;
            this.lvView.ListViewItemSorter = null;
            this.lvView.TabIndex = 2;
            this.lvView.UseCompatibleStateImageBehavior = false;
            this.lvView.View = System.Windows.Forms.View.Details;
            // 
            // chProperty
            // 
            this.chProperty.Text = "";
            this.chProperty.Width = 150;
            // 
            // chValue
            // 
            this.chValue.Text = "";
            this.chValue.Width = 420;
            // 
            // Information
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(594, 372);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lvView);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "Information";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.SetChildIndex(this.lvView, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void SetNlsText()
        {
            masthead.Title = ResourcesManager.GetString("PKL_DETAILS_TEXT");
            btnOK.Text = ResourcesManager.GetString("OK_TEXT");
            btnOK.Font = ResourcesManager.PlainFont;

            lvView.Font = ResourcesManager.PlainFont;
        }

        /// <summary>
        /// The rows, in the order of the package view's columns; a property the descriptor leaves
        /// out shows as undefined.
        /// </summary>
        private void InsertDetails(Update update, UpdateOriginType type)
        {
            lvView.BeginUpdate();

            AddRow("TABLE_NAME_TEXT", update.Id);
            AddRow("TABLE_TITLE_TEXT", update.Description);
            AddRow("TABLE_VERSION_TEXT", update.Version);
            if (update.Package != null)
            {
                AddRow("INFO_VENDOR_TEXT", (update.Package.Vendor == null) ? null : update.Package.Vendor.VendorValue);
                AddRow("INFO_RELEASE_DATE_TEXT", (update.Package.ReleaseDate == null) ? null : update.Package.ReleaseDate.Date.ToShortDateString());
                AddRow("TABLE_REBOOT_TYPE_TEXT", (update.Package.Reboot == null) ? null : update.Package.Reboot.Type.ToString());
                AddRow("TABLE_SEVERITY_TEXT", (update.Package.Severity == null) ? null : update.Package.Severity.Type.ToString());
            }
            AddRow("INFO_SIZE_TEXT", ResourcesManager.GetString("BYTES_TEXT", update.Size.ToString()));
            AddRow("TABLE_LICENSE_TEXT", update.DisplayLicense.ToString());
            if (type == UpdateOriginType.Quest)
            {
                AddRow("TABLE_STATUS_TEXT", update.Status.ToString());
            }

            List<string> systems = new List<string>();
            if (update.Triplets != null)
            {
                foreach (Triplet triplet in update.Triplets)
                {
                    systems.Add(triplet.ToSystem() + " " + triplet.OS);
                }
            }
            AddRow("TABLE_MT_TEXT", (systems.Count == 0) ? ResourcesManager.GetString("UNASSIGNED_TEXT") : String.Join(", ", systems.ToArray()));

            lvView.EndUpdate();
        }

        private void AddRow(string key, string value)
        {
            ListViewItem item = new ListViewItem();
            item.Text = ResourcesManager.GetString(key);
            item.SubItems.Add(String.IsNullOrEmpty(value) ? ResourcesManager.GetString("TABLE_UNDEFINED_TEXT") : value);
            lvView.Items.Add(item);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
