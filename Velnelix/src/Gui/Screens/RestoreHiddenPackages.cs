/*
 * Shows a list of hidden updates as checkable rows and lets the user unhide the checked ones. The
 * constructor stores the update array, builds the designer controls, and then lays out and fills
 * the screen. The packagepanel hosts a RestoreHiddenView, which reports check changes back to
 * UpdateChecked; that method keeps the Unhide button enabled only while something is checked.
 * Unhiding passes the selection to GuiController and saves the database. It then replaces the
 * stored updates with the returned array and rebuilds the view.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Telrevex.Log;

using Velnelix.Beans;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Log;

namespace Velnelix.Gui.Screens {
	public class RestoreHiddenPackages : UserControl, IScreen {

        private ILogger logger = LogManager.Logger;
		
		private Gui.CustomControls.VelnelixLabel heading;
		private Panel packagepanel;
        
		/// <summary>
		/// View created by UseUpdates. It is replaced on each rebuild and stays null when the
		/// screen was built with a null array.
		/// </summary>
		private IUpdateView packageview;
        /// <summary>
        /// One UpdateDetails per entry of updates, in the same order, handed to the view.
        /// </summary>
        private UpdateDetails[] updatedetails;
        /// <summary>
        /// Last selection read from the view, refreshed on every check change and after an unhide.
        /// </summary>
        private Update[] selectedupdates;
		/// <summary>
		/// Updates currently listed. Set by the constructor and overwritten with the array returned
		/// by GuiController.Unhide.
		/// </summary>
		private Update[] updates;
        
		private Gui.CustomControls.VelnelixButton unhide;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RestoreHiddenPackages(Update[] u) {
			// Stored before AdjustComponent runs, because AdjustComponent fills the table from
			// this field through UseUpdates.
			updates = u;
			InitializeComponent();
			AdjustComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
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
            this.heading = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.unhide = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.packagepanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // heading
            // 
            this.heading.Dock = System.Windows.Forms.DockStyle.Top;
            this.heading.Location = new System.Drawing.Point(0, 0);
            this.heading.Name = "heading";
            this.heading.Size = new System.Drawing.Size(505, 23);
            this.heading.TabIndex = 0;
            this.heading.Text = "Check the packages you want to unhide and Click Unhide.";
            // 
            // unhide
            // 
            this.unhide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.unhide.Enabled = false;
            this.unhide.Location = new System.Drawing.Point(424, 376);
            this.unhide.Name = "unhide";
            this.unhide.TabIndex = 9;
            this.unhide.Text = "Unhide";
            // 
            // packagepanel
            // 
            this.packagepanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.packagepanel.Location = new System.Drawing.Point(8, 40);
            this.packagepanel.Name = "packagepanel";
            this.packagepanel.Size = new System.Drawing.Size(488, 328);
            this.packagepanel.TabIndex = 1;
            // 
            // RestoreHiddenPackages
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.packagepanel);
            this.Controls.Add(this.unhide);
            this.Controls.Add(this.heading);
            this.Name = "RestoreHiddenPackages";
            this.Size = new System.Drawing.Size(505, 404);
            this.ResumeLayout(false);

        }
		#endregion

		#region IScreen - Implementation

		/// <summary>
		/// Screen Identifier
		/// </summary>
		public GuiScreen Screen { get { return GuiScreen.RestoreHidden; } }
		
		/// <summary>
		/// Screen is a control of Screen implements IScreen but it is Useless
		/// </summary>
		public UserControl Control { get { return this; } }

		/// <summary>
		/// Description used for breadCrumb 
		/// </summary>
		public String Description { get { return ResourcesManager.GetString("HIDDEN_PACKAGES_TEXT"); } }

		#endregion

        #region Arrange GUI

        private void AdjustComponent()
        {
            logger.Information("Adjusting RestoreHiddenPackages screen...");
            //Translate
            SetNLSTexts();

            //Size of buttons
			unhide.Size = Tools.GetLineSize(unhide);

            //Initialize Table
            UseUpdates();

            //Adjust Items
            ArrangeItems();

            //Control Events
            this.SizeChanged += new EventHandler(AdjustSize);
            // Handlers are attached only after the first translation, fill and layout, so the
            // construction steps above do not trigger them.
            unhide.Click += new EventHandler(UnhidePackages);
        }

		/// <summary>
		/// Arrange Items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void AdjustSize(object sender, EventArgs args) {
			ArrangeItems();
		}

		/// <summary>
		/// Arrange Items
		/// </summary>
		private void ArrangeItems() {
			int w = 0;
			int h = 0;

            // The heading is placed first and h advances by the value ArrangeItem returns. The
            // panel then fills the space between the heading and the Unhide row, leaving a 10 px
            // margin. For example, with a 404 px high control, h of 33 and a 23 px high button,
            // the panel is 404 - 23 - 33 - 10 = 338 px high.
            h += Tools.ArrangeItem(heading, h, 10);
            packagepanel.Location = new Point(5, h);
            packagepanel.Size = new Size(this.Width - 10, this.Height - unhide.Height - h - 10);

            // The Unhide button sits flush against the bottom-right corner of the control.
            w = this.Width - unhide.Width;
            h = this.Height - unhide.Height;
            unhide.Location = new Point(w, h);
		}

		private void SetNLSTexts() {
			heading.Text = ResourcesManager.GetString("HIDDEN_PACKAGES_HEADING_TEXT");
			unhide.Text = ResourcesManager.GetString("HIDDEN_PACKAGES_UNHIDE_TEXT");
		}

        /// <summary>
        /// Overload for plain EventArgs, which UnhidePackages calls to recompute the button state
        /// after a rebuild. Its body matches the ItemCheck overload that is passed to the view.
        /// </summary>
        private void UpdateChecked(Object sender, EventArgs args)
        {
            selectedupdates = packageview.SelectedUpdates;

            if (selectedupdates.Length == 0)
            {
                unhide.Enabled = false;
            }
            else
            {
                unhide.Enabled = true;
            }
        }

        /// <summary>
        /// Passed to the view as its ItemCheckEventHandler. Enables Unhide exactly when
        /// SelectedUpdates has at least one entry.
        /// </summary>
        private void UpdateChecked(Object sender, ItemCheckEventArgs args)
        {
            selectedupdates = packageview.SelectedUpdates;

            if (selectedupdates.Length == 0)
            {
                unhide.Enabled = false;
            }
            else
            {
                unhide.Enabled = true;
            }
        }

		/// <summary>
		/// Scans the current selection and stops at the first update whose Type is Quest. Returns
		/// false for an empty selection.
		/// </summary>
		private bool QuestUpdatesSelected() {			
			bool retVal = false;
			
			for ( int i = 0; !retVal && i < selectedupdates.Length; i++) {
				if ( selectedupdates[i].Type.Equals(UpdateOriginType.Quest) ) {
					retVal = true;
				}
			} 
			
			return retVal;
		}
        /// <summary>
        /// Displays unhidden updates 
        /// </summary>
        private void UseUpdates()
        {
            // With a null array nothing is shown and packageview keeps its previous value.
            if (updates != null)
            {
                packagepanel.Controls.Clear();
                logger.Information("Populating RestoreHiddenPackages table");
                this.updatedetails = new UpdateDetails[updates.Length];
                for (int i = 0; i < updates.Length; i++)
                {
                    this.updatedetails[i] = new UpdateDetails(updates[i]);
                }
          
                RestoreHiddenView pview = new RestoreHiddenView();
                pview.Dock = DockStyle.Fill;
				pview.Location = new System.Drawing.Point(0, 0);
				pview.Name = "packageview";
				pview.Size = new System.Drawing.Size(456, 288);
				pview.TabIndex = 0;
                // The view receives the details array and the ItemCheck overload of UpdateChecked,
                // so each check change in the view updates the Unhide button.
                pview.SetUpdates(updatedetails, new ItemCheckEventHandler(UpdateChecked));
                packagepanel.Controls.Clear();
                packagepanel.Controls.Add(pview);
                // Kept so UpdateChecked and UnhidePackages can read SelectedUpdates from the
                // current view.
                this.packageview = pview;
            }
            else
            {
                logger.Warning("Update array to initialize RestoreHiddenPackages screen was null!");
            }
        }

		private void UnhidePackages(Object sender, EventArgs args) {
            // The array returned by Unhide becomes the list that the rebuild below displays.
            updates = GuiController.Instance.Unhide(packageview.SelectedUpdates);
            try
            {
                // A failed save only shows a warning. The screen is still rebuilt from the array
                // returned by Unhide.
                GuiController.Instance.Sdk.DataBase.SaveChanges();
            }
            catch (Exception)
            {
                String msg = "Error occured while saving database";
                String prodText = ResourcesManager.TranslatedStrings.GetString("PRODUCT_NAME_TEXT");
                String mText = ResourcesManager.TranslatedStrings.GetString("MASTHEAD_WARNING");
                VelnelixMessageBox.ShowMessage(msg, prodText, mText, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.UseUpdates();
            // Reads the selection of the newly built view so the Unhide button matches it.
            this.UpdateChecked(this, EventArgs.Empty);
		}
        #endregion

    }

}
