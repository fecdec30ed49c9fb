/*
 * Shows a topmost dialog with a read-only license text that the user must accept or decline. The
 * constructor stores the text and builds the controls. postInitialize then swaps the designer
 * captions for translated strings and calls AdjustComponents, which sizes and stacks the controls
 * from the system menu font. The Accept and Decline buttons set ReturnCode and close the dialog,
 * and the checkbox mirrors itself into ApplyAll. The caller reads both properties after the dialog
 * closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Telrevex.Log;
using Velnelix.Gui;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;
using Velnelix.Log;

namespace Velnelix.Gui.Dialog
{
    public class LicenseNotice : VelnelixDialog
    {

        private VelnelixLabel tlbDescription;

        private VelnelixLabel tlAction;
        private VelnelixRichTextBox ttrbLicense;
        private VelnelixLabel tlInstruct;
        private VelnelixCheckBox tchkbDoNotShow;
        private VelnelixButton tbAccept;
        private VelnelixButton tbDecline;
        /// <summary>
        /// Always equals the checkbox state, because the CheckedChanged handler copies Checked into
        /// it.
        /// </summary>
        private bool applyAll = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private ILogger log = Velnelix.Log.LogManager.Logger;
        /// <summary>
        /// Holds the text passed to the constructor until postInitialize copies it into the rich
        /// text box.
        /// </summary>
        private string license = "";

        /// <summary>
        /// Stays None when the dialog is closed by any means other than the two buttons.
        /// </summary>
        private LicenseResponse returnCode = LicenseResponse.None;

        public LicenseNotice(string l)
            : base()
        {
            // The license must be stored before postInitialize runs, because that method copies
            // this field into the text box.
            this.license = l;
            InitializeComponent();
            // This runs after InitializeComponent because it writes to controls that
            // InitializeComponent creates.
            postInitialize();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlbDescription = new VelnelixLabel();
            this.tlAction = new VelnelixLabel();
            this.ttrbLicense = new VelnelixRichTextBox();
            this.tlInstruct = new VelnelixLabel();
            this.tchkbDoNotShow = new VelnelixCheckBox();
            this.tbAccept = new VelnelixButton();
            this.tbDecline = new VelnelixButton();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(440, 39);
            this.masthead.Title = ResourcesManager.GetString("LN_LICENSE_NOTICE");
            // 
            // tlbDescription
            // 
            this.tlbDescription.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.tlbDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tlbDescription.Location = new System.Drawing.Point(8, 40);
            this.tlbDescription.Name = "tlbDescription";
            this.tlbDescription.Size = new System.Drawing.Size(88, 24);
            this.tlbDescription.TabIndex = 2;
            this.tlbDescription.Text = "License Notice";
            this.tlbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlAction
            // 
            this.tlAction.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.tlAction.Location = new System.Drawing.Point(8, 72);
            this.tlAction.Name = "tlAction";
            this.tlAction.Size = new System.Drawing.Size(416, 40);
            this.tlAction.TabIndex = 3;
            this.tlAction.Text = "In order to download packages or install packages you must indicate that you acce" +
                "pt the terms of the License Notice below.";
            // 
            // ttrbLicense
            // 
            this.ttrbLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.ttrbLicense.Location = new System.Drawing.Point(8, 120);
            this.ttrbLicense.Name = "ttrbLicense";
            this.ttrbLicense.ReadOnly = true;
            this.ttrbLicense.TabIndex = 4;
            this.ttrbLicense.Text = "";
            // 
            // tlInstruct
            // 
            this.tlInstruct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tlInstruct.Location = new System.Drawing.Point(8, 368);
            this.tlInstruct.Name = "tlInstruct";
            this.tlInstruct.Size = new System.Drawing.Size(416, 32);
            this.tlInstruct.TabIndex = 5;
            this.tlInstruct.Text = "Indicate by clicking on the appropriate button below whether you accept or decli" +
                "ne the terms of this License Notice.";
            // 
            // tchkbDoNotShow
            // 
            this.tchkbDoNotShow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tchkbDoNotShow.Location = new System.Drawing.Point(8, 408);
            this.tchkbDoNotShow.Name = "tchkbDoNotShow";
            this.tchkbDoNotShow.Size = new System.Drawing.Size(416, 32);
            this.tchkbDoNotShow.TabIndex = 6;
            this.tchkbDoNotShow.Text = "I agree to this License Notice for all future packages. Do not show me this Licen" +
                "se Notice again.";
            this.tchkbDoNotShow.CheckedChanged += new System.EventHandler(tchkbDoNotShow_CheckedChanged);
            // 
            // tbAccept
            // 
            this.tbAccept.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.tbAccept.Location = new System.Drawing.Point(240, 448);
            this.tbAccept.Name = "tbAccept";
            this.tbAccept.TabIndex = 7;
            this.tbAccept.Text = "Accept";
            this.tbAccept.Click += new System.EventHandler(tbAccept_Click);
            // 
            // tbDecline
            // 
            this.tbDecline.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.tbDecline.Location = new System.Drawing.Point(328, 448);
            this.tbDecline.Name = "tbDecline";
            this.tbDecline.TabIndex = 8;
            this.tbDecline.Text = "Decline";
            this.tbDecline.Click += new System.EventHandler(tbDecline_Click);
            // 
            // LicenseNotice
            // 
            this.ClientSize = new System.Drawing.Size(432, 478);
            this.Controls.Add(this.tbDecline);
            this.Controls.Add(this.tbAccept);
            this.Controls.Add(this.tchkbDoNotShow);
            this.Controls.Add(this.tlInstruct);
            this.Controls.Add(this.ttrbLicense);
            this.Controls.Add(this.tlAction);
            this.Controls.Add(this.tlbDescription);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "LicenseNotice";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.tlbDescription, 0);
            this.Controls.SetChildIndex(this.tlAction, 0);
            this.Controls.SetChildIndex(this.ttrbLicense, 0);
            this.Controls.SetChildIndex(this.tlInstruct, 0);
            this.Controls.SetChildIndex(this.tchkbDoNotShow, 0);
            this.Controls.SetChildIndex(this.tbAccept, 0);
            this.Controls.SetChildIndex(this.tbDecline, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.ResumeLayout(false);
            this.CenterToScreen();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.SizeChanged += new EventHandler(AdjustSize);

        }
        #endregion

        #region properties
        /// <summary>
        /// Set to Accept or Decline by the button handlers just before Close, so it is valid once
        /// the dialog has closed.
        /// </summary>
        public LicenseResponse ReturnCode
        {
            get
            {
                return returnCode;
            }
            set
            {
                returnCode = value;
            }
        }
        public bool ApplyAll
        {
            get
            {
                return applyAll;
            }
            set
            {
                applyAll = value;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sets data in managed objects
        /// </summary>
        private void postInitialize()
        {
            // The translated captions replace the designer text before AdjustComponents runs,
            // because the layout measures the final text.
            this.tbDecline.Text = ResourcesManager.TranslatedStrings.GetString("LN_DECLINE");
            this.tbAccept.Text = ResourcesManager.TranslatedStrings.GetString("LN_ACCEPT");
            this.tchkbDoNotShow.Text = ResourcesManager.TranslatedStrings.GetString("LN_DO_NOT_SHOW");
            this.tlInstruct.Text = ResourcesManager.TranslatedStrings.GetString("LN_INSTRUC");
            this.tlAction.Text = ResourcesManager.TranslatedStrings.GetString("LN_ACTION");
            this.tlbDescription.Text = ResourcesManager.TranslatedStrings.GetString("LN_LICENSE_NOTICE");
            this.ttrbLicense.Text = this.license;
            this.AdjustComponents();
        }
        /// <summary>
        /// Runs on every SizeChanged. AdjustComponents then sets Width and Height again, so the
        /// dialog returns to its font-based size.
        /// </summary>
        private void AdjustSize(object sender, EventArgs args)
        {
            this.AdjustComponents();
        }
        // added this method to resize and move the controls since localized text box size may be different than in Designer
        public void AdjustComponents()
        {
            // set start position out of scroll location to avoid too big display area issue
            int location = masthead.Location.Y + masthead.Size.Height;
            int VPAD = 2;
            int HPAD = 10;

            AutoScrollPosition = new Point(0, 0);

            // The cast truncates. For a menu font of 9 points, Width = 170 + 270 = 440 and Height
            // = 206 + 180 = 386. For 9.75 points, 30 × 9.75 = 292.5 becomes 292, giving a Width of
            // 462.
            this.Width = 170 + (int)(30 * (float)SystemInformation.MenuFont.Size);
            this.Height= 206 + (int)(20 * (float)SystemInformation.MenuFont.Size);

            // The label is sized to fit its text on a single line in its own font.
            tlbDescription.Size = Tools.GetLineSize(tlbDescription.Text, tlbDescription.Font);
            tlbDescription.Location = new Point(HPAD, location + VPAD);

            // Description 
            tlAction.Location = new Point(HPAD, tlbDescription.Height + location + VPAD*4);
            tlAction.Size = Tools.GetOptimumSize(tlAction);

            //license
            ttrbLicense.Width = tlAction.Width;
            // Integer division applies. With Height 386, this is 193 − 48 = 145 pixels.
            ttrbLicense.Height = this.Height/2 - this.Height/8;
            // Each control's Y position adds the heights of all controls above it to the masthead
            // bottom, plus a small VPAD multiple.
            ttrbLicense.Location = new Point(HPAD, tlbDescription.Height + tlAction.Height + location + VPAD);
            ttrbLicense.Font = SystemInformation.MenuFont;

            // tlInstruct
            tlInstruct.Size = Tools.GetOptimumSize(tlInstruct);
            tlInstruct.Location = new Point(HPAD, tlbDescription.Height + tlAction.Height + ttrbLicense.Height + location + VPAD*4);

            // tchkbDoNotShow
            tchkbDoNotShow.Size = Tools.GetOptimumSize(tchkbDoNotShow);
            // This position depends on the instruction label height computed just above, so the
            // order of these steps matters.
            tchkbDoNotShow.Location = new Point(HPAD, tlInstruct.Height + tlbDescription.Height + tlAction.Height + ttrbLicense.Height + location + VPAD*2);

            // button position PAD for high DPI
            this.tbAccept.Size = Tools.GetLineSize(tbAccept.Text, tlbDescription.Font);
            this.tbDecline.Size = Tools.GetLineSize(tbDecline.Text, tlbDescription.Font);
            // Both buttons measure from the right and bottom edges of the form. For Width 440 and
            // a Decline width of 60, X = 440 − 60 − 10 − 10 = 360. Accept sits further left by its
            // own width plus extra HPAD.
            this.tbDecline.Location = new Point(this.Width - tbDecline.Width - HPAD - 10, this.Height - tbDecline.Height*2- VPAD*7);
            this.tbAccept.Location = new Point(this.Width - tbAccept.Width*2 - HPAD*4 - 10, this.Height - tbAccept.Height*2 - VPAD*7);
            // The dialog is re-centered because Width and Height may have changed above.
            this.CenterToScreen();
         }

        private void tchkbDoNotShow_CheckedChanged(object sender, EventArgs e)
        {
            if (tchkbDoNotShow.Checked)
            {
                ApplyAll = true;
            }
            else
            {
                ApplyAll = false;
            }
        }

        private void tbAccept_Click(object sender, EventArgs e)
        {
            // ReturnCode is set before Close so the caller can read the choice after the dialog
            // closes.
            ReturnCode = LicenseResponse.Accept;
            log.Information("Closing License Notice Dialog");
            Close();
        }

        private void tbDecline_Click(object sender, EventArgs e)
        {
            ReturnCode = LicenseResponse.Decline;
            log.Information("Closing License Notice Dialog");
            Close();
        }
        #endregion
        public enum LicenseResponse
        {
            Accept,
            Decline,
            None
        };
    }

}
