/*
 * Base form for the program's dialogs: a fixed, non-resizable window kept out of the taskbar, with
 * the product name as its caption and shown in a black masthead across the top.
 */
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	public class VelnelixDialog :  Form
	{
		/// <summary>
		/// Protected so derived dialogs can reach the masthead; its anchoring keeps it stretched
		/// across the dialog's width.
		/// </summary>
		protected Masthead masthead;
		private System.ComponentModel.Container components;

		public VelnelixDialog()
		{
			InitializeComponent();
		}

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
			this.masthead = new Masthead();
			this.SuspendLayout();
			// 
			// masthead
			// 
			this.masthead.Anchor = (System.Windows.Forms.AnchorStyles.Top | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.masthead.BackColor = System.Drawing.Color.Black;
			this.masthead.Location = new System.Drawing.Point(0, 0);
			this.masthead.Name = "masthead";
			this.masthead.Size = new System.Drawing.Size(300, 39);
			this.masthead.TabStop = false;
			this.masthead.Title = ResourcesManager.NoTranslatedStrings.GetString("PRODUCT_NAME_TEXT");
			// 
			// VelnelixDialog
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(292, 166);
			this.Controls.Add(this.masthead);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VelnelixDialog";
			this.Icon = ResourcesManager.AppIcon;
			this.CenterToParent();
			this.Text = ResourcesManager.NoTranslatedStrings.GetString("PRODUCT_NAME_TEXT");
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
