using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// Shows the progress of a long task: a description, the list of steps with the current one
	/// marked, and the task and overall progress, each as a text over a row of progress balls.
	/// </summary>
	public class ProgressPane : System.Windows.Forms.UserControl
	{
		private const int Gap = 5;
		private const int StepIndent = 20;

		private PictureBox pbAnimation;
		private VelnelixLabel tlbDescription;
		private Panel pnlSteps;
		private PictureBox pbCurrentStep;
		private VelnelixLabel tlbTaskProgress;
		private ProgressBalls pgbTask;
		private VelnelixLabel tlbOverallProgress;
		private ProgressBalls pgbOverall;

		private string[] stepsTexts = new string[0];
		private VelnelixLabel[] stepLabels = new VelnelixLabel[0];
		private string currentStepText;
		private bool displayTaskProgress = true;
		private int contentHeight;

		private System.ComponentModel.Container components = null;

		public ProgressPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.adjustComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbAnimation = new System.Windows.Forms.PictureBox();
			this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.pnlSteps = new System.Windows.Forms.Panel();
			this.pbCurrentStep = new System.Windows.Forms.PictureBox();
			this.tlbTaskProgress = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.pgbTask = new Velnelix.Gui.CustomControls.ProgressBalls();
			this.tlbOverallProgress = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.pgbOverall = new Velnelix.Gui.CustomControls.ProgressBalls();
			this.pnlSteps.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbAnimation
			// 
			this.pbAnimation.Location = new System.Drawing.Point(0, 0);
			this.pbAnimation.Name = "pbAnimation";
			this.pbAnimation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbAnimation.TabIndex = 0;
			this.pbAnimation.TabStop = false;
			this.pbAnimation.Visible = false;
			// 
			// tlbDescription
			// 
			this.tlbDescription.Location = new System.Drawing.Point(0, 0);
			this.tlbDescription.Name = "tlbDescription";
			this.tlbDescription.Size = new System.Drawing.Size(400, 20);
			this.tlbDescription.TabIndex = 1;
			// 
			// pbCurrentStep
			// 
			this.pbCurrentStep.Location = new System.Drawing.Point(0, 0);
			this.pbCurrentStep.Name = "pbCurrentStep";
			this.pbCurrentStep.Size = new System.Drawing.Size(15, 15);
			this.pbCurrentStep.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbCurrentStep.TabIndex = 0;
			this.pbCurrentStep.TabStop = false;
			this.pbCurrentStep.Visible = false;
			// 
			// pnlSteps
			// 
			this.pnlSteps.Controls.Add(this.pbCurrentStep);
			this.pnlSteps.Location = new System.Drawing.Point(0, 20);
			this.pnlSteps.Name = "pnlSteps";
			this.pnlSteps.Size = new System.Drawing.Size(400, 0);
			this.pnlSteps.TabIndex = 2;
			// 
			// tlbTaskProgress
			// 
			this.tlbTaskProgress.Location = new System.Drawing.Point(0, 20);
			this.tlbTaskProgress.Name = "tlbTaskProgress";
			this.tlbTaskProgress.Size = new System.Drawing.Size(400, 20);
			this.tlbTaskProgress.TabIndex = 3;
			// 
			// pgbTask
			// 
			this.pgbTask.Location = new System.Drawing.Point(0, 40);
			this.pgbTask.Name = "pgbTask";
			this.pgbTask.Size = new System.Drawing.Size(400, 14);
			this.pgbTask.TabIndex = 4;
			// 
			// tlbOverallProgress
			// 
			this.tlbOverallProgress.Location = new System.Drawing.Point(0, 60);
			this.tlbOverallProgress.Name = "tlbOverallProgress";
			this.tlbOverallProgress.Size = new System.Drawing.Size(400, 20);
			this.tlbOverallProgress.TabIndex = 5;
			// 
			// pgbOverall
			// 
			this.pgbOverall.Location = new System.Drawing.Point(0, 80);
			this.pgbOverall.Name = "pgbOverall";
			this.pgbOverall.Size = new System.Drawing.Size(400, 14);
			this.pgbOverall.TabIndex = 6;
			// 
			// ProgressPane
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.pbAnimation);
			this.Controls.Add(this.tlbDescription);
			this.Controls.Add(this.pnlSteps);
			this.Controls.Add(this.tlbTaskProgress);
			this.Controls.Add(this.pgbTask);
			this.Controls.Add(this.tlbOverallProgress);
			this.Controls.Add(this.pgbOverall);
			this.Name = "ProgressPane";
			this.Size = new System.Drawing.Size(400, 300);
			this.pnlSteps.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// An image shown above the description while the task runs. Null shows none.
		/// </summary>
		public Image Animation
		{
			get { return this.pbAnimation.Image; }
			set
			{
				this.pbAnimation.Image = value;
				this.pbAnimation.Visible = (value != null);
				this.arrangeItems();
			}
		}

		public string DescriptionText
		{
			get { return this.tlbDescription.Text; }
			set
			{
				this.tlbDescription.Text = value;
				this.arrangeItems();
			}
		}

		/// <summary>
		/// The steps of the task, one row each. A null array counts as no steps.
		/// </summary>
		public string[] StepsTexts
		{
			get { return this.stepsTexts; }
			set
			{
				this.stepsTexts = (value == null) ? new string[0] : value;
				this.setSteps();
			}
		}

		/// <summary>
		/// The step being done. The row with this text is drawn bold, with CurrentStepImage in
		/// front of it; a text that is not among the steps marks no row.
		/// </summary>
		public string CurrentStepText
		{
			get { return this.currentStepText; }
			set
			{
				this.currentStepText = value;
				this.arrangeItems();
			}
		}

		public Image CurrentStepImage
		{
			get { return this.pbCurrentStep.Image; }
			set
			{
				this.pbCurrentStep.Image = value;
				this.arrangeItems();
			}
		}

		/// <summary>
		/// Shows or hides the task progress text and balls. The overall progress is always shown.
		/// </summary>
		public bool DisplayTaskProgress
		{
			get { return this.displayTaskProgress; }
			set
			{
				this.displayTaskProgress = value;
				this.arrangeItems();
			}
		}

		public string TaskProgressText
		{
			get { return this.tlbTaskProgress.Text; }
			set
			{
				this.tlbTaskProgress.Text = value;
				this.arrangeItems();
			}
		}

		/// <summary>
		/// The task progress in percent, 0 to 100.
		/// </summary>
		public int TaskProgress
		{
			get { return this.pgbTask.ProgressValue; }
			set { this.pgbTask.ProgressValue = value; }
		}

		public string OverallProgressText
		{
			get { return this.tlbOverallProgress.Text; }
			set
			{
				this.tlbOverallProgress.Text = value;
				this.arrangeItems();
			}
		}

		/// <summary>
		/// The overall progress in percent, 0 to 100.
		/// </summary>
		public int OverallProgress
		{
			get { return this.pgbOverall.ProgressValue; }
			set { this.pgbOverall.ProgressValue = value; }
		}

		/// <summary>
		/// The height the content needs at the current width, so the owner can fit the pane.
		/// </summary>
		public int minHeight
		{
			get { return this.contentHeight; }
		}

		#endregion

		#region Private Methods

		private void adjustComponent()
		{
			this.tlbDescription.Font = ResourcesManager.BoldFont;
			this.SizeChanged += new EventHandler(this.ProgressPane_SizeChanged);
			this.arrangeItems();
		}

		/// <summary>
		/// Builds one label per step in the steps panel.
		/// </summary>
		private void setSteps()
		{
			foreach (VelnelixLabel label in this.stepLabels)
			{
				this.pnlSteps.Controls.Remove(label);
				label.Dispose();
			}

			this.stepLabels = new VelnelixLabel[this.stepsTexts.Length];
			for (int i = 0; i < this.stepsTexts.Length; i++)
			{
				VelnelixLabel label = new VelnelixLabel();
				label.Name = "tlbStep" + i;
				label.Text = this.stepsTexts[i];
				label.Location = new Point(StepIndent, 0);
				this.stepLabels[i] = label;
				this.pnlSteps.Controls.Add(label);
			}
			this.arrangeItems();
		}

		/// <summary>
		/// Stacks the parts from the top, each label fitted to its text at the pane's width, and
		/// keeps the resulting height in minHeight.
		/// </summary>
		private void arrangeItems()
		{
			int width = this.Width;
			int y = 0;

			// Visible reads false while the pane is not shown, so the conditions below are taken
			// from the content, never from Visible.
			if (this.pbAnimation.Image != null)
			{
				this.pbAnimation.Location = new Point(0, y);
				y += this.pbAnimation.Height + Gap;
			}

			bool hasDescription = (this.tlbDescription.Text.Length > 0);
			this.tlbDescription.Visible = hasDescription;
			if (hasDescription)
			{
				this.tlbDescription.Width = width;
				y += Tools.ArrangeItem(this.tlbDescription, y, Gap);
			}

			// Steps
			int stepsY = 0;
			this.pbCurrentStep.Visible = false;
			foreach (VelnelixLabel label in this.stepLabels)
			{
				bool current = (this.currentStepText != null && this.currentStepText.Equals(label.Text));
				label.Font = current ? ResourcesManager.BoldFont : ResourcesManager.PlainFont;
				label.Width = width - StepIndent;
				stepsY += Tools.ArrangeItem(label, stepsY, 0);
				if (current && this.pbCurrentStep.Image != null)
				{
					this.pbCurrentStep.Location = new Point(0, label.Top + (label.Height - this.pbCurrentStep.Height) / 2);
					this.pbCurrentStep.Visible = true;
				}
			}
			this.pnlSteps.Location = new Point(0, y);
			this.pnlSteps.Size = new Size(width, stepsY);
			this.pnlSteps.Visible = (this.stepLabels.Length > 0);
			if (this.stepLabels.Length > 0)
			{
				y += stepsY + Gap;
			}

			// Task progress
			this.tlbTaskProgress.Visible = this.displayTaskProgress;
			this.pgbTask.Visible = this.displayTaskProgress;
			if (this.displayTaskProgress)
			{
				this.tlbTaskProgress.Width = width;
				y += Tools.ArrangeItem(this.tlbTaskProgress, y, 0);
				this.pgbTask.Location = new Point(0, y);
				this.pgbTask.Width = width;
				y += this.pgbTask.Height + Gap * 2;
			}

			// Overall progress
			this.tlbOverallProgress.Width = width;
			y += Tools.ArrangeItem(this.tlbOverallProgress, y, 0);
			this.pgbOverall.Location = new Point(0, y);
			this.pgbOverall.Width = width;
			y += this.pgbOverall.Height;

			this.contentHeight = y;
		}

		#endregion

		#region Events Handler
		private void ProgressPane_SizeChanged(object sender, EventArgs e)
		{
			this.arrangeItems();
		}
		#endregion
	}
}
