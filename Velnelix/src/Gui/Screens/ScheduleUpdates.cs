using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telrevex.Log;
using Velnelix.Commonscheduler;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Log;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// When the unattended run (/SCHEDULER) searches for new packages: on or off, weekly or
	/// monthly, the day and the hour, what it does with the packages it finds and whom it tells,
	/// and the e-mail properties. Save hands the schedule to the scheduler (SchedulerManager); a
	/// schedule it refuses is shown to the user and not kept.
	/// </summary>
	public class ScheduleUpdates : UserControl, IScreen
	{
		private const string YES = "YES";
		private const string NO = "NO";
		private const string WEEKLY = "Weekly";
		private const string MONTHLY = "Monthly";

		private ILogger log = LogManager.Logger;
		private Velnelix.SettingsManager.SettingsManager settings = Velnelix.SettingsManager.SettingsManager.Instance;

		/// <summary>
		/// The notification modes, in the order of their texts.
		/// </summary>
		private static readonly string[] notifyModes = { Scheduler.NOTIFY_NONE, Scheduler.NOTIFY_EMAIL, Scheduler.NOTIFY_SCREEN };

		// The e-mail properties, kept here until Save.
		private string emailAddress;
		private string smtpServer;
		private string emailUser;
		private string emailPassword;

		private VelnelixLabel tlbHeading;
		private VelnelixCheckBox tcbEnable;
		private VelnelixLabel tlbFrequency;
		private VelnelixComboBox tcbFrequency;
		private VelnelixLabel tlbDay;
		private VelnelixComboBox tcbDay;
		private VelnelixLabel tlbHour;
		private VelnelixComboBox tcbHour;
		private VelnelixLabel tlbNotify;
		private VelnelixComboBox tcbNotify;
		private VelnelixCheckBox tcbDownload;
		private VelnelixButton tbEmail;
		private VelnelixButton tbSave;
		private System.ComponentModel.Container components = null;

		public ScheduleUpdates()
		{
			log.Information("Initialize ScheduleUpdates Screen");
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
			this.tcbEnable = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.tlbFrequency = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbFrequency = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbDay = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbDay = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbHour = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbHour = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbNotify = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbNotify = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tcbDownload = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.tbEmail = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbSave = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.SuspendLayout();
			// 
			// tlbHeading
			// 
			this.tlbHeading.Location = new System.Drawing.Point(8, 8);
			this.tlbHeading.Name = "tlbHeading";
			this.tlbHeading.Size = new System.Drawing.Size(480, 24);
			this.tlbHeading.TabIndex = 0;
			// 
			// tcbEnable
			// 
			this.tcbEnable.Location = new System.Drawing.Point(8, 44);
			this.tcbEnable.Name = "tcbEnable";
			this.tcbEnable.Size = new System.Drawing.Size(480, 21);
			this.tcbEnable.TabIndex = 1;
			this.tcbEnable.CheckedChanged += new System.EventHandler(this.tcbEnable_CheckedChanged);
			// 
			// tlbFrequency
			// 
			this.tlbFrequency.Location = new System.Drawing.Point(24, 80);
			this.tlbFrequency.Name = "tlbFrequency";
			this.tlbFrequency.Size = new System.Drawing.Size(144, 21);
			this.tlbFrequency.TabIndex = 2;
			// 
			// tcbFrequency
			// 
			this.tcbFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbFrequency.Location = new System.Drawing.Point(176, 80);
			this.tcbFrequency.Name = "tcbFrequency";
			this.tcbFrequency.Size = new System.Drawing.Size(160, 21);
			this.tcbFrequency.TabIndex = 3;
			this.tcbFrequency.SelectedIndexChanged += new System.EventHandler(this.tcbFrequency_SelectedIndexChanged);
			// 
			// tlbDay
			// 
			this.tlbDay.Location = new System.Drawing.Point(24, 110);
			this.tlbDay.Name = "tlbDay";
			this.tlbDay.Size = new System.Drawing.Size(144, 21);
			this.tlbDay.TabIndex = 4;
			// 
			// tcbDay
			// 
			this.tcbDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbDay.Location = new System.Drawing.Point(176, 110);
			this.tcbDay.Name = "tcbDay";
			this.tcbDay.Size = new System.Drawing.Size(160, 21);
			this.tcbDay.TabIndex = 5;
			// 
			// tlbHour
			// 
			this.tlbHour.Location = new System.Drawing.Point(24, 140);
			this.tlbHour.Name = "tlbHour";
			this.tlbHour.Size = new System.Drawing.Size(144, 21);
			this.tlbHour.TabIndex = 6;
			// 
			// tcbHour
			// 
			this.tcbHour.Location = new System.Drawing.Point(176, 140);
			this.tcbHour.Name = "tcbHour";
			this.tcbHour.Size = new System.Drawing.Size(160, 21);
			this.tcbHour.TabIndex = 7;
			// 
			// tlbNotify
			// 
			this.tlbNotify.Location = new System.Drawing.Point(24, 176);
			this.tlbNotify.Name = "tlbNotify";
			this.tlbNotify.Size = new System.Drawing.Size(144, 21);
			this.tlbNotify.TabIndex = 8;
			// 
			// tcbNotify
			// 
			this.tcbNotify.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbNotify.Location = new System.Drawing.Point(176, 176);
			this.tcbNotify.Name = "tcbNotify";
			this.tcbNotify.Size = new System.Drawing.Size(200, 21);
			this.tcbNotify.TabIndex = 9;
			// 
			// tcbDownload
			// 
			this.tcbDownload.Location = new System.Drawing.Point(24, 206);
			this.tcbDownload.Name = "tcbDownload";
			this.tcbDownload.Size = new System.Drawing.Size(464, 21);
			this.tcbDownload.TabIndex = 10;
			// 
			// tbEmail
			// 
			this.tbEmail.Location = new System.Drawing.Point(24, 240);
			this.tbEmail.Name = "tbEmail";
			this.tbEmail.Size = new System.Drawing.Size(144, 23);
			this.tbEmail.TabIndex = 11;
			this.tbEmail.Click += new System.EventHandler(this.tbEmail_Click);
			// 
			// tbSave
			// 
			this.tbSave.Location = new System.Drawing.Point(176, 288);
			this.tbSave.Name = "tbSave";
			this.tbSave.Size = new System.Drawing.Size(80, 23);
			this.tbSave.TabIndex = 12;
			this.tbSave.Click += new System.EventHandler(this.tbSave_Click);
			// 
			// ScheduleUpdates
			// 
			this.Controls.Add(this.tlbHeading);
			this.Controls.Add(this.tcbEnable);
			this.Controls.Add(this.tlbFrequency);
			this.Controls.Add(this.tcbFrequency);
			this.Controls.Add(this.tlbDay);
			this.Controls.Add(this.tcbDay);
			this.Controls.Add(this.tlbHour);
			this.Controls.Add(this.tcbHour);
			this.Controls.Add(this.tlbNotify);
			this.Controls.Add(this.tcbNotify);
			this.Controls.Add(this.tcbDownload);
			this.Controls.Add(this.tbEmail);
			this.Controls.Add(this.tbSave);
			this.Name = "ScheduleUpdates";
			this.Size = new System.Drawing.Size(505, 400);
			this.ResumeLayout(false);
		}
		#endregion

		#region IScreen Members

		public GuiScreen Screen
		{
			get { return GuiScreen.ScheduleUpdates; }
		}

		public UserControl Control
		{
			get { return this; }
		}

		public string Description
		{
			get { return ResourcesManager.TranslatedStrings.GetString("NP_SCHEDULE_UPDATES_TEXT"); }
		}

		#endregion

		#region Nls
		private void SetNlsText()
		{
			this.tlbHeading.Text = ResourcesManager.GetString("SU_HEADING_TEXT");
			this.tcbEnable.Text = ResourcesManager.GetString("SU_ENABLE_TEXT");
			this.tlbFrequency.Text = ResourcesManager.GetString("SU_FREQUENCY_TEXT");
			this.tcbFrequency.Items.AddRange(new string[] { ResourcesManager.GetString("SU_WEEKLY_TEXT"), ResourcesManager.GetString("SU_MONTHLY_TEXT") });
			this.tlbDay.Text = ResourcesManager.GetString("SU_DAY_TEXT");
			this.tlbHour.Text = ResourcesManager.GetString("SU_HOUR_TEXT");
			for (int hour = 0; hour < 24; hour++)
			{
				this.tcbHour.Items.Add(hour.ToString());
			}
			this.tlbNotify.Text = ResourcesManager.GetString("SU_NOTIFY_TEXT");
			this.tcbNotify.Items.AddRange(new string[] { ResourcesManager.GetString("SU_NOTIFY_NONE_TEXT"), ResourcesManager.GetString("SU_NOTIFY_EMAIL_TEXT"),
				ResourcesManager.GetString("SU_NOTIFY_SCREEN_TEXT") });
			this.tcbDownload.Text = ResourcesManager.GetString("SU_DOWNLOAD_TEXT");
			this.tbEmail.Text = ResourcesManager.GetString("DIALOG_EMAIL_PROPERTIES");
			this.tbSave.Text = ResourcesManager.GetString("SAVE_TEXT");
		}
		#endregion

		/// <summary>
		/// Copies the schedule into the controls. The day and the hour are shown as stored, even
		/// when the scheduler would refuse them.
		/// </summary>
		private void ShowSettings()
		{
			this.tcbFrequency.SelectedIndex = WEEKLY.Equals(settings.SchedulerFrecuency, StringComparison.OrdinalIgnoreCase) ? 0 : 1;
			this.tcbDay.Text = settings.SchedulerRunOn;
			this.tcbHour.Text = settings.SchedulerRunAt;
			int mode = Array.FindIndex(notifyModes, m => m.Equals(settings.SchedulerNotifyMode, StringComparison.OrdinalIgnoreCase));
			this.tcbNotify.SelectedIndex = Math.Max(0, mode);
			this.tcbDownload.Checked = Scheduler.OPTIONS_DOWNLOAD.Equals(settings.SchedulerNotifyOptions, StringComparison.OrdinalIgnoreCase);
			this.tcbEnable.Checked = YES.Equals(settings.SchedulerAbility, StringComparison.OrdinalIgnoreCase);
			this.emailAddress = settings.AdminEmailAddress;
			this.smtpServer = settings.AdminSMTPServer;
			this.emailUser = settings.AdminEmailUser;
			this.emailPassword = settings.AdminEmailPassword;
			enableSchedule();
		}

		private void enableSchedule()
		{
			foreach (Control control in new Control[] { tcbFrequency, tcbDay, tcbHour, tcbNotify, tcbDownload, tbEmail })
			{
				control.Enabled = tcbEnable.Checked;
			}
		}

		private void tcbEnable_CheckedChanged(object sender, EventArgs e)
		{
			enableSchedule();
		}

		/// <summary>
		/// A weekly run offers the days of the week, a monthly one the days 1 to 28.
		/// </summary>
		private void tcbFrequency_SelectedIndexChanged(object sender, EventArgs e)
		{
			string day = tcbDay.Text;
			tcbDay.Items.Clear();
			if (tcbFrequency.SelectedIndex == 0)
			{
				tcbDay.Items.AddRange(CultureInfo.InvariantCulture.DateTimeFormat.DayNames);
			}
			else
			{
				for (int i = 1; i <= 28; i++)
				{
					tcbDay.Items.Add(i.ToString());
				}
			}
			tcbDay.Text = day;
		}

		private void tbEmail_Click(object sender, EventArgs e)
		{
			EmailProperties dialog = new EmailProperties(emailAddress, smtpServer, emailUser, emailPassword);
			dialog.ShowDialog(FindForm());
			if (dialog.ResultCode == "OK")
			{
				emailAddress = dialog.Email;
				smtpServer = dialog.SmtpServer;
				emailUser = dialog.User;
				emailPassword = dialog.Password;
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Hands the schedule to the scheduler. A schedule it refuses (a day or an hour out of
		/// range, an unknown weekday) is shown to the user, and the settings keep the schedule they
		/// had; a mail notice needs the e-mail properties first.
		/// </summary>
		private void tbSave_Click(object sender, EventArgs e)
		{
			string mode = notifyModes[tcbNotify.SelectedIndex];
			if (tcbEnable.Checked && mode == Scheduler.NOTIFY_EMAIL && String.IsNullOrEmpty(emailAddress))
			{
				VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("UTC_WRONG_EMAIL_PROPERTIES_PARAMETERS"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_SCHEDULE_UPDATES_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			string[] previous = { settings.SchedulerAbility, settings.SchedulerFrecuency, settings.SchedulerRunOn, settings.SchedulerRunAt };
			settings.SchedulerAbility = tcbEnable.Checked ? YES : NO;
			settings.SchedulerFrecuency = (tcbFrequency.SelectedIndex == 0) ? WEEKLY : MONTHLY;
			settings.SchedulerRunOn = tcbDay.Text.Trim();
			settings.SchedulerRunAt = tcbHour.Text.Trim();
			try
			{
				SchedulerManager.Instance.Save();
			}
			catch (Exception ex)
			{
				log.Error("The scheduler refused the schedule", ex);
				settings.SchedulerAbility = previous[0];
				settings.SchedulerFrecuency = previous[1];
				settings.SchedulerRunOn = previous[2];
				settings.SchedulerRunAt = previous[3];
				VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("SU_INVALID_SCHEDULE_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_SCHEDULE_UPDATES_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			settings.SchedulerNotifyMode = mode;
			settings.SchedulerNotifyOptions = tcbDownload.Checked ? Scheduler.OPTIONS_DOWNLOAD : Scheduler.OPTIONS_NONE;
			settings.AdminEmailAddress = emailAddress;
			settings.AdminSMTPServer = smtpServer;
			settings.AdminEmailUser = emailUser;
			settings.AdminEmailPassword = emailPassword;
			settings.Close();
			log.Information("Schedule saved: " + settings.SchedulerFrecuency + " " + settings.SchedulerRunOn + " " + settings.SchedulerRunAt + ", notify " + mode);
			VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("SU_SAVED_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("NP_SCHEDULE_UPDATES_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
