using System;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.Nls;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;

namespace Velnelix.Mivoza.Gui
{
	/// <summary>
	/// The package editor window: the list of sections on the left, the current section on the
	/// right, Save and Close below. Closing with unsaved changes asks first.
	/// </summary>
	public class MainForm : Form, IMainGUI
	{
		#region -> fields <-
		private StringRepository transTexts = XmlPackageProjectModule.Resources.TranslatedTexts;
		private IProjectModule project;
		private string currentHelpTopic = "";
		private ListBox tlbSections;
		private Panel tpnlWorkArea;
		private Panel tpnlButtons;
		private VelnelixLabel tlbDescription;
		private VelnelixButton tbtSave;
		private VelnelixButton tbtClose;
		#endregion

		#region -> construction <-
		public MainForm()
		{
			InitializeComponent();
			this.Icon = ResourcesManager.AppIcon;
			this.tbtSave.Text = transTexts["EDITOR_SAVE_TEXT"];
			this.tbtClose.Text = transTexts["EDITOR_CLOSE_TEXT"];
		}

		private void InitializeComponent()
		{
			this.tlbSections = new ListBox();
			this.tpnlWorkArea = new Panel();
			this.tpnlButtons = new Panel();
			this.tlbDescription = new VelnelixLabel();
			this.tbtSave = new VelnelixButton();
			this.tbtClose = new VelnelixButton();
			this.SuspendLayout();
			this.tlbSections.Dock = DockStyle.Left;
			this.tlbSections.IntegralHeight = false;
			this.tlbSections.Width = 160;
			this.tlbSections.SelectedIndexChanged += new EventHandler(this.tlbSections_SelectedIndexChanged);
			this.tlbDescription.Dock = DockStyle.Top;
			this.tlbDescription.Height = 30;
			this.tpnlWorkArea.Dock = DockStyle.Fill;
			this.tpnlWorkArea.Controls.Add(this.tlbDescription);
			this.tbtSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tbtSave.Location = new Point(540, 7);
			this.tbtSave.Size = new Size(75, 23);
			this.tbtSave.Click += new EventHandler(this.tbtSave_Click);
			this.tbtClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tbtClose.Location = new Point(620, 7);
			this.tbtClose.Size = new Size(75, 23);
			this.tbtClose.Click += new EventHandler(this.tbtClose_Click);
			this.tpnlButtons.Size = new Size(700, 38);
			this.tpnlButtons.Controls.Add(this.tbtSave);
			this.tpnlButtons.Controls.Add(this.tbtClose);
			this.tpnlButtons.Dock = DockStyle.Bottom;
			this.ClientSize = new Size(700, 560);
			this.Controls.Add(this.tpnlWorkArea);
			this.Controls.Add(this.tlbSections);
			this.Controls.Add(this.tpnlButtons);
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion

		#region -> properties <-
		/// <summary>
		/// The project shown; setting it puts its work area and sections in the window.
		/// </summary>
		public IProjectModule Project
		{
			get
			{
				return project;
			}
			set
			{
				project = value;
				tpnlWorkArea.Controls.Clear();
				tlbSections.Items.Clear();
				if (project != null)
				{
					project.ProjectWorkArea.Dock = DockStyle.Fill;
					tpnlWorkArea.Controls.Add(project.ProjectWorkArea);
					tpnlWorkArea.Controls.Add(tlbDescription);
					foreach (IProjectSection section in project.Sections)
					{
						tlbSections.Items.Add(section.SectionName);
						section.StatusChange += new EventHandler(this.section_StatusChange);
					}
					project.Change += new EventHandler(this.project_Change);
					project.SectionSelect += new EventHandler(this.project_SectionSelect);
				}
				updateTitle();
			}
		}

		public Form MainGui
		{
			get
			{
				return this;
			}
		}

		public string CurrentHelpTopic
		{
			get
			{
				return currentHelpTopic;
			}
			set
			{
				currentHelpTopic = value;
			}
		}
		#endregion

		#region -> methods <-
		/// <summary>
		/// There is no help file for the editor on this system; the topic is only logged.
		/// </summary>
		public void ShowHelp()
		{
			Velnelix.Log.LogManager.Logger.Information("Help topic asked: " + currentHelpTopic);
		}

		private void updateTitle()
		{
			string title = transTexts["EDITOR_TITLE_TEXT"];
			if (project != null)
			{
				title += " - " + project.ProjectName + (project.Saved ? "" : " *");
			}
			this.Text = title;
		}

		/// <summary>
		/// Asks whether to save the changes; false when the user cancels or the save fails.
		/// </summary>
		private bool askForSave()
		{
			if (project == null || project.Saved)
			{
				return true;
			}
			DialogResult result = GuiManager.AskForSaveChanges();
			if (result == DialogResult.Cancel)
			{
				return false;
			}
			if (result == DialogResult.Yes)
			{
				return save();
			}
			return true;
		}

		private bool save()
		{
			try
			{
				project.Save();
				return true;
			}
			catch (Exception exception)
			{
				Velnelix.Log.LogManager.Logger.Error("Error saving the package", exception);
				GuiManager.ShowErrorMessage(exception.Message, transTexts["EDITOR_SAVE_ERROR_TEXT"]);
				return false;
			}
		}
		#endregion

		#region -> event handlers <-
		private void tlbSections_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (project != null && tlbSections.SelectedIndex >= 0)
			{
				IProjectSection section = project.Sections[tlbSections.SelectedIndex];
				if (project.CurrentSection != section)
				{
					project.CurrentSection = section;
				}
				tlbDescription.Text = section.SectionDescription;
			}
		}

		private void project_SectionSelect(object sender, EventArgs e)
		{
			tlbSections.SelectedIndex = Array.IndexOf(project.Sections, project.CurrentSection);
		}

		private void project_Change(object sender, EventArgs e)
		{
			updateTitle();
		}

		private void section_StatusChange(object sender, EventArgs e)
		{
			tlbSections.Invalidate();
		}

		private void tbtSave_Click(object sender, EventArgs e)
		{
			save();
		}

		private void tbtClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!askForSave())
			{
				e.Cancel = true;
				return;
			}
			if (project != null)
			{
				project.Close();
			}
		}

		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (project != null)
			{
				project.ProcessKeyEvent(e);
			}
		}
		#endregion
	}
}
