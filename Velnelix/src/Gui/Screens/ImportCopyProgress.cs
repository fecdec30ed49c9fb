using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Screens;
using Velnelix.Gui.Util;
using Velnelix.Log;

namespace Velnelix.Gui.Screens
{
    /// <summary>
    /// Screen with progress for external copying of packages.
    /// </summary>
    public class ImportCopyProgress : System.Windows.Forms.UserControl, IScreen, IProgressScreen
    {
        /// <summary>Picture box for Metro-like workflow.</summary>
        private System.Windows.Forms.PictureBox subway;
        /// <summary>Main pane for progress.</summary>
        private ProgressPane progresspane;
        /// <summary>The cancel button.</summary>
        private CustomControls.VelnelixButton cancel;
        /// <summary>System required container.</summary>
        private System.ComponentModel.Container components;
        /// <summary>Logger to write messages.</summary>
        private Telrevex.Log.ILogger logger = LogManager.Logger;

        /// <summary>
        /// Screen with progress for external copying of packages.
        /// </summary>
        public ImportCopyProgress()
        {
            // AdjustComponent must run after InitializeComponent because it sets images, texts and
            // positions on the controls created there.
            InitializeComponent();
            AdjustComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is only disposed on an explicit Dispose call, not from the finalizer
            // path, where managed members may already be gone.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// Get the screen of the implementor form.
        /// </summary>
        public GuiScreen Screen
        { 
            get { 
                return GuiScreen.ImportDownload; 
            }
        }

        /// <summary>
        /// Get the <c>UserControl</c> winforms container.
        /// </summary>
        public System.Windows.Forms.UserControl Control
        {
            get { 
                return this; 
            }
        }

        /// <summary>
        /// Get a description (NLS) of the picture on what this screen does.
        /// </summary>
        public string Description 
        { 
            get 
            { 
                return ResourcesManager.GetString("IMPORT_PACKAGES_TEXT"); 
            } 
        }

        /// <summary>
        /// Gets the ProgressPane.
        /// </summary>
        public ProgressPane ProgressPane
        {
            get { 
                return this.progresspane; 
            }
        }

        public bool CancelEnable
        { 
            set { 
                this.cancel.Enabled = value; 
            }
        }

        #endregion

        #region Implementation

        /// Initialize the component.
        /// <summary>Initialize the component from designer.</summary>
        private void InitializeComponent()
        {
            subway = new System.Windows.Forms.PictureBox();
            progresspane = new CustomControls.ProgressPane();
            cancel = new CustomControls.VelnelixButton();
            this.SuspendLayout();
            subway.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            subway.BackColor = SystemColors.Window;
            subway.Location = new Point(0, 0);
            subway.Name = "subway";
            subway.Size = new Size(150, 30);
            subway.TabIndex = 0;
            subway.TabStop = false;
            progresspane.Animation = null;
            progresspane.CurrentStepImage = null;
            progresspane.CurrentStepText = null;
            progresspane.DescriptionText = "<Description>";
            progresspane.DisplayTaskProgress = true;
            progresspane.Location = new Point(16, 24);
            progresspane.Name = "progresspane";
            progresspane.OverallProgress = 0;
            progresspane.OverallProgressText = "<Overall progress>";
            progresspane.Size = new Size(472, 320);
            progresspane.StepsTexts = new string[] {
            };
            progresspane.TabIndex = 0;
            progresspane.TaskProgress = 0;
            progresspane.TaskProgressText = "<Task progress>";
            cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            cancel.Location = new Point(424, 376);
            cancel.Name = "cancel";
            cancel.TabIndex = 1;
            cancel.Text = "Cancel";
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.progresspane);
            this.Controls.Add(this.subway);
            this.Name = "ImportCopyProgress";
            this.Size = new Size(505, 404);
            this.ResumeLayout(false);
        }

        #region Adjustment

        /// Adjust the rest of screen items.
        /// <summary>
        /// Adjust the items dependant from the language NLS.
        /// <para />
        /// This only happens once, at the initialization of the GUI.
        /// </summary>
        private void AdjustComponent()
        {
            this.logger.Information("Adjusting ImportCopyProgress screen...");

            // The step image is set before ArrangeItems because the pane's top is placed from
            // subway.Height.
            subway.Image = ResourcesManager.Step2Of2;
            SetNLSTexts();
            // The button is sized from its text, so this must follow SetNLSTexts or it would fit
            // the designer placeholder "Cancel" instead of the translated string.
            cancel.Size = Tools.GetLineSize(cancel);
            ArrangeItems();
            // Handlers are attached last, so the first arrangement happens before any click or
            // resize can be handled.
            this.cancel.Click += new EventHandler(CancelPerformed);
            this.SizeChanged += new EventHandler(AdjustSize);
        }

        /// <summary>
        /// Event handler for resize.
        /// </summary>
        private void AdjustSize(object sender, EventArgs args)
        {
            ArrangeItems();
        }

        /// <summary>
        /// Set position for elements.
        /// </summary>
        private void ArrangeItems()
        {
            // The cancel button takes a strip at the bottom and everything else sits above it. For
            // example, with a height of 404 and a button 23 high, the zone is 381 high.
            int mainControlZoneHeight = this.Height - this.cancel.Height;

            // The pane starts 10 pixels below the step image, at y = 40 for the 30-pixel image.
            this.progresspane.Location = new Point(10, this.subway.Height + 10);
            // This leaves 10-pixel margins on each side and at the bottom. For example, with a
            // width of 505, the pane is 485 wide and 381 - 40 - 10 = 331 high. A very small window
            // can make the height zero or negative.
            this.progresspane.Size = new Size(this.Width - 20, mainControlZoneHeight - this.progresspane.Location.Y - 10);
            // The button is flush with the right edge and starts where the main zone ends.
            this.cancel.Location = new Point(this.Width - this.cancel.Width, mainControlZoneHeight);
        }

        #endregion

        /// Cancel in any moment if possible.
        /// <summary>Called when button "Cancel" is clicked.</summary>
        private void CancelPerformed(object sender, EventArgs args)
        {
            GuiController.Instance.CancelRepositoryDownload();
        }

        /// <summary>
        /// Set the texts for NLS.
        /// </summary>
        private void SetNLSTexts()
        {
            progresspane.DescriptionText = ResourcesManager.GetString("IMPORT_COPY_HEADING_TEXT");
            cancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
        }

        #endregion

    }
}
