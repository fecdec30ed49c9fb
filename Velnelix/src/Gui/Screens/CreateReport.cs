using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// Create report: says what the report holds and writes it on a click; CreateReportConfirmation
	/// then tells where it is and opens it.
	/// </summary>
	public class CreateReport : UserControl, IScreen
	{
		private VelnelixLabel lbDescription;
		private VelnelixButton btnCreate;
		#region -ctor-
		/// <summary>
		/// Initializes a new instance of the <see cref="CreateReport"/> class.
		/// </summary>
		public CreateReport()
		{
			InitializeComponent();
			SetNlsText();
			this.btnCreate.Size = Tools.GetLineSize(this.btnCreate);
		}
		#endregion

		public GuiScreen Screen
		{
			get { return GuiScreen.CreateReport; }
		}

		public UserControl Control
		{
			get { return this; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.btnCreate = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.SuspendLayout();
			// 
			// lbDescription
			// 
			this.lbDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDescription.Location = new System.Drawing.Point(0, 0);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Padding = new System.Windows.Forms.Padding(5);
			this.lbDescription.Size = new System.Drawing.Size(600, 80);
			this.lbDescription.TabIndex = 0;
			this.lbDescription.Text = "Create a report of the packages in the repository.";
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(10, 90);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.TabIndex = 1;
			this.btnCreate.Text = "Create report";
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// CreateReport
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.lbDescription);
			this.Name = "CreateReport";
			this.Size = new System.Drawing.Size(600, 450);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Nls
		void	SetNlsText()
		{
			this.lbDescription.Text		= ResourcesManager.GetString( "CR_DESC_TEXT" );
			this.btnCreate.Text			= ResourcesManager.GetString( "NP_CREATE_REPORT_TEXT" );
		}
		#endregion

		#region IScreen Members

		public string Description
		{
			get
			{
				return ResourcesManager.GetString("DIALOG_CREATE_REPORT");
			}
		}

		#endregion

		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			GuiController.Instance.CreateReport();
		}
	}
}
