/*
 * Shows a read-only dialog listing past export runs, one row per entry, with their time, status,
 * source, target and subfolder. The constructor builds the designer controls, swaps their
 * placeholder captions for localized text from ResourcesManager, then fills the list. Failed runs
 * get a failure text, plus a reason when the status matches one known value, and a bold italic
 * font. The OK button only closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Velnelix.DBs;
using Velnelix.Beans;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Dialog
{
    /// <summary>
    /// Reuses the masthead from VelnelixDialog as the dialog's title bar.
    /// </summary>
    public class ExportHistory : CustomControls.VelnelixDialog
    {
        private CustomControls.VelnelixButton btnOK;
        private CustomControls.VelnelixListView lvView;

        /// <summary>
        /// Headers in display order. InsertEntries adds each row's sub-items in this same order, so
        /// adding or reordering a column means changing both.
        /// </summary>
        private System.Windows.Forms.ColumnHeader chDate;
        private System.Windows.Forms.ColumnHeader chStatus;
        private System.Windows.Forms.ColumnHeader chSource;
        private System.Windows.Forms.ColumnHeader chTarget;
        private System.Windows.Forms.ColumnHeader chFolder;

        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// An empty list leaves the table empty, and a null list makes the foreach in InsertEntries
        /// throw.
        /// </summary>
        public ExportHistory(List<ExportHistoryEntry> entries)
        {
            this.InitializeComponent();
            SetNlsText();
            // Runs after InitializeComponent because lvView and its columns must exist before rows
            // are added.
            InsertEntries(entries);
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
            this.chStatus = new System.Windows.Forms.ColumnHeader();
            this.chSource = new System.Windows.Forms.ColumnHeader();
            this.chTarget = new System.Windows.Forms.ColumnHeader();
            this.chFolder = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Size = new System.Drawing.Size(794, 39);
            this.masthead.Title = "Export history";
            
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 532);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(794, 40);
            this.panel1.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnOK.Location = new System.Drawing.Point(352, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 28);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lvView
            // 
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chDate, this.chStatus, this.chSource, this.chTarget, this.chFolder });
            this.lvView.CheckBoxes = false;
            this.lvView.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lvView.FullRowSelect = true;
            this.lvView.GridLines = true;
            this.lvView.Location = new System.Drawing.Point(0, 45);
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(794, 487);
            this.lvView.SorterEnable = true;
            this.lvView.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.lvView.TabIndex = 2;
            this.lvView.UseCompatibleStateImageBehavior = false;
            this.lvView.View = System.Windows.Forms.View.Details;
            // 
            // chDate
            // 
            this.chDate.Text = "Exported Time";
            this.chDate.Width = 125;
            // 
            // chStatus
            // 
            this.chStatus.Text = "Status";
            this.chStatus.Width = 150;
            // 
            // chSource
            // 
            this.chSource.Text = "Source Location";
            this.chSource.Width = 125;
            // 
            // chTarget
            // 
            this.chTarget.Text = "Target Location";
            this.chTarget.Width = 200;
            // 
            // chFolder
            // 
            this.chFolder.Text = "Subfolder Name";
            this.chFolder.Width = 400;
           
            // 
            // ExportHistory
            // 
            this.ClientSize = new System.Drawing.Size(794, 572);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lvView);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ExportHistory";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.lvView, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void SetNlsText()
        {
            // Overwrites the English title set in InitializeComponent.
            masthead.Title = ResourcesManager.GetString("MASTHEAD_EXPORT_HISTORY_TEXT");
            btnOK.Text = ResourcesManager.GetString("OK_TEXT");

            // Set before InsertEntries adds rows, so the rows are created under the localized
            // plain font.
            lvView.Font = ResourcesManager.PlainFont;

            chDate.Text = ResourcesManager.GetString("EH_COLUMN_DATETIME_TEXT");
            chStatus.Text = ResourcesManager.GetString("EH_COLUMN_STATUS_TEXT");
            chSource.Text = ResourcesManager.GetString("EH_COLUMN_SOURCE_TEXT");
            chTarget.Text = ResourcesManager.GetString("EH_COLUMN_TARGET_TEXT");
            chFolder.Text = ResourcesManager.GetString("EH_COLUMN_SUBFOLDER_TEXT");
        }

        private void InsertEntries(List<ExportHistoryEntry> entries)
        {
            // BeginUpdate and EndUpdate keep the list from redrawing after each added row.
            lvView.BeginUpdate();

            ListViewItem item;
            string msg;

            // Rows are added in list order; the list view's own sorter decides the order shown.
            foreach (ExportHistoryEntry entry in entries)
            {
                item = new ListViewItem();

                // The sortable year-first format lets the descending text sort put the newest runs
                // first.
                item.Text = entry.ExportedTime.ToString("yyyy-MM-dd HH:mm:ss");

                // Successful is matched exactly, and the other statuses are treated as flags that
                // include ExtractFailed. An entry that matches neither branch gets no status
                // sub-item, so its locations shift one column left.
                if (entry.Status == ExportStatus.Successful)
                {
                    item.SubItems.Add(ResourcesManager.GetString("ER_SUCCESSFUL_TEXT"));
                }
                else if ((entry.Status & ExportStatus.ExtractFailed) != 0)
                {
                    // Reset for each failed entry, so a status with no matching case leaves it
                    // empty instead of carrying over the previous row's reason.
                    msg = string.Empty;
                    // Switches on the whole value, so a status that combines several flags matches
                    // no case and shows only the generic failed text.
                    switch (entry.Status)
                    {
                        // Only values that include the ExtractFailed bit get past the guard above,
                        // so a case here can match only if its value contains that bit.
                        case ExportStatus.CommandNotFound:
                            msg = ResourcesManager.GetString("ER_COMMAND_NOT_FOUND_TEXT");
                            break;
                        case ExportStatus.NotEnoughSpace:
                            msg = ResourcesManager.GetString("ER_NOT_ENOUGH_SPACE_TEXT");
                            break;
                        case ExportStatus.NotSupportedType:
                            msg = ResourcesManager.GetString("ER_NOT_SUPPORTED_TYPE_TEXT");
                            break;
                        case ExportStatus.PathTooLong:
                            msg = ResourcesManager.GetString("ER_PATH_TOO_LONG_TEXT");
                            break;
                        case ExportStatus.ExtractFailed:
                            msg = ResourcesManager.GetString("ER_EXTRACT_FAILED_TEXT");
                            break;
                    }

                    // When msg is empty, the cell ends in a trailing space after the failed text.
                    item.SubItems.Add(ResourcesManager.GetString("ER_FAILED_TEXT") + " " + msg);
                    // Failed rows are shown in bold italic so they stand out in the list.
                    item.Font = new Font(item.Font, FontStyle.Bold | FontStyle.Italic);
                }

                // Added after the optional status cell, in the order of chSource, chTarget and
                // chFolder.
                item.SubItems.Add(entry.SourceLocation);
                item.SubItems.Add(entry.TargetLocation);
                item.SubItems.Add(entry.FolderName);

                lvView.Items.Add(item);
            }

            lvView.EndUpdate();
        }

        /// <summary>
        /// Closing is the only action here: the list is not changed and nothing is returned.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
