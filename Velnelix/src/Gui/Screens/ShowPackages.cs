using System;
using System.Drawing;
using System.Windows.Forms;

using Telrevex.Log;

using Velnelix.Beans;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Log;

namespace Velnelix.Gui.Screens {
	/// <summary>
	/// The package view: the repository's packages in an UpdateView with its filters. The ticked
	/// packages get a status, systems, are hidden or deleted; a single one shows its readme. Each
	/// change is saved and shown at once.
	/// </summary>
	public class ShowPackages : UserControl, IScreen {

		private ILogger logger = LogManager.Logger;

		private VelnelixLabel heading;
		private Panel packagepanel;
		private IUpdateView packageview;

		private VelnelixLabel statuslabel;
		private VelnelixButton active;
		private VelnelixButton test;
		private VelnelixButton archive;
		private VelnelixButton draft;
		private VelnelixButton assign;
		private VelnelixButton hide;
		private VelnelixButton delete;
		private VelnelixButton readme;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ShowPackages() {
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
			this.packagepanel = new System.Windows.Forms.Panel();
			this.statuslabel = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.active = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.test = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.archive = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.draft = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.assign = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.hide = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.delete = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.readme = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.SuspendLayout();
			// 
			// heading
			// 
			this.heading.Dock = System.Windows.Forms.DockStyle.Top;
			this.heading.Location = new System.Drawing.Point(0, 0);
			this.heading.Name = "heading";
			this.heading.Size = new System.Drawing.Size(505, 23);
			this.heading.TabIndex = 0;
			this.heading.Text = "Tick the packages to work on and choose an action.";
			// 
			// packagepanel
			// 
			this.packagepanel.Location = new System.Drawing.Point(8, 40);
			this.packagepanel.Name = "packagepanel";
			this.packagepanel.Size = new System.Drawing.Size(488, 280);
			this.packagepanel.TabIndex = 1;
			// 
			// statuslabel
			// 
			this.statuslabel.Name = "statuslabel";
			this.statuslabel.TabIndex = 2;
			this.statuslabel.Text = "Change the status to:";
			// 
			// buttons
			// 
			this.active.Enabled = false;
			this.active.Name = "active";
			this.active.TabIndex = 3;
			this.active.Text = "Active";
			this.test.Enabled = false;
			this.test.Name = "test";
			this.test.TabIndex = 4;
			this.test.Text = "Test";
			this.archive.Enabled = false;
			this.archive.Name = "archive";
			this.archive.TabIndex = 5;
			this.archive.Text = "Archived";
			this.draft.Enabled = false;
			this.draft.Name = "draft";
			this.draft.TabIndex = 6;
			this.draft.Text = "Draft";
			this.assign.Enabled = false;
			this.assign.Name = "assign";
			this.assign.TabIndex = 7;
			this.assign.Text = "Assign systems";
			this.hide.Enabled = false;
			this.hide.Name = "hide";
			this.hide.TabIndex = 8;
			this.hide.Text = "Hide";
			this.delete.Enabled = false;
			this.delete.Name = "delete";
			this.delete.TabIndex = 9;
			this.delete.Text = "Delete";
			this.readme.Enabled = false;
			this.readme.Name = "readme";
			this.readme.TabIndex = 10;
			this.readme.Text = "Readme";
			// 
			// ShowPackages
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.packagepanel);
			this.Controls.Add(this.statuslabel);
			this.Controls.Add(this.active);
			this.Controls.Add(this.test);
			this.Controls.Add(this.archive);
			this.Controls.Add(this.draft);
			this.Controls.Add(this.assign);
			this.Controls.Add(this.hide);
			this.Controls.Add(this.delete);
			this.Controls.Add(this.readme);
			this.Controls.Add(this.heading);
			this.Name = "ShowPackages";
			this.Size = new System.Drawing.Size(505, 404);
			this.ResumeLayout(false);

		}
		#endregion

		#region IScreen - Implementation

		/// <summary>
		/// Screen Identifier
		/// </summary>
		public GuiScreen Screen { get { return GuiScreen.ShowPackages; } }

		/// <summary>
		/// Screen is a control of Screen implements IScreen but it is Useless
		/// </summary>
		public UserControl Control { get { return this; } }

		/// <summary>
		/// Description used for breadCrumb 
		/// </summary>
		public String Description { get { return ResourcesManager.GetString("NP_PACKAGE_VIEW_TEXT"); } }

		#endregion

		#region Arrange GUI

		private void AdjustComponent()
		{
			logger.Information("Adjusting ShowPackages screen...");
			//Translate
			SetNLSTexts();

			//Size of the label and buttons
			statuslabel.Size = Tools.GetLineSize(statuslabel);
			foreach (VelnelixButton button in Buttons) {
				button.Size = Tools.GetLineSize(button);
			}

			//Initialize Table
			UseUpdates();

			//Adjust Items
			ArrangeItems();

			//Control Events
			this.SizeChanged += new EventHandler(AdjustSize);
			active.Click += new EventHandler(SetActive);
			test.Click += new EventHandler(SetTest);
			archive.Click += new EventHandler(SetArchived);
			draft.Click += new EventHandler(SetDraft);
			assign.Click += new EventHandler(AssignSystems);
			hide.Click += new EventHandler(HidePackages);
			delete.Click += new EventHandler(DeletePackages);
			readme.Click += new EventHandler(ShowReadme);
		}

		private VelnelixButton[] Buttons {
			get { return new VelnelixButton[] { active, test, archive, draft, assign, hide, delete, readme }; }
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
		/// The heading on top, the table below it, and at the bottom two rows: the statuses after
		/// their label, then the other actions.
		/// </summary>
		private void ArrangeItems() {
			int h = 0;
			h += Tools.ArrangeItem(heading, h, 10);
			packagepanel.Location = new Point(5, h);
			packagepanel.Size = new Size(this.Width - 10, Math.Max(0, this.Height - 2 * (active.Height + 5) - h - 10));

			int w = 5;
			h = this.Height - 2 * (active.Height + 5);
			statuslabel.Location = new Point(w, h + (active.Height - statuslabel.Height) / 2);
			w += statuslabel.Width + 5;
			foreach (VelnelixButton button in new VelnelixButton[] { active, test, archive, draft }) {
				button.Location = new Point(w, h);
				w += button.Width + 5;
			}

			w = 5;
			h += active.Height + 5;
			foreach (VelnelixButton button in new VelnelixButton[] { assign, hide, delete, readme }) {
				button.Location = new Point(w, h);
				w += button.Width + 5;
			}
		}

		private void SetNLSTexts() {
			heading.Text = ResourcesManager.GetString("SHOW_PACKAGES_HEADING_TEXT");
			statuslabel.Text = ResourcesManager.GetString("SHOW_PACKAGES_SET_STATUS_TEXT");
			active.Text = ResourcesManager.GetString("SHOW_PACKAGES_ACTIVE_TEXT");
			test.Text = ResourcesManager.GetString("SHOW_PACKAGES_TEST_TEXT");
			archive.Text = ResourcesManager.GetString("SHOW_PACKAGES_ARCHIVE_TEXT");
			draft.Text = ResourcesManager.GetString("SHOW_PACKAGES_DRAFT_TEXT");
			assign.Text = ResourcesManager.GetString("SHOW_PACKAGES_ASSIGN_TEXT");
			hide.Text = ResourcesManager.GetString("SHOW_PACKAGES_HIDE_TEXT");
			delete.Text = ResourcesManager.GetString("SHOW_PACKAGES_DELETE_TEXT");
			readme.Text = ResourcesManager.GetString("README_TEXT");
		}

		/// <summary>
		/// The actions need ticked packages; the readme exactly one.
		/// </summary>
		private void UpdateChecked(Object sender, EventArgs args) {
			int selected = packageview.SelectedUpdates.Length;
			foreach (VelnelixButton button in Buttons) {
				button.Enabled = selected > 0;
			}
			readme.Enabled = selected == 1;
		}

		/// <summary>
		/// Shows the repository's packages: the first time in a new UpdateView, later in the same
		/// one, which keeps its filters and ticks.
		/// </summary>
		private void UseUpdates()
		{
			Update[] updates = new Update[0];
			try {
				updates = GuiController.Instance.RepositoryPackages;
			} catch (Exception e) {
				logger.Error("The packages of the repository could not be read", e);
			}
			logger.Information("Populating ShowPackages table with " + updates.Length + " packages");
			UpdateDetails[] updatedetails = new UpdateDetails[updates.Length];
			for (int i = 0; i < updates.Length; i++) {
				updatedetails[i] = new UpdateDetails(updates[i]);
			}

			if (packageview == null) {
				UpdateView pview = new UpdateView(updatedetails, new EventHandler(UpdateChecked));
				pview.Dock = DockStyle.Fill;
				pview.Name = "packageview";
				pview.TabIndex = 0;
				packagepanel.Controls.Add(pview);
				this.packageview = pview;
			} else {
				packageview.SetUpdates(updatedetails, new EventHandler(UpdateChecked));
			}
			UpdateChecked(this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs a change of the repository; a failure is told and the view shows what was saved.
		/// </summary>
		private void Change(Action change, string what) {
			Cursor = Cursors.WaitCursor;
			try {
				change();
			} catch (Exception e) {
				logger.Error("The packages could not be " + what, e);
				GuiController.Instance.ShowDialogUnableToContinue(ResourcesManager.GetString("SHOW_PACKAGES_CHANGE_FAILED_TEXT"), UnableToContinueType.ERROR);
			} finally {
				Cursor = Cursors.Default;
			}
			UseUpdates();
		}

		private void SetStatus(UpdateStatus status) {
			Update[] selected = packageview.SelectedUpdates;
			Change(delegate { GuiController.Instance.ChangeStatus(selected, status); }, "set to " + status);
		}

		private void SetActive(Object sender, EventArgs args) {
			SetStatus(UpdateStatus.Active);
		}

		private void SetTest(Object sender, EventArgs args) {
			SetStatus(UpdateStatus.Test);
		}

		private void SetArchived(Object sender, EventArgs args) {
			SetStatus(UpdateStatus.Archived);
		}

		private void SetDraft(Object sender, EventArgs args) {
			SetStatus(UpdateStatus.Draft);
		}

		private void AssignSystems(Object sender, EventArgs args) {
			AssignSystem dialog = new AssignSystem(packageview.SelectedUpdates);
			dialog.ShowDialog(FindForm());
			bool saved = dialog.Saved;
			dialog.Dispose();
			if (saved) {
				UseUpdates();
			}
		}

		private void HidePackages(Object sender, EventArgs args) {
			Update[] selected = packageview.SelectedUpdates;
			Change(delegate { GuiController.Instance.HidePackages(selected); }, "hidden");
		}

		/// <summary>
		/// Deletes the ticked packages once the user agrees; when only they went, the view drops
		/// them, else (other versions too) it shows the repository again.
		/// </summary>
		private void DeletePackages(Object sender, EventArgs args) {
			Update[] selected = packageview.SelectedUpdates;
			String prodText = ResourcesManager.ProductNameText;
			String mText = ResourcesManager.GetString("MASTHEAD_WARNING");
			if (VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("SHOW_PACKAGES_DELETE_CONFIRM_TEXT", selected.Length.ToString()),
				prodText, mText, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
				return;
			}
			Update[] deleted = new Update[0];
			try {
				deleted = GuiController.Instance.DeletePackages(selected);
			} catch (Exception e) {
				logger.Error("The packages could not be deleted", e);
				GuiController.Instance.ShowDialogUnableToContinue(ResourcesManager.GetString("SHOW_PACKAGES_CHANGE_FAILED_TEXT"), UnableToContinueType.ERROR);
			}
			if (deleted.Length == selected.Length) {
				packageview.DeleteSelectedUpdates();
			} else {
				UseUpdates();
			}
		}

		private void ShowReadme(Object sender, EventArgs args) {
			GuiController.Instance.ShowDialogReadme(packageview.SelectedUpdates[0]);
		}
		#endregion

	}

}
