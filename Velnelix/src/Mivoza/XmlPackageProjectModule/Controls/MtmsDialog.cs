/*
 * A modal picker that lists string entries in a one-column ListView and lets the user select one
 * or more of them, or add a new one. Entries come from Tools.GetMTMs at startup and again whenever
 * Tools.UpdateValues is raised, and from NewValueDialog. Every addition passes through addMTM,
 * which skips blanks and duplicates. After ShowDialog returns, callers read the chosen entries
 * from selectedMTMs or every entry from MTMs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telrevex.Nls;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
    /// <summary>
    /// Summary description for Mtms.
    /// </summary>
    public class MtmsDialog : Form
    { 
        #region Controls
        private ListView tlsbMtms;
        private VelnelixButton tbtNew;
        private VelnelixButton tbtOk;
        private VelnelixButton tbtCancel;
        #endregion
        private Container components;
        
        //Nls texts
        StringRepository transTexts = Resources.TranslatedTexts;

        #region Constructor
        public MtmsDialog()
        {
            InitializeComponent();
            initialize();
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Tears down the form; the event handler is detached only on an explicit dispose, not from
        /// a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Removes the handler attached in initialize, so later UpdateValues raises no
                // longer call into this disposed form.
                Tools.UpdateValues -= new UpdateValues(updateSupportedSystems);
            }
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlsbMtms = new ListView();
            this.tbtNew = new VelnelixButton();
            this.tbtOk = new VelnelixButton();
            this.tbtCancel = new VelnelixButton();

            this.SuspendLayout();

            //tlsbMtms
            this.tlsbMtms.Anchor = (AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right);
            this.tlsbMtms.Location = new System.Drawing.Point(5, 10);
            this.tlsbMtms.Name = "tlsbMtms";
            this.tlsbMtms.View = System.Windows.Forms.View.Details;
            this.tlsbMtms.FullRowSelect = true;
            this.tlsbMtms.Columns.Add("", 270, HorizontalAlignment.Left);
            this.tlsbMtms.HeaderStyle = ColumnHeaderStyle.None;
            this.tlsbMtms.Size = new System.Drawing.Size(274, 199);
            this.tlsbMtms.TabIndex = 0;
            this.tlsbMtms.SelectedIndexChanged += new System.EventHandler(this.tlsbMtms_SelectedIndexChanged);
            //tbtNew
            this.tbtNew.Location = new System.Drawing.Point(24, 224);
            this.tbtNew.Name = "tbtNew";
            this.tbtNew.Size = new System.Drawing.Size(80,23);
            this.tbtNew.TabIndex = 1;
            this.tbtNew.Text = "New";
            this.tbtNew.Click += new System.EventHandler(this.tbtNew_Click);
            //tbtOk
            this.tbtOk.Enabled = false;
            this.tbtOk.Location = new System.Drawing.Point(112, 224);
            this.tbtOk.Name = "tbtOk";
            this.tbtOk.Size = new System.Drawing.Size(80, 23);
            this.tbtOk.TabIndex = 2;
            this.tbtOk.Text = "Ok";
            this.tbtOk.Click += new System.EventHandler(this.tbtOk_Click);
            //tbtCancel
            this.tbtCancel.Location = new System.Drawing.Point(200, 224);
            this.tbtCancel.Name = "tbtCancel";
            this.tbtCancel.Size = new System.Drawing.Size(80, 23);
            this.tbtCancel.TabIndex = 3;
            this.tbtCancel.Text = "Cancel";
            this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);

            //Mtms
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(288, 254);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                        this.tbtCancel,
                                                                        this.tbtOk,
                                                                        this.tbtNew,
                                                                        this.tlsbMtms});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MtmsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Tvpb";
            this.ResumeLayout(false);
        }
        #endregion
        #region Propertys
        public string[] selectedMTMs
        {
            get
            {
                // Texts of the selected rows, in the ListView's selection order; an empty array
                // when nothing is selected.
                string[] MTMs = new string[this.tlsbMtms.SelectedItems.Count];
                for(int i=0; i<MTMs.Length; i++)
                {
                    MTMs[i] = this.tlsbMtms.SelectedItems[i].Text;
                }
                
                return MTMs;
            }
        }
        public string[] MTMs
        {
            get
            {
                string[] MTMs = new string[this.tlsbMtms.Items.Count];
                for(int i=0; i<MTMs.Length; i++)
                {
                    MTMs[i] = this.tlsbMtms.Items[i].Text;
                }

                return MTMs;
            }
        }
        /// <summary>
        /// Gives callers the ListView itself; items added through it skip addMTM's blank and
        /// duplicate checks.
        /// </summary>
        public ListView TlsbMtms
        {
            get
            {
                return this.tlsbMtms;
            }
        }
        #endregion
        #region ShowDialog
        /// <summary>
        /// Hides Form.ShowDialog with 'new', so this version runs only when called through an
        /// MtmsDialog reference. It re-centers on the parent before showing.
        /// </summary>
        new public DialogResult ShowDialog(IWin32Window owner)
        {
            this.CenterToParent();
            return base.ShowDialog(owner);
        }
        #endregion
        #region initialize
        private void initialize()
        {
            this.Icon = ResourcesManager.AppIcon;
            this.CenterToParent();

            //Set my events handlers
            Tools.UpdateValues += new UpdateValues(updateSupportedSystems);
            //
            //Set components texts
            this.setComponentsTexts();
            // Fills the list once now; later calls come only from UpdateValues.
            this.updateSupportedSystems();
        }
        #endregion
        #region setComponentsTexts
        private void setComponentsTexts()
        {
            // Replaces the literal captions set in InitializeComponent with translated texts.
            this.Text = this.transTexts["SS_SELECT_SUPPORTED_SYSTEM_TEXT"];
            this.tbtNew.Text = this.transTexts["SS_NEW_TEXT"];
            this.tbtOk.Text = this.transTexts["OK_TEXT"];
            this.tbtCancel.Text = this.transTexts["CANCEL_TEXT"]; 
        }
        #endregion
        #region updateSupportedSystems
        private void updateSupportedSystems()
        {
            // Existing rows are never removed or reordered here; only values not already listed
            // are appended.
            string[] MTMs = Tools.GetMTMs();
            foreach(string MTM in MTMs)
            {
                this.addMTM(MTM);
            }
        }
        #endregion
        #region addMTM
        private void addMTM(string mtm)
        {
            // Null, empty and whitespace-only values are ignored.
            if (mtm != null && mtm.Trim().Length > 0)
            {
                if (this.tlsbMtms.Items.Count > 0)
                {
                    bool exitForeach = false;

                    for (int i = 0; i < this.tlsbMtms.Items.Count; i++)
                    {
                        // Compares trimmed texts, so " A " and "A" count as duplicates, while the
                        // stored text keeps its spaces as given.
                        if (this.tlsbMtms.Items[i].Text.Trim() == mtm.Trim())
                        {
                            exitForeach = true;
                            break;
                        }
                    }

                    if (exitForeach == false)
                    {
                        ListViewItem item = new ListViewItem();
                        item.Text = mtm;
                        this.tlsbMtms.Items.Add(item);
                    }
                }
                else
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = mtm;
                    this.tlsbMtms.Items.Add(item);
                }

            }
        }
        #endregion
        #region tbtNew_Click
        private void tbtNew_Click(object sender, EventArgs e)
        {
            // The new entry is added only when the user confirms with OK; the dialog is disposed
            // either way.
            NewValueDialog frmDlg = new NewValueDialog();
            DialogResult result = frmDlg.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                this.addMTM(frmDlg.MTM);
                this.tlsbMtms.Focus();
            }
            frmDlg.Dispose();
        }
        #endregion
        #region tbtOk_Click
        private void tbtOk_Click(object sender, EventArgs e)
        {
            // In a modal dialog, setting DialogResult ends ShowDialog and returns this value. The
            // form is hidden, not disposed, so the caller can still read selectedMTMs.
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
        #endregion
        #region tbtCancel_Click
        private void tbtCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
        #endregion
        #region tlsbMtms_SelectedIndexChanged
        private void tlsbMtms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ok starts disabled in InitializeComponent and becomes clickable only while at least
            // one row is selected.
            this.tbtOk.Enabled = (this.tlsbMtms.SelectedItems.Count > 0);
        }
        #endregion
    }
}
