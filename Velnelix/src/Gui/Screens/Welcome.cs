using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// The first screen: a heading and a short text that point the user to the navigation pane.
	/// </summary>
	public class Welcome : UserControl, IScreen
	{
		private VelnelixLabel lbHeading;
		private VelnelixLabel lbDescription;
		#region -ctor-
		/// <summary>
		/// Initializes a new instance of the <see cref="Welcome"/> class.
		/// </summary>
		public Welcome()
		{
			InitializeComponent();
			SetNlsText();
		}
		#endregion

		public GuiScreen Screen
		{
			get { return GuiScreen.Welcome;	}
		}

		public UserControl Control
		{
			get { return this;	}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.lbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.SuspendLayout();
			// 
			// lbDescription
			// 
			this.lbDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDescription.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.lbDescription.Location = new System.Drawing.Point(0, 50);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Padding = new System.Windows.Forms.Padding(5);
			this.lbDescription.Size = new System.Drawing.Size(600, 80);
			this.lbDescription.TabIndex = 1;
			this.lbDescription.Text = "Choose a task in the navigation pane.";
			// 
			// lbHeading
			// 
			this.lbHeading.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbHeading.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.lbHeading.Location = new System.Drawing.Point(0, 0);
			this.lbHeading.Name = "lbHeading";
			this.lbHeading.Padding = new System.Windows.Forms.Padding(5);
			this.lbHeading.Size = new System.Drawing.Size(600, 50);
			this.lbHeading.TabIndex = 0;
			this.lbHeading.Text = "Welcome to Update Retriever";
			// 
			// Welcome
			// 
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.lbHeading);
			this.Name = "Welcome";
			this.Size = new System.Drawing.Size(600, 450);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Nls
		/// <summary>
		/// Localized texts replace the designer defaults, so edits to the designer Text values do
		/// not show at run time.
		/// </summary>
		void	SetNlsText()
		{
			this.lbHeading.Text			= ResourcesManager.GetString( "WELCOME_HEADING_TEXT" );
			this.lbDescription.Text		= ResourcesManager.GetString( "WELCOME_DESC_TEXT" );
		}
		#endregion

		#region IScreen Members

		/// <summary>
		/// The welcome screen has no task of its own, so the masthead shows the application name.
		/// </summary>
		public string Description
		{
			get
			{
				return ResourcesManager.NoTranslatedStrings["APPLICATION_NAME_TEXT"];
			}
		}

		#endregion
	}
}
