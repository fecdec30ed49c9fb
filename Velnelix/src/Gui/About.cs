using System;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;

namespace Velnelix.Gui
{
    /// <summary>
    /// The About dialog: the product name and version, as the installation recorded them in the
    /// registry.
    /// </summary>
    public class About : VelnelixDialog
    {
        private const int HMargin = 20;
        private const int VMargin = 15;

        /// <summary>
        /// One dialog is shared. It is created again only after it has been disposed.
        /// </summary>
        private static About instance = null;

        #region Screen components
        private VelnelixLabel tlbProductName;
        private VelnelixLabel tlbVersion;
        private VelnelixButton tbtOK;
        private System.ComponentModel.Container components = null;
        #endregion

        private About()
        {
            InitializeComponent();
            initialize();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the shared About dialog.
        /// </summary>
        public static About Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new About();
                }
                return instance;
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlbProductName = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbVersion = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tbtOK = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(360, 39);
            // 
            // tlbProductName
            // 
            this.tlbProductName.Location = new System.Drawing.Point(HMargin, 54);
            this.tlbProductName.Name = "tlbProductName";
            this.tlbProductName.Size = new System.Drawing.Size(320, 20);
            this.tlbProductName.TabIndex = 0;
            this.tlbProductName.Text = "<Product name>";
            // 
            // tlbVersion
            // 
            this.tlbVersion.Location = new System.Drawing.Point(HMargin, 80);
            this.tlbVersion.Name = "tlbVersion";
            this.tlbVersion.Size = new System.Drawing.Size(320, 20);
            this.tlbVersion.TabIndex = 1;
            this.tlbVersion.Text = "<Version>";
            // 
            // tbtOK
            // 
            this.tbtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.tbtOK.Location = new System.Drawing.Point(265, 110);
            this.tbtOK.Name = "tbtOK";
            this.tbtOK.Size = new System.Drawing.Size(75, 23);
            this.tbtOK.TabIndex = 2;
            this.tbtOK.Text = "<OK>";
            // 
            // About
            // 
            this.AcceptButton = this.tbtOK;
            this.CancelButton = this.tbtOK;
            this.ClientSize = new System.Drawing.Size(360, 150);
            this.Controls.Add(this.tlbProductName);
            this.Controls.Add(this.tlbVersion);
            this.Controls.Add(this.tbtOK);
            this.Name = "About";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets the texts, then stacks the labels and puts the button under them, aligned right.
        /// </summary>
        private void initialize()
        {
            this.masthead.Title = ResourcesManager.GetString("HM_ABOUT_TEXT");
            this.tlbProductName.Font = ResourcesManager.BoldFont;
            this.tlbProductName.Text = SettingsManager.SettingsManager.ProductName;
            this.tlbVersion.Text = ResourcesManager.GetString("ABOUT_VERSION_TEXT", SettingsManager.SettingsManager.Version);
            this.tbtOK.Text = ResourcesManager.GetString("OK_TEXT");

            int y = this.masthead.Height + VMargin;
            y += Tools.ArrangeItem(this.tlbProductName, y, 5);
            y += Tools.ArrangeItem(this.tlbVersion, y, VMargin);

            Size size = Tools.GetLineSize(this.tbtOK);
            this.tbtOK.Size = new Size(Math.Max(size.Width, 75), size.Height);
            this.tbtOK.Location = new Point(this.ClientSize.Width - HMargin - this.tbtOK.Width, y);

            this.ClientSize = new Size(this.ClientSize.Width, y + this.tbtOK.Height + VMargin);
            this.masthead.Size = new Size(this.ClientSize.Width, this.masthead.Height);
        }
    }
}
