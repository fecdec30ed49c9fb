/*
 * Dialog that asks what to do with packages when a previous version of them is found: archive,
 * overwrite, or hide for this package only or for all future ones. The radio buttons write their
 * choice into Action, and the checkbox writes ApplyAll; the caller reads both after the dialog
 * closes, and Cancel resets Action to None. The constructor stores the package text, builds the
 * controls, then sets the translated texts before adjustComponents lays them out. The layout
 * depends on text sizes and runs again on every size change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;
using Velnelix.Log;

using Telrevex.Log;

namespace Velnelix.Gui.Dialog
{
	/// <summary>
	/// Asks what to do with a package when a previous version of it is found.
	/// </summary>
	public class PreviousVersionFound : VelnelixDialog
	{
		Velnelix.SettingsManager.SettingsManager sm = Velnelix.SettingsManager.SettingsManager.Instance;
		Telrevex.Log.ILogger log = Velnelix.Log.LogManager.Logger;

		/// <summary>
		/// None is the starting value and the value left by Cancel.
		/// </summary>
		public enum PreviousVersionAction 
		{ 
			None,
			Hide, 
			HideAll, 
			OverWrite, 
			Archive
		};

		PreviousVersionFound.PreviousVersionAction action;
		string packages = "";
		bool applyAll;

		private VelnelixButton tbtOK;
		private VelnelixButton tbtCancel;
		private VelnelixRadioButton trbArchive;
		private VelnelixRadioButton trbOverwrite;
		private VelnelixRadioButton trbHide;
		private VelnelixRadioButton trbAllFuture;
		private VelnelixRadioButton trbOnlyThis;
		private VelnelixLabel ttbDescription;
		private VelnelixCheckBox tcbApplyAll;
		private System.Windows.Forms.Panel panel1;

		private System.ComponentModel.Container components = null;

		public PreviousVersionFound(string pack)
		{
			log.Information("Initializing Previous Version Found Dialog");
			log.Information("Previous Version Found Description received: " + pack);
			// Must be stored before postInitialize, which inserts it into the description text.
			packages = pack;
			InitializeComponent();
			postInitialize();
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

		private void InitializeComponent()
		{
			this.tbtOK = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.trbArchive = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
			this.trbOverwrite = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
			this.trbHide = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
			this.trbAllFuture = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
			this.trbOnlyThis = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
			this.tcbApplyAll = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.ttbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// masthead
			// 
			this.masthead.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.masthead.Dock = System.Windows.Forms.DockStyle.Top;
			this.masthead.Name = "masthead";
			this.masthead.Size = new System.Drawing.Size(700, 39);
			this.masthead.Title = ResourcesManager.TranslatedStrings.GetString("DIALOG_PREVIOUS_VERSION_FOUND", new string[0]);
			// 
			// tbtOK
			// 
			this.tbtOK.Location = new System.Drawing.Point(144, 288);
			this.tbtOK.Name = "tbtOK";
			this.tbtOK.Size = new System.Drawing.Size(56, 23);
			this.tbtOK.TabIndex = 6;
			this.tbtOK.Text = "OK";
			this.tbtOK.Click += new System.EventHandler(this.tbtOK_Click);
			// 
			// tbtCancel
			// 
			this.tbtCancel.Location = new System.Drawing.Point(216, 288);
			this.tbtCancel.Name = "tbtCancel";
			this.tbtCancel.Size = new System.Drawing.Size(56, 23);
			this.tbtCancel.TabIndex = 6;
			this.tbtCancel.Text = "Cancel";
			this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
			// 
			// trbArchive
			// 
			this.trbArchive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trbArchive.Location = new System.Drawing.Point(80, -138);
			this.trbArchive.Name = "trbArchive";
			this.trbArchive.Size = new System.Drawing.Size(600, 24);
			this.trbArchive.TabIndex = 7;
			this.trbArchive.CheckedChanged += new System.EventHandler(this.trbArchive_CheckedChanged);
			// 
			// trbOverwrite
			// 
			this.trbOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trbOverwrite.Location = new System.Drawing.Point(80, -114);
			this.trbOverwrite.Name = "trbOverwrite";
			this.trbOverwrite.Size = new System.Drawing.Size(600, 24);
			this.trbOverwrite.TabIndex = 8;
			this.trbOverwrite.CheckedChanged += new System.EventHandler(this.trbOverwrite_CheckedChanged);
			// 
			// trbHide
			// 
			this.trbHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trbHide.Location = new System.Drawing.Point(80, -90);
			this.trbHide.Name = "trbHide";
			this.trbHide.Size = new System.Drawing.Size(600, 24);
			this.trbHide.TabIndex = 9;
			this.trbHide.CheckedChanged += new System.EventHandler(this.trbHide_CheckedChanged);
			// 
			// trbAllFuture
			// 
			this.trbAllFuture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trbAllFuture.Location = new System.Drawing.Point(8, 24);
			this.trbAllFuture.Name = "trbAllFuture";
			this.trbAllFuture.Size = new System.Drawing.Size(576, 24);
			this.trbAllFuture.TabIndex = 10;
			this.trbAllFuture.CheckedChanged += new System.EventHandler(this.trbAllFuture_CheckedChanged);
			// 
			// trbOnlyThis
			// 
			this.trbOnlyThis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trbOnlyThis.Location = new System.Drawing.Point(8, 0);
			this.trbOnlyThis.Name = "trbOnlyThis";
			this.trbOnlyThis.Size = new System.Drawing.Size(576, 24);
			this.trbOnlyThis.TabIndex = 11;
			this.trbOnlyThis.CheckedChanged += new System.EventHandler(this.trbOnlyThis_CheckedChanged);
			// 
			// tcbApplyAll
			// 
			this.tcbApplyAll.Location = new System.Drawing.Point(80, this.trbAllFuture.Location.Y + ResourcesManager.PlainFont.Height);
			this.tcbApplyAll.Name = "tcbApplyAll";
			this.tcbApplyAll.Size = new System.Drawing.Size(600, 24);
			this.tcbApplyAll.TabIndex = 7;
			this.tcbApplyAll.CheckedChanged += new System.EventHandler(this.tcbApplyAll_CheckedChanged);
			// 
			// ttbDescription
			// 
			this.ttbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ttbDescription.Location = new System.Drawing.Point(64, -194);
			this.ttbDescription.Name = "ttbDescription";
			this.ttbDescription.Size = new System.Drawing.Size(616, 48);
			this.ttbDescription.TabIndex = 7;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.trbOnlyThis);
			this.panel1.Controls.Add(this.trbAllFuture);
			this.panel1.Location = new System.Drawing.Point(96, -66);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 48);
			this.panel1.TabIndex = 12;
			// 
			// PreviousVersionFound
			// 
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(700, 318);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tbtCancel);
			this.Controls.Add(this.ttbDescription);
			this.Controls.Add(this.tbtOK);
			this.Controls.Add(this.trbArchive);
			this.Controls.Add(this.trbOverwrite);
			this.Controls.Add(this.trbHide);
			this.Controls.Add(this.tcbApplyAll);
			this.Name = "PreviousVersionFound";
			this.SizeChanged += new System.EventHandler(this.PreviousVersionFound_SizeChanged);
			this.Controls.SetChildIndex(this.tcbApplyAll, 0);
			this.Controls.SetChildIndex(this.trbHide, 0);
			this.Controls.SetChildIndex(this.trbOverwrite, 0);
			this.Controls.SetChildIndex(this.trbArchive, 0);
			this.Controls.SetChildIndex(this.tbtOK, 0);
			this.Controls.SetChildIndex(this.ttbDescription, 0);
			this.Controls.SetChildIndex(this.tbtCancel, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.masthead, 0);
			this.panel1.ResumeLayout(false);
			this.CenterToScreen();
			this.ResumeLayout(false);

		}

		public PreviousVersionFound.PreviousVersionAction Action
		{
			get { return action; }
			set { action = value; }
		}

		public bool ApplyAll
		{
			get { return applyAll; }
			set { applyAll = value; }
		}

		#region Private Methods

		private void postInitialize()
		{
			log.Information("Portinitialize Previous Version Found Dialog");
			tbtOK.Text = ResourcesManager.TranslatedStrings.GetString("OK_TEXT", new string[0]); 
			tbtCancel.Text = ResourcesManager.TranslatedStrings.GetString("CANCEL_TEXT", new string[0]);

			ttbDescription.Text = ResourcesManager.TranslatedStrings.GetString("PVF_DESC", new string[] { packages });
			trbArchive.Text = ResourcesManager.TranslatedStrings.GetString("PVF_ARCHIVE", new string[0]);
			trbOverwrite.Text = ResourcesManager.TranslatedStrings.GetString("PVF_OVERWRITE", new string[0]);
			trbHide.Text = ResourcesManager.TranslatedStrings.GetString("PVF_HIDE", new string[0]);
			trbAllFuture.Text = ResourcesManager.TranslatedStrings.GetString("PVF_ALL_FUTURE", new string[0]);
			trbOnlyThis.Text = ResourcesManager.TranslatedStrings.GetString("PVF_ONLY_THIS", new string[0]);
			tcbApplyAll.Text = ResourcesManager.TranslatedStrings.GetString("PVF_TO_ALL_PACKAGES", new string[0]);

			trbArchive.Select();
			trbArchive.AutoCheck = true;
			// The Only-this and All-future options start disabled; trbHide_CheckedChanged enables
			// them only while Hide is checked.
			trbAllFuture.Enabled = false;
			trbOnlyThis.Enabled = false;
			// Runs after every text is set, because each control is sized from its text.
			adjustComponents();
		}

		private void adjustComponents()
		{
			int horzMargin = 10;
			int tempInt;
			// With AutoScroll on, child locations are relative to the scrolled view; scrolling
			// back to the origin first makes the computed positions absolute.
			this.AutoScrollPosition = new Point(0, 0);

			Point pt = masthead.Location;
			int y = pt.Y + masthead.Size.Height;
			int x = 0;
			int i = 2;

			// Controls are stacked down from the masthead bottom, each placed at y and then y
			// moved to its bottom plus 2 px; e.g. masthead height 39 and description height 48 put
			// Archive at y = 89.
			ttbDescription.Size = Tools.GetOptimumSize(ttbDescription);
			ttbDescription.Location = new Point(horzMargin, y);
			pt = ttbDescription.Location;
			y = pt.Y + ttbDescription.Size.Height + i;

			trbArchive.Size = Tools.GetOptimumSize(trbArchive);
			trbArchive.Location = new Point(horzMargin, y);
			pt = trbArchive.Location;
			y = pt.Y + trbArchive.Size.Height + i;
			x = trbArchive.Size.Width;

			trbOverwrite.Size = Tools.GetOptimumSize(trbOverwrite);
			trbOverwrite.Location = new Point(horzMargin, y);
			pt = trbOverwrite.Location;
			y = pt.Y + trbOverwrite.Size.Height + i;

			if(x < trbOverwrite.Size.Width)
				x = trbOverwrite.Size.Width;

			trbHide.Size = Tools.GetOptimumSize(trbHide);
			trbHide.Location = new Point(horzMargin, y);
			pt = trbHide.Location;
			y = pt.Y + trbHide.Size.Height + i;
			
			// Make space for radio buttons AllFuture / OnlyThis
			tempInt = horzMargin*2;
			// Indented 20 px, twice the margin, so the two sub-options sit under the Hide option.
			panel1.Location = new Point(tempInt, y);

			trbOnlyThis.Size = Tools.GetOptimumSize(trbOnlyThis);
			// Coordinates inside the panel restart at 0, so after AllFuture y is the height the
			// panel needs; only the height is applied, and the width is kept.
			trbOnlyThis.Location = new Point(horzMargin, 0);
			pt = trbOnlyThis.Location;
			y = pt.Y + trbOnlyThis.Size.Height + i;


			trbAllFuture.Size = Tools.GetOptimumSize(trbAllFuture);
			trbAllFuture.Location = new Point(horzMargin, y);
			pt = trbAllFuture.Location;
			y = pt.Y + trbAllFuture.Size.Height + i;
			tempInt = horzMargin*3 + trbAllFuture.Size.Width;

			panel1.Size = new Size(panel1.Size.Width, y);
			panel1.Controls.Add(trbOnlyThis);
			panel1.Controls.Add(trbAllFuture);
			panel1.ResumeLayout(false);
		
			pt = panel1.Location;
			// The checkbox sits a full 10 px margin below the panel rather than the 2 px gap.
			y = pt.Y + panel1.Size.Height + horzMargin;
			
			tcbApplyAll.Size = Tools.GetLineSize(tcbApplyAll.Text, tcbApplyAll.Font);

			tcbApplyAll.Location = new Point(horzMargin, y);
			pt = tcbApplyAll.Location;
			y = pt.Y + tcbApplyAll.Size.Height + i;

			// The buttons sit on either side of the dialog's horizontal center; e.g. width 700 and
			// button width 56 put OK at x = 284 and Cancel at x = 360.
			x = this.Size.Width/2;

			Size size1 = Tools.GetLineSize(tbtOK.Text, tbtOK.Font);
			Size size2 = Tools.GetLineSize(tbtCancel.Text, tbtCancel.Font);

			// Both buttons take the wider of the two text sizes so they match.
			if (size2.Width > size1.Width)
			{
				size1 = Tools.GetLineSize(tbtCancel.Text, tbtCancel.Font);
			}

			tbtOK.Size = size1;
			tbtOK.Location = new Point(x - size1.Width - horzMargin, tcbApplyAll.Location.Y + ResourcesManager.PlainFont.Height * 2);

			tbtCancel.Size = size1;
			tbtCancel.Location = new Point(x + horzMargin, tcbApplyAll.Location.Y + ResourcesManager.PlainFont.Height * 2);

			pt = this.tbtOK.Location;
			y = pt.Y + tbtOK.Size.Height + i;

			// With AutoScroll on, this 1x1 label stretches the scrollable area down to just below
			// the buttons.
			Label lbText = new Label();
			lbText.Size = new Size(1, 1);
			lbText.Location = new Point(x, y);
			this.Controls.Add(lbText);

			// Setting Size raises SizeChanged, which re-runs this layout; the repeat stops once
			// the computed height no longer changes the size.
			this.Size = new Size(this.Size.Width, y + 40);
		}

		#endregion
		

		#region events

		private void tbtOK_Click(object sender, EventArgs e)
		{
			log.Information("Closing Previous Version Found Dialog");
			// OK leaves Action and ApplyAll as the radio buttons and checkbox last set them.
			Close();
		}

		private void trbArchive_CheckedChanged(object sender, EventArgs e)
		{
			Action = PreviousVersionFound.PreviousVersionAction.Archive;
		}

		private void trbOverwrite_CheckedChanged(object sender, EventArgs e)
		{
			Action = PreviousVersionFound.PreviousVersionAction.OverWrite;
		}

		private void trbHide_CheckedChanged(object sender, EventArgs e)
		{
			// Checking Hide enables the sub-options and clicks Only-this, so hiding this package
			// only is the default; unchecking Hide disables them but leaves their checked state as
			// it is.
			if(trbHide.Checked)
			{
				trbOnlyThis.Enabled = true;
				trbAllFuture.Enabled = true;
				trbOnlyThis.PerformClick();
				Action = PreviousVersionFound.PreviousVersionAction.Hide;
			}
			else
			{
				trbOnlyThis.Enabled = false;
				trbAllFuture.Enabled = false;
			}
		}

		private void trbAllFuture_CheckedChanged(object sender, EventArgs e)
		{
			Action = PreviousVersionFound.PreviousVersionAction.HideAll;
		}

		private void trbOnlyThis_CheckedChanged(object sender, EventArgs e)
		{
			Action = PreviousVersionFound.PreviousVersionAction.Hide;
		}

		private void tcbApplyAll_CheckedChanged(object sender, EventArgs e)
		{
			if(tcbApplyAll.Checked)
			{
				ApplyAll = true;
			}
			else
			{
				ApplyAll = false;
			}
		}

		private void tbtOK_Click_1(object sender, EventArgs e)
		{
			log.Information("Closing Add Systems To Search Dialog");
			Close();
		}

		private void tbtCancel_Click(object sender, EventArgs e)
		{
			// ApplyAll is not reset, so it keeps its last value after Cancel.
			Action = PreviousVersionFound.PreviousVersionAction.None;
			log.Information("Closing Previous Version Found Dialog");
			Close();
		}

		private void PreviousVersionFound_SizeChanged(object sender, EventArgs e)
		{
			// Every resize re-runs the full layout, including the dialog height.
			adjustComponents();
		}

		#endregion
	}	//END Class PreviousVersionFound
}	//END Namespace Velnelix.Gui.Dialog
