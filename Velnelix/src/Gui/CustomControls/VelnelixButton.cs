using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// Summary description for Button.
	/// </summary>
	public class VelnelixButton : System.Windows.Forms.Button 
	{

		private System.ComponentModel.Container components = null;
		
		public VelnelixButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			adjustComponent();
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
			components = new System.ComponentModel.Container();
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Uses the shared plain font and system flat style so buttons match the dialog's radio
		/// buttons.
		/// </summary>
		private void adjustComponent()
		{
			this.Font = ResourcesManager.PlainFont;			
			this.FlatStyle = FlatStyle.System;
		}


		#endregion
	}
}
