/*
 * Export progress screen: it shows a progress pane, which callers update through the ProgressPane
 * property, and a cancel button, which they enable or disable through CancelEnable. A click on the
 * button asks GuiController.Instance to cancel the export updates. Each size change reruns
 * AdjustComponents, which reloads the image, the localized texts and the button size before laying
 * the controls out again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Screens
{
	public class ExportProgress : UserControl, IScreen, IProgressScreen
	{
		private System.ComponentModel.IContainer components;
		private PictureBox pbImage;
		private VelnelixLabel velnelixLabel1;
		private ProgressPane progressPane;
		private VelnelixButton btnCancel;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.velnelixLabel1 = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.progressPane = new Velnelix.Gui.CustomControls.ProgressPane();
			this.btnCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
			this.SuspendLayout();
			// 
			// pbImage
			// 
			this.pbImage.Location = new System.Drawing.Point(0, 0);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(150, 30);
			this.pbImage.TabIndex = 0;
			this.pbImage.TabStop = false;
			// 
			// velnelixLabel1
			// 
			this.velnelixLabel1.Location = new System.Drawing.Point(5, 40);
			this.velnelixLabel1.Name = "velnelixLabel1";
			this.velnelixLabel1.Size = new System.Drawing.Size(590, 40);
			this.velnelixLabel1.TabIndex = 1;
			// 
			// progressPane
			// 
			this.progressPane.Animation = null;
			this.progressPane.CurrentStepImage = null;
			this.progressPane.CurrentStepText = null;
			this.progressPane.DescriptionText = "<Description>";
			this.progressPane.DisplayTaskProgress = true;
			this.progressPane.Location = new System.Drawing.Point(5, 40);
			this.progressPane.Name = "progressPane";
			this.progressPane.OverallProgress = 0;
			this.progressPane.OverallProgressText = "<Overall progress>";
			this.progressPane.Size = new System.Drawing.Size(590, 350);
			this.progressPane.StepsTexts = new string[0];
			this.progressPane.TabIndex = 2;
			this.progressPane.TaskProgress = 0;
			this.progressPane.TaskProgressText = "<Task progress>";
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(510, 410);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ExportProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.progressPane);
			this.Controls.Add(this.velnelixLabel1);
			this.Controls.Add(this.pbImage);
			this.Name = "Velnelix";
			this.Size = new System.Drawing.Size(600, 450);
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public ExportProgress()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Runs after InitializeComponent, once the controls exist, and replaces the designer's
			// placeholder texts and positions.
			AdjustComponents();
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
			this.SizeChanged += new EventHandler(ExportProgress_SizeChanged);
		}
		#region IScreen Members
		public GuiScreen Screen
		{
			get { return GuiScreen.ExportProgress; }
		}
		public UserControl Control
		{
			get { return this; }
		}
		public string Description
		{
			get { return ResourcesManager.GetString("MASTHEAD_EXPORT_PROGRESS"); }
		}
		#endregion
		#region IProgressScreen Members
		public ProgressPane ProgressPane
		{
			get { return this.progressPane; }
		}
		/// <summary>
		/// Write-only, so the screen never reports whether cancelling is currently allowed.
		/// </summary>
		public bool CancelEnable
		{
			set
			{
				this.btnCancel.Enabled = value;
			}
		}
		#endregion
		#region Adjustments
		private void AdjustComponents()
		{
			pbImage.Image = ResourcesManager.Step3Of3;
			SetNLSTexts();
			btnCancel.Size = Tools.GetLineSize(btnCancel);
			ArrangeItems();
		}
		/// <summary>
		/// Example at the designer size of 600x450 with a 30-pixel image and a 75x23 button: h =
		/// 427, the pane sits at (10,40) with size 580x377, and the button sits at (525,427), flush
		/// with the bottom-right corner.
		/// </summary>
		private void ArrangeItems()
		{
			int h = this.Height - this.btnCancel.Height;
			this.progressPane.Location = new Point(10, pbImage.Height + 10);
			progressPane.Size = new Size(this.Width - 20, h - progressPane.Location.Y - 10);
			this.btnCancel.Location = new Point(this.Width - this.btnCancel.Width, h);
		}
		private void ExportProgress_SizeChanged(object sender, EventArgs e)
		{
			AdjustComponents();
		}
		#endregion
		#region Events
		private void btnCancel_Click(object sender, EventArgs e)
		{
			GuiController.Instance.CancelExportUpdates(false);
		}
		#endregion
		#region Utils
		private void SetNLSTexts()
		{
			this.progressPane.DescriptionText = ResourcesManager.GetString("EXPORT_PROGRESS_HEADING_TEXT");
			this.btnCancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
		}
		#endregion
	}
}
