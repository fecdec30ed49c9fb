using System;
using System.Collections;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Dialog
{
    /// <summary>
    /// Shows what the content server answered for each system of the last search
    /// (GuiModel.RequestResponseResult).
    /// </summary>
    public class QuestResponseQueryResult : CustomControls.VelnelixDialog
    {
        private CustomControls.VelnelixButton btnOK;
        private CustomControls.VelnelixListView lvView;

        private System.Windows.Forms.ColumnHeader chSystem;
        private System.Windows.Forms.ColumnHeader chAnswer;

        private System.Windows.Forms.Panel panel1;

        public QuestResponseQueryResult()
        {
            this.InitializeComponent();
            SetNlsText();
            InsertResults(GuiModel.RequestResponseResult);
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
            this.chSystem = new System.Windows.Forms.ColumnHeader();
            this.chAnswer = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Size = new System.Drawing.Size(594, 39);
            this.masthead.Title = "Query results";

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
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chSystem, this.chAnswer });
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
            // chSystem
            // 
            this.chSystem.Text = "System";
            this.chSystem.Width = 150;
            // 
            // chAnswer
            // 
            this.chAnswer.Text = "Answer";
            this.chAnswer.Width = 420;
            // 
            // QuestResponseQueryResult
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(594, 372);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lvView);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "QuestResponseQueryResult";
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
            masthead.Title = ResourcesManager.GetString("SNP_QUERYRESULT_MASTHEAD_TEXT");
            btnOK.Text = ResourcesManager.GetString("OK_TEXT");
            btnOK.Font = ResourcesManager.PlainFont;

            lvView.Font = ResourcesManager.PlainFont;

            chSystem.Text = ResourcesManager.GetString("ASTS_SYSTEM");
            chAnswer.Text = ResourcesManager.GetString("SNP_QUERYRESULT_ANSWER_TEXT");
        }

        /// <summary>
        /// One row a system, "MTM-OS" for a Triplet key, with the server's answer; the rows are in
        /// the order of the systems.
        /// </summary>
        private void InsertResults(Hashtable results)
        {
            lvView.BeginUpdate();

            SortedList rows = new SortedList();
            foreach (DictionaryEntry result in results)
            {
                Triplet system = result.Key as Triplet;
                string text = (system != null) ? system.ToString("-") : Convert.ToString(result.Key);
                rows[text] = Convert.ToString(result.Value);
            }

            ListViewItem item;
            foreach (DictionaryEntry row in rows)
            {
                item = new ListViewItem();
                item.Text = (string)row.Key;
                item.SubItems.Add((string)row.Value);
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
