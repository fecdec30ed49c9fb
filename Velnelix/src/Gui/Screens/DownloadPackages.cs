/*
 * Shows download progress as a step image over a progress pane, with a cancel button below, and
 * lets a controller drive it through IProgressScreen's pane and cancel switch. The constructor
 * builds the designer controls, then postInitialize loads the image and translated cancel text,
 * lays out, computes a minimum size from the main frame, lays out again and raises ChangeSize.
 * Each later resize re-runs the layout, which picks a high-contrast or a normal arrangement.
 * Cancel clicks are forwarded to GuiController.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Velnelix.Gui;
using Velnelix.Gui.Screens;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// Screen with progress for downloading packages.
	/// </summary>
	public class DownloadPackages : System.Windows.Forms.UserControl, IScreen, IProgressScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.PictureBox pbStepsImage;
        private CustomControls.VelnelixButton tbtCancel;
        private CustomControls.ProgressPane progressPane;

        /// <summary>
        /// Encapsulated container for the main control.
        /// </summary>
        private System.Windows.Forms.Panel main;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Full Panel min Size
        /// </summary>
        Size progressMinSize = new Size(465, 340);
        /// <summary>
        /// Replaced in postInitialize with a size derived from the main frame, masthead and
        /// navigation pane.
        /// </summary>
        Size minSize = new Size(465, 330);

        #region Events
        /// <summary>
        /// Change the screen size.
        /// </summary>
        private EventHandler changeSize = new EventHandler(downloadPackages_ChangeSize);
        /// <summary>
        /// Handlers are combined into changeSize, which starts with an empty static handler, so the
        /// direct call in postInitialize has a target even with no subscribers.
        /// </summary>
        public event EventHandler ChangeSize
        {
            // Synchronized locks the instance during add and remove, so concurrent subscriptions
            // cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { changeSize += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { changeSize -= value; }
        }

        #endregion

        /// <summary>
		/// Metodo constructor.
		/// <para />
		/// Initialize the screen contents.
		/// </summary>
		public DownloadPackages()
		{
			// Must run first: postInitialize reads and sets the controls created here.
			InitializeComponent();
		    postInitialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Child controls are released by base.Dispose; only the designer container is disposed
			// explicitly.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Método necesario para la compatibilidad con el Diseñador.
		/// No se puede modificar el contenido de este método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.main = new System.Windows.Forms.Panel();
            this.pbStepsImage = new System.Windows.Forms.PictureBox();
            this.progressPane = new Velnelix.Gui.CustomControls.ProgressPane();
            this.tbtCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.main.SuspendLayout();
            this.SuspendLayout();
            // 
            // main
            // 
            this.main.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.main.AutoScroll = true;
            this.main.Controls.Add(this.pbStepsImage);
            this.main.Controls.Add(this.progressPane);
            this.main.Controls.Add(this.tbtCancel);
            this.main.Location = new System.Drawing.Point(0, 0);
            this.main.Name = "main";
            this.main.Size = new System.Drawing.Size(505, 390);
            this.main.TabIndex = 0;
            // 
            // pbStepsImage
            // 
            this.pbStepsImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbStepsImage.Location = new System.Drawing.Point(0, 0);
            this.pbStepsImage.Name = "pbStepsImage";
            this.pbStepsImage.Size = new System.Drawing.Size(490, 30);
            this.pbStepsImage.TabIndex = 1;
            this.pbStepsImage.TabStop = false;
            // 
            // progressPane
            // 
            this.progressPane.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressPane.Animation = null;
            this.progressPane.CurrentStepImage = null;
            this.progressPane.CurrentStepText = null;
            this.progressPane.DescriptionText = "";
            this.progressPane.DisplayTaskProgress = true;
            this.progressPane.Location = new System.Drawing.Point(8, 40);
            this.progressPane.Name = "progressPane";
            this.progressPane.OverallProgress = 0;
            this.progressPane.OverallProgressText = "<Overall progress>";
            this.progressPane.Size = new System.Drawing.Size(490, 300);
            this.progressPane.StepsTexts = new string[] {
        ""};
            this.progressPane.TabIndex = 0;
            this.progressPane.TaskProgress = 0;
            this.progressPane.TaskProgressText = "<Task progress>";
            // 
            // tbtCancel
            // 
            this.tbtCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbtCancel.Location = new System.Drawing.Point(416, 368);
            this.tbtCancel.Name = "tbtCancel";
            this.tbtCancel.TabIndex = 2;
            this.tbtCancel.Text = "Cancel";
            this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
            // 
            // DownloadPackages
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.main);
            this.Name = "DownloadPackages";
            this.Size = new System.Drawing.Size(505, 392);
            this.SizeChanged += new System.EventHandler(this.DownloadPackages_SizeChanged);
            this.main.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Construction lifecycle

        /// <summary>
        /// Runs once after InitializeComponent and depends on GuiController.Instance.MainFrame and
        /// its Masthead already existing.
        /// </summary>
        private void postInitialize()
        {
            // Load images ...!
            this.pbStepsImage.Image = ResourcesManager.Step3Of3;

            this.tbtCancel.Text = ResourcesManager.TranslatedStrings.GetString("CANCEL_TEXT");

            this.adjustComponets();

            int margin = 15;
            // For example, a 800-wide frame with a 200-wide nav pane gives 800 - 200 - 20 = 580,
            // then 550 after both margins.
            int minmumWidth = GuiController.Instance.MainFrame.Size.Width - navPaneWidth() - 20;
            int minmumHeight = GuiController.Instance.MainFrame.Size.Height - GuiController.Instance.MainFrame.Masthead.Size.Height;

            minmumWidth = minmumWidth - (margin * 2);
            minmumHeight = minmumHeight - (margin * 2);

            this.minSize = new Size(minmumWidth, minmumHeight);
            this.adjustComponets();
            // Invoked directly rather than through a protected raiser; the empty default handler
            // keeps this from failing.
            this.changeSize(this, new EventArgs());
        }

        #endregion

        #region Sizing
        /// <summary>
        /// The pick-list and summary entries run the main frame without a navigation pane.
        /// </summary>
        private int navPaneWidth()
        {
            NavigationPane navPane = GuiController.Instance.MainFrame.NavPane;
            // A missing navigation pane counts as zero width, so the width calculation still
            // works.
            return (navPane == null) ? 0 : navPane.Size.Width;
        }

        private void adjustComponets()
        {
            // Read on every layout pass, so switching contrast mode takes effect at the next
            // resize.
            if (SystemInformation.HighContrast)
                this.adjustComponetsH();
            else
                this.adjustComponetsN();
        }

        private void adjustComponetsH()
        {
            // High Contrast forzado el AutoScroll    


            // Main
            this.main.Dock = DockStyle.None;
            // High contrast keeps scrolling on so enlarged content stays reachable.
            this.AutoScroll = true;
            this.main.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));

            int xPos = 0;
            int yPos = 0;
            int mainHeight = 0;

            int margin = 15;
            int minimumWidth = GuiController.Instance.MainFrame.Size.Width - navPaneWidth();
            int minimumHeight = GuiController.Instance.MainFrame.Size.Height - GuiController.Instance.MainFrame.Masthead.Size.Height;

            minimumWidth = minimumWidth - (margin * 2);
            minimumHeight = minimumHeight - (margin * 2);

            // Main first takes the control's whole size; the button position below is measured
            // against this width.
            this.main.Size = this.Size;

            // Step Image
            yPos = this.pbStepsImage.Size.Height + this.pbStepsImage.Location.Y;
            mainHeight += this.pbStepsImage.Size.Height + this.pbStepsImage.Location.Y;

            // ProgressPane
            this.progressPane.Location = new Point(this.progressPane.Location.X, yPos);

            mainHeight += progressPane.minHeight + 5;


            // Cancel
            this.tbtCancel.Size = Tools.GetLineSize(tbtCancel.Text + "  ", this.tbtCancel.Font);

            mainHeight = this.tbtCancel.Size.Height + this.tbtCancel.Location.Y;
            mainHeight += 10;

            // Right-aligns the button while leaving room for a vertical scrollbar: 505 wide,
            // 75-wide button and 17-pixel scrollbar give 413.
            xPos = this.main.Size.Width - this.tbtCancel.Size.Width - SystemInformation.VerticalScrollBarWidth;
            // The button height is added and then subtracted on the next line, so the top ends up
            // at image height + pane height + 5, e.g. 30 + 300 + 5 = 335.
            yPos = this.pbStepsImage.Size.Height + this.progressPane.Size.Height + tbtCancel.Size.Height + 5;
            yPos -= this.tbtCancel.Size.Height;


            this.tbtCancel.Location = new Point(xPos, yPos);

        }

        /// <summary>
        /// Normal layout also shrinks main to the height its content needs instead of keeping the
        /// full control height.
        /// </summary>
        private void adjustComponetsN()
        {
            int xPos = 0;
            int yPos = 0;
            int mainHeight = 0;

            this.main.Size = this.Size;

            // Step Image
            yPos = this.pbStepsImage.Size.Height + this.pbStepsImage.Location.Y;
            mainHeight += this.pbStepsImage.Size.Height + this.pbStepsImage.Location.Y;

            // ProgressPane
            this.progressPane.Location = new Point(this.progressPane.Location.X, yPos);
            // Running total of content height: image bottom, pane height and a 5-pixel gap.
            mainHeight += this.progressPane.Size.Height + 5;


            // Cancel
            this.tbtCancel.Size = Tools.GetLineSize(tbtCancel.Text, this.tbtCancel.Font);


            // With a 30-high image at Y 0, a 300-high pane and a 23-high button, the total is 30 +
            // 305 + 33 = 368.
            mainHeight += this.tbtCancel.Size.Height + 10;

            xPos = this.main.Size.Width - this.tbtCancel.Size.Width - SystemInformation.VerticalScrollBarWidth;
            yPos = this.pbStepsImage.Size.Height + this.progressPane.Size.Height + tbtCancel.Size.Height + 5;

            yPos -= this.tbtCancel.Size.Height;

            this.tbtCancel.Location = new Point(xPos, yPos);


            // Main keeps the control's width but only the content height, e.g. 505 × 368.
            this.main.Size = new Size(this.Size.Width, mainHeight);

        }
        #endregion

        #region Main (Test)
        /// <summary>
        /// Punto de entrada principal de la aplicación.
        /// </summary>
        [STAThread]
        static void Main(string[] arg)
        {
            // Standalone test host that shows the screen in a plain form with long sample texts.
            Form ff = new Form();
            ff.Size = new Size(700, 500);

            string[] steps = { "Step 1 va aqui", "Step 2 va aqui" };

            DownloadPackages cw = new DownloadPackages();
            cw.Dock = DockStyle.Fill;

            cw.ProgressPane.StepsTexts = steps;
            cw.ProgressPane.TaskProgressText = "Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test";

            cw.ProgressPane.OverallProgressText = "Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test";

            ff.Controls.Add(cw);
            ff.Show();

            // Texts are changed after Show to check that the pane updates while visible.
            cw.ProgressPane.TaskProgressText = "1 Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test";

            cw.ProgressPane.OverallProgressText = "1 Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test Test";

            // Runs the message loop without a main form, so closing the window does not end it.
            Application.Run();
        }

		#endregion

        #region IScreen Members

        /// <summary>
        /// Get the screen of the implementor form.
        /// </summary>
        public GuiScreen Screen
        {
            // Identifies this screen to the GuiController.
            get { return GuiScreen.DownloadPackages; }
        }

        /// <summary>
        /// Get the <c>UserControl</c> winforms container.
        /// </summary>
        public System.Windows.Forms.UserControl Control
        {
            get { return this; }
        }

        
        /// <summary>
        /// Get a description (NLS) of the picture on what this screen does.
        /// </summary>
        public string Description
        {
            // Looked up on every read, so it follows the current translation table.
            get { return ResourcesManager.TranslatedStrings.GetString("NP_GET_NEW_PACKAGES_TEXT"); }
        }
        #endregion

        private void tbtCancel_Click(object sender, System.EventArgs e)
        {
            // Only requests cancellation; whether downloading stops is up to the controller.
            GuiController.Instance.CancelDownloadPackages();
        }

        #region Events Handler
        private void DownloadPackages_SizeChanged(object sender, System.EventArgs e)
        {
            // Every size change, including the one made by docking, repositions the controls.
            this.adjustComponets();
        }
        #endregion

        #region IProgressScreen Members

        public bool CancelEnable
        {
            // Write-only, so the controller can lock cancellation during steps that must not be
            // interrupted.
            set { tbtCancel.Enabled = value; }
        }

        public CustomControls.ProgressPane ProgressPane
        {
            // Exposes the inner pane so callers set step texts and progress values directly.
            get { return this.progressPane; }
        }

        #endregion

        /// <summary>
        /// Default target for changeSize; does nothing.
        /// </summary>
        static void downloadPackages_ChangeSize(Object sender, EventArgs e)
        {
        }
    }
}
