using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Gui.CustomControls
{
    /// <summary>
    /// The banner at the top of the main frame and of the dialogs. It shows a title in light
    /// text; the owner sets the dark BackColor.
    /// </summary>
    public class Masthead : UserControl
    {
        private const int LeftMargin = 12;

        private System.ComponentModel.Container components = null;
        private Label tlbTitle;

        public Masthead()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlbTitle = new Label();
            this.SuspendLayout();
            // 
            // tlbTitle
            // 
            this.tlbTitle.BackColor = System.Drawing.Color.Transparent;
            this.tlbTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlbTitle.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            this.tlbTitle.ForeColor = System.Drawing.Color.White;
            this.tlbTitle.Location = new System.Drawing.Point(0, 0);
            this.tlbTitle.Name = "tlbTitle";
            this.tlbTitle.Padding = new System.Windows.Forms.Padding(LeftMargin, 0, 0, 0);
            this.tlbTitle.Size = new System.Drawing.Size(300, 39);
            this.tlbTitle.TabIndex = 0;
            this.tlbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tlbTitle.UseMnemonic = false;
            // 
            // Masthead
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.tlbTitle);
            this.Name = "Masthead";
            this.Size = new System.Drawing.Size(300, 39);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Gets or sets the title shown in the banner. It is also the accessible name, so screen
        /// readers announce it.
        /// </summary>
        public string Title
        {
            get { return this.tlbTitle.Text; }
            set
            {
                this.tlbTitle.Text = value;
                this.AccessibleName = value;
            }
        }
    }
}
