using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Velnelix.Log;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// The user settings the program reads: the repository location, the questions before
	/// closing and before removing, the licence notice, the status, severity and licence display
	/// given to new packages, and the user and password of the connection. Save keeps them in the
	/// registry (SettingsManager.Close), so the next start shows them.
	/// </summary>
	public class ModifySettings : UserControl, IScreen
	{
		private const string YES = "YES";
		private const string NO = "NO";

		private ILogger log = LogManager.Logger;
		private Velnelix.SettingsManager.SettingsManager settings = Velnelix.SettingsManager.SettingsManager.Instance;

		/// <summary>
		/// The values offered in the three combo boxes, in the order of their texts.
		/// </summary>
		private static readonly UpdateStatus[] statuses = { UpdateStatus.Active, UpdateStatus.Test, UpdateStatus.Draft, UpdateStatus.Archived };
		private static readonly SeverityType[] severities = { SeverityType.Default, SeverityType.Critical, SeverityType.Recommended, SeverityType.Optional };
		private static readonly DisplayUpdateLicense[] licenseDisplays = { DisplayUpdateLicense.Default, DisplayUpdateLicense.Display, DisplayUpdateLicense.NotDisplay };

		private VelnelixLabel tlbHeading;
		private VelnelixLabel tlbRepository;
		private VelnelixTextBox ttbRepository;
		private VelnelixButton tbBrowse;
		private VelnelixCheckBox tcbAskBeforeClosing;
		private VelnelixCheckBox tcbAskBeforeRemove;
		private VelnelixCheckBox tcbLicenseNotice;
		private VelnelixLabel tlbStatus;
		private VelnelixComboBox tcbStatus;
		private VelnelixLabel tlbSeverity;
		private VelnelixComboBox tcbSeverity;
		private VelnelixLabel tlbLicense;
		private VelnelixComboBox tcbLicense;
		private VelnelixLabel tlbUser;
		private VelnelixTextBox ttbUser;
		private VelnelixLabel tlbPassword;
		private VelnelixTextBox ttbPassword;
		private VelnelixButton tbSave;
		private FolderBrowserDialog folderBrowserDialog;
		private System.ComponentModel.Container components = null;

		public ModifySettings()
		{
			log.Information("Initialize ModifySettings Screen");
			InitializeComponent();
			SetNlsText();
			ShowSettings();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.tlbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tlbRepository = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbRepository = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tbBrowse = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tcbAskBeforeClosing = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.tcbAskBeforeRemove = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.tcbLicenseNotice = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.tlbStatus = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbStatus = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbSeverity = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbSeverity = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbLicense = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbLicense = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbUser = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbUser = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tlbPassword = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbPassword = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tbSave = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// tlbHeading
			// 
			this.tlbHeading.Location = new System.Drawing.Point(8, 8);
			this.tlbHeading.Name = "tlbHeading";
			this.tlbHeading.Size = new System.Drawing.Size(480, 24);
			this.tlbHeading.TabIndex = 0;
			// 
			// tlbRepository
			// 
			this.tlbRepository.Location = new System.Drawing.Point(8, 44);
			this.tlbRepository.Name = "tlbRepository";
			this.tlbRepository.Size = new System.Drawing.Size(160, 21);
			this.tlbRepository.TabIndex = 1;
			// 
			// ttbRepository
			// 
			this.ttbRepository.Location = new System.Drawing.Point(176, 44);
			this.ttbRepository.Name = "ttbRepository";
			this.ttbRepository.Size = new System.Drawing.Size(232, 21);
			this.ttbRepository.TabIndex = 2;
			// 
			// tbBrowse
			// 
			this.tbBrowse.Location = new System.Drawing.Point(416, 43);
			this.tbBrowse.Name = "tbBrowse";
			this.tbBrowse.Size = new System.Drawing.Size(80, 23);
			this.tbBrowse.TabIndex = 3;
			this.tbBrowse.Click += new System.EventHandler(this.tbBrowse_Click);
			// 
			// tcbAskBeforeClosing
			// 
			this.tcbAskBeforeClosing.Location = new System.Drawing.Point(8, 80);
			this.tcbAskBeforeClosing.Name = "tcbAskBeforeClosing";
			this.tcbAskBeforeClosing.Size = new System.Drawing.Size(480, 21);
			this.tcbAskBeforeClosing.TabIndex = 4;
			// 
			// tcbAskBeforeRemove
			// 
			this.tcbAskBeforeRemove.Location = new System.Drawing.Point(8, 106);
			this.tcbAskBeforeRemove.Name = "tcbAskBeforeRemove";
			this.tcbAskBeforeRemove.Size = new System.Drawing.Size(480, 21);
			this.tcbAskBeforeRemove.TabIndex = 5;
			// 
			// tcbLicenseNotice
			// 
			this.tcbLicenseNotice.Location = new System.Drawing.Point(8, 132);
			this.tcbLicenseNotice.Name = "tcbLicenseNotice";
			this.tcbLicenseNotice.Size = new System.Drawing.Size(480, 21);
			this.tcbLicenseNotice.TabIndex = 6;
			// 
			// tlbStatus
			// 
			this.tlbStatus.Location = new System.Drawing.Point(8, 168);
			this.tlbStatus.Name = "tlbStatus";
			this.tlbStatus.Size = new System.Drawing.Size(160, 21);
			this.tlbStatus.TabIndex = 7;
			// 
			// tcbStatus
			// 
			this.tcbStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbStatus.Location = new System.Drawing.Point(176, 168);
			this.tcbStatus.Name = "tcbStatus";
			this.tcbStatus.Size = new System.Drawing.Size(160, 21);
			this.tcbStatus.TabIndex = 8;
			// 
			// tlbSeverity
			// 
			this.tlbSeverity.Location = new System.Drawing.Point(8, 198);
			this.tlbSeverity.Name = "tlbSeverity";
			this.tlbSeverity.Size = new System.Drawing.Size(160, 21);
			this.tlbSeverity.TabIndex = 9;
			// 
			// tcbSeverity
			// 
			this.tcbSeverity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbSeverity.Location = new System.Drawing.Point(176, 198);
			this.tcbSeverity.Name = "tcbSeverity";
			this.tcbSeverity.Size = new System.Drawing.Size(160, 21);
			this.tcbSeverity.TabIndex = 10;
			// 
			// tlbLicense
			// 
			this.tlbLicense.Location = new System.Drawing.Point(8, 228);
			this.tlbLicense.Name = "tlbLicense";
			this.tlbLicense.Size = new System.Drawing.Size(160, 21);
			this.tlbLicense.TabIndex = 11;
			// 
			// tcbLicense
			// 
			this.tcbLicense.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbLicense.Location = new System.Drawing.Point(176, 228);
			this.tcbLicense.Name = "tcbLicense";
			this.tcbLicense.Size = new System.Drawing.Size(160, 21);
			this.tcbLicense.TabIndex = 12;
			// 
			// tlbUser
			// 
			this.tlbUser.Location = new System.Drawing.Point(8, 264);
			this.tlbUser.Name = "tlbUser";
			this.tlbUser.Size = new System.Drawing.Size(160, 21);
			this.tlbUser.TabIndex = 13;
			// 
			// ttbUser
			// 
			this.ttbUser.Location = new System.Drawing.Point(176, 264);
			this.ttbUser.Name = "ttbUser";
			this.ttbUser.Size = new System.Drawing.Size(160, 21);
			this.ttbUser.TabIndex = 14;
			// 
			// tlbPassword
			// 
			this.tlbPassword.Location = new System.Drawing.Point(8, 294);
			this.tlbPassword.Name = "tlbPassword";
			this.tlbPassword.Size = new System.Drawing.Size(160, 21);
			this.tlbPassword.TabIndex = 15;
			// 
			// ttbPassword
			// 
			this.ttbPassword.Location = new System.Drawing.Point(176, 294);
			this.ttbPassword.Name = "ttbPassword";
			this.ttbPassword.PasswordChar = '*';
			this.ttbPassword.Size = new System.Drawing.Size(160, 21);
			this.ttbPassword.TabIndex = 16;
			// 
			// tbSave
			// 
			this.tbSave.Location = new System.Drawing.Point(176, 336);
			this.tbSave.Name = "tbSave";
			this.tbSave.Size = new System.Drawing.Size(80, 23);
			this.tbSave.TabIndex = 17;
			this.tbSave.Click += new System.EventHandler(this.tbSave_Click);
			// 
			// ModifySettings
			// 
			this.Controls.Add(this.tlbHeading);
			this.Controls.Add(this.tlbRepository);
			this.Controls.Add(this.ttbRepository);
			this.Controls.Add(this.tbBrowse);
			this.Controls.Add(this.tcbAskBeforeClosing);
			this.Controls.Add(this.tcbAskBeforeRemove);
			this.Controls.Add(this.tcbLicenseNotice);
			this.Controls.Add(this.tlbStatus);
			this.Controls.Add(this.tcbStatus);
			this.Controls.Add(this.tlbSeverity);
			this.Controls.Add(this.tcbSeverity);
			this.Controls.Add(this.tlbLicense);
			this.Controls.Add(this.tcbLicense);
			this.Controls.Add(this.tlbUser);
			this.Controls.Add(this.ttbUser);
			this.Controls.Add(this.tlbPassword);
			this.Controls.Add(this.ttbPassword);
			this.Controls.Add(this.tbSave);
			this.Name = "ModifySettings";
			this.Size = new System.Drawing.Size(505, 400);
			this.ResumeLayout(false);
		}
		#endregion

		#region IScreen Members

		public GuiScreen Screen
		{
			get { return GuiScreen.ModifySettings; }
		}

		public UserControl Control
		{
			get { return this; }
		}

		public string Description
		{
			get { return ResourcesManager.TranslatedStrings.GetString("NP_MODIFY_SETTINGS_TEXT"); }
		}

		#endregion

		#region Nls
		private void SetNlsText()
		{
			this.tlbHeading.Text = ResourcesManager.GetString("MS_HEADING_TEXT");
			this.tlbRepository.Text = ResourcesManager.GetString("MS_REPOSITORY_TEXT");
			this.tbBrowse.Text = ResourcesManager.GetString("BROWSE_DOTS_TEXT");
			this.tcbAskBeforeClosing.Text = ResourcesManager.GetString("MS_ASK_BEFORE_CLOSING_TEXT");
			this.tcbAskBeforeRemove.Text = ResourcesManager.GetString("MS_ASK_BEFORE_REMOVE_TEXT");
			this.tcbLicenseNotice.Text = ResourcesManager.GetString("MS_LICENSE_NOTICE_TEXT");
			this.tlbStatus.Text = ResourcesManager.GetString("MS_DEFAULT_STATUS_TEXT");
			this.tcbStatus.Items.AddRange(new string[] { ResourcesManager.GetString("SHOW_PACKAGES_ACTIVE_TEXT"), ResourcesManager.GetString("SHOW_PACKAGES_TEST_TEXT"),
				ResourcesManager.GetString("SHOW_PACKAGES_DRAFT_TEXT"), ResourcesManager.GetString("SHOW_PACKAGES_ARCHIVE_TEXT") });
			this.tlbSeverity.Text = ResourcesManager.GetString("MS_DEFAULT_SEVERITY_TEXT");
			this.tcbSeverity.Items.AddRange(new string[] { ResourcesManager.GetString("TABLE_LICENSE_DEFAULT_TEXT"), ResourcesManager.GetString("TABLE_CRITICAL_TEXT"),
				ResourcesManager.GetString("TABLE_RECOMMENDED_TEXT"), ResourcesManager.GetString("TABLE_OPTIONAL_TEXT") });
			this.tlbLicense.Text = ResourcesManager.GetString("MS_DEFAULT_LICENSE_TEXT");
			this.tcbLicense.Items.AddRange(new string[] { ResourcesManager.GetString("TABLE_LICENSE_DEFAULT_TEXT"), ResourcesManager.GetString("TABLE_LICENSE_DISPLAY_TEXT"),
				ResourcesManager.GetString("TABLE_LICENSE_NO_DISPLAY_TEXT") });
			this.tlbUser.Text = ResourcesManager.GetString("MS_USER_TEXT");
			this.tlbPassword.Text = ResourcesManager.GetString("MS_PASSWORD_TEXT");
			this.tbSave.Text = ResourcesManager.GetString("SAVE_TEXT");
		}
		#endregion

		/// <summary>
		/// Copies the settings into the controls; a value the boxes do not offer shows the first.
		/// </summary>
		private void ShowSettings()
		{
			this.ttbRepository.Text = settings.LocalRepositoryLocation;
			this.tcbAskBeforeClosing.Checked = settings.AskBeforeClosing != NO;
			this.tcbAskBeforeRemove.Checked = settings.AskBeforeRemove != NO;
			this.tcbLicenseNotice.Checked = settings.DisplayLicenseNotice != NO;
			this.tcbStatus.SelectedIndex = Math.Max(0, Array.IndexOf(statuses, settings.DefaultUpdateStatus));
			this.tcbSeverity.SelectedIndex = Math.Max(0, Array.IndexOf(severities, settings.DefaultUpdateSeverity));
			this.tcbLicense.SelectedIndex = Math.Max(0, Array.IndexOf(licenseDisplays, settings.DefaultUpdateLicenseDisplay));
			this.ttbUser.Text = settings.User;
			this.ttbPassword.Text = settings.Password;
		}

		private void tbBrowse_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog.ShowDialog(FindForm()) == DialogResult.OK)
			{
				ttbRepository.Text = folderBrowserDialog.SelectedPath;
			}
		}

		/// <summary>
		/// The repository location must be a full path (a drive, a share or a root) of at most 248
		/// characters; its folder is made when it is not there. A location the program can't use
		/// is refused and nothing is saved. A new location is opened from the next use on: the
		/// repository open now is saved and closed.
		/// </summary>
		private void tbSave_Click(object sender, EventArgs e)
		{
			string location = ttbRepository.Text.Trim();
			bool changed = location != settings.LocalRepositoryLocation;
			if (changed)
			{
				if (location.Length == 0 || location.Length > 248 || location.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
					!(Tools.ValidDirectory(location) || Path.IsPathRooted(location)))
				{
					VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_INVALID_PATH_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_MODIFY_SETTINGS_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ttbRepository.Focus();
					return;
				}
				try
				{
					Directory.CreateDirectory(location);
				}
				catch (Exception ex)
				{
					log.Error("The repository folder " + location + " could not be made", ex);
					VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_UNABLE_TO_CREATE_FOLDER_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_MODIFY_SETTINGS_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					ttbRepository.Focus();
					return;
				}
				try
				{
					LocalRepository.Instance.ShutDownDatabase();
				}
				catch (Exception ex)
				{
					log.Error("The repository could not be closed", ex);
				}
			}

			settings.LocalRepositoryLocation = location;
			settings.AskBeforeClosing = tcbAskBeforeClosing.Checked ? YES : NO;
			settings.AskBeforeRemove = tcbAskBeforeRemove.Checked ? YES : NO;
			settings.DisplayLicenseNotice = tcbLicenseNotice.Checked ? YES : NO;
			settings.DefaultUpdateStatus = statuses[tcbStatus.SelectedIndex];
			settings.DefaultUpdateSeverity = severities[tcbSeverity.SelectedIndex];
			settings.DefaultUpdateLicenseDisplay = licenseDisplays[tcbLicense.SelectedIndex];
			settings.User = ttbUser.Text;
			settings.Password = ttbPassword.Text;
			settings.Close();
			log.Information("Settings saved, repository location: " + location);
			VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_SAVED_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_MODIFY_SETTINGS_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
