/*
 * Shows a dialog with a description text, a translated instruction line and a Close button, and
 * sizes itself to fit them. The constructor stores the description, builds the controls, then runs
 * postInitialize to lay them out; because SizeChanged is hooked to postInitialize, every later
 * resize repeats the layout.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Log;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Dialog
{
	/// <summary>
	/// Summary description for UnableToContinue.
	/// </summary>
	public class UnableToContinue : Velnelix.Gui.CustomControls.VelnelixDialog
	{
		private Telrevex.Log.ILogger log = LogManager.Logger;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbDescription;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbIntructions;
		private string description = "";
		private int size;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtClose;

		private System.ComponentModel.Container components = null;

		public UnableToContinue(string desc, int sze)
		{
			log.Information("Initializing UnableToContinue Dialog");
			log.Information("UnableToContinue Description received: "+desc);
			size = sze;
			description = desc;
			InitializeComponent();
			
			// Must follow InitializeComponent, since postInitialize reads the created labels,
			// button and masthead.
			postInitialize();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        
        private void InitializeComponent()
        {
            this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbIntructions = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tbtClose = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(432, 39);
            this.masthead.Title = GuiController.Instance.MainFrame.Masthead.Title;
            // 
            // tlbDescription
            // 
            this.tlbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlbDescription.Location = new System.Drawing.Point(24, 40);
            this.tlbDescription.Name = "tlbDescription";
            this.tlbDescription.Size = new System.Drawing.Size(376, 104);
            this.tlbDescription.TabIndex = 2;
            this.tlbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlbIntructions
            // 
            this.tlbIntructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlbIntructions.Location = new System.Drawing.Point(24, 160);
            this.tlbIntructions.Name = "tlbIntructions";
            this.tlbIntructions.Size = new System.Drawing.Size(312, 24);
            this.tlbIntructions.TabIndex = 2;
            this.tlbIntructions.Text = ResourcesManager.TranslatedStrings.GetString("UTC_CLOSE_INSTRUC", new string[0]);
            // 
            // tbtClose
            // 
            this.tbtClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbtClose.Location = new System.Drawing.Point(176, 200);
            this.tbtClose.Name = "tbtClose";
            this.tbtClose.Size = new System.Drawing.Size(40, 23);
            this.tbtClose.TabIndex = 5;
            this.tbtClose.Text = ResourcesManager.TranslatedStrings.GetString("CLOSE_TEXT", new string[0]);
            this.tbtClose.Click += new System.EventHandler(this.tbtClose_Click);
            // 
            // UnableToContinue
            // 
            this.ClientSize = new System.Drawing.Size(424, 254);
            this.Controls.Add(this.tlbDescription);
            this.Controls.Add(this.tbtClose);
            this.Controls.Add(this.tlbIntructions);
            this.Name = "UnableToContinue";
            this.Controls.SetChildIndex(this.tlbIntructions, 0);
            this.Controls.SetChildIndex(this.tbtClose, 0);
            this.Controls.SetChildIndex(this.tlbDescription, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.CenterToScreen();
            this.ResumeLayout(false);
            this.SizeChanged += new System.EventHandler(this.UnableToContinue_SizeChanged);
        }

        #endregion

		private void postInitialize()
		{			
			log.Information("Postinitialize UnableToContienu Dialog");
			tlbDescription.Text = description;

			int height,top,left;
			tlbDescription.Size = Tools.GetOptimumSize(tlbDescription);
			tlbIntructions.Size = Tools.GetOptimumSize(tlbIntructions);
			tbtClose.Size = Tools.GetLineSize(tbtClose.Text, tbtClose.Font);
			// With heights 104, 24 and 23, a description top of 40 and a 39-pixel masthead, this
			// gives 151 + 15 + 40 + 39 = 245.
			height = tlbDescription.Size.Height + tlbIntructions.Size.Height + tbtClose.Size.Height + 15;
			height += tlbDescription.Location.Y + masthead.Size.Height;
			// Setting Size raises SizeChanged, which calls this method again; that pass computes
			// the same height and skips this assignment, which ends the recursion.
			if(!Size.Height.Equals(height)) Size = new System.Drawing.Size(Size.Width, height);
			// Each control sits 5 pixels below the one above, so with the numbers above the
			// instructions go to 40 + 104 + 5 = 149 and the button to 149 + 24 + 5 = 178.
			top = tlbDescription.Size.Height + tlbDescription.Location.Y + 5;
			tlbIntructions.Location = new Point(tlbIntructions.Location.X, top);
			top = tlbIntructions.Size.Height + tlbIntructions.Location.Y + 5;
			left  = Size.Width/2 - tbtClose.Size.Width/2;
			tbtClose.Location = new Point(left, top);
		}
        
		#region DIALOG MANAGER EVENTS
	
		private void tbtClose_Click(object sender, System.EventArgs e)
		{
			log.Information("Closing UnableToContinue Dialog");
			Close();
		}
        
		#endregion

		private void UnableToContinue_SizeChanged(object sender, System.EventArgs e)
		{
			postInitialize();
		}

	}
}
