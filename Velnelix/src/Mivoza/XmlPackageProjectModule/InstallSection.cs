using System;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// Install of the package: the install command line and return codes, the INF commands of an
	/// INF install, reboot and extract command. Manual install and uninstall are kept as read.
	/// </summary>
	public class InstallSection : UserControl, IProjectSection, IXmlPackageProjectControl
	{
		#region Declarations
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private Status status = Status.Success;
		private InstallElement install;
		private ManualInstallElement manualInstall;
		private UninstallElement uninstall;
		private VelnelixComboBox tcbInstallType;
		private VelnelixTextBox ttbCommand;
		private VelnelixTextBox ttbRC;
		private VelnelixComboBox tcbReboot;
		private VelnelixTextBox ttbExtract;
		private InfCmdEditor infCmdEditor;
		private bool updating;
		private int top = 10;

		public event EventHandler StatusChange = new EventHandler(Section_EventHandler);
		public event EventHandler ContentChange = new EventHandler(Section_EventHandler);
		public event EventHandler ControlStatusChange = new EventHandler(Section_EventHandler);
		#endregion

		#region Construction
		public InstallSection()
		{
			this.SuspendLayout();
			this.Name = "InstallSection";
			this.Size = new Size(440, 600);
			this.tcbInstallType = new VelnelixComboBox();
			this.tcbInstallType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.tcbInstallType.Items.AddRange(Enum.GetNames(typeof(InstallType)));
			addField("INSTALL_TYPE_TEXT", this.tcbInstallType, 24);
			this.ttbCommand = addTextBox("INSTALL_COMMAND_TEXT");
			this.ttbRC = addTextBox("INSTALL_RC_TEXT");
			this.tcbReboot = new VelnelixComboBox();
			this.tcbReboot.DropDownStyle = ComboBoxStyle.DropDownList;
			this.tcbReboot.Items.AddRange(Enum.GetNames(typeof(RebootType)));
			addField("INSTALL_REBOOT_TEXT", this.tcbReboot, 24);
			this.ttbExtract = addTextBox("INSTALL_EXTRACT_TEXT");
			this.tcbInstallType.SelectedIndexChanged += new EventHandler(this.field_Changed);
			this.tcbReboot.SelectedIndexChanged += new EventHandler(this.field_Changed);
			this.infCmdEditor = new InfCmdEditor();
			this.infCmdEditor.Location = new Point(10, top);
			this.infCmdEditor.Size = new Size(420, 330);
			this.infCmdEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.infCmdEditor.ContentChange += new EventHandler(this.field_Changed);
			this.Controls.Add(this.infCmdEditor);
			this.Enter += new EventHandler(this.InstallSection_Enter);
			this.ResumeLayout(false);
		}

		private VelnelixTextBox addTextBox(string key)
		{
			VelnelixTextBox textBox = new VelnelixTextBox();
			textBox.TextChanged += new EventHandler(this.field_Changed);
			addField(key, textBox, 20);
			return textBox;
		}

		private void addField(string key, Control field, int height)
		{
			VelnelixLabel label = new VelnelixLabel();
			label.Text = transTexts[key];
			label.Location = new Point(10, top + 3);
			label.Size = new Size(145, 20);
			field.Location = new Point(160, top);
			field.Size = new Size(270, height);
			field.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(label);
			this.Controls.Add(field);
			top += height + 8;
		}
		#endregion

		#region IProjectSection Members
		public string SectionName
		{
			get { return transTexts["INSTALL_SECTION_NAME"]; }
		}

		public Status SectionStatus
		{
			get { return status; }
		}

		public string SectionDescription
		{
			get { return transTexts["INSTALL_DESCRIPTION"]; }
		}

		public string ToolTipText
		{
			get { return "Ctrl+N"; }
		}

		public Status ControlStatus
		{
			get { return status; }
		}
		#endregion

		#region Main properties
		/// <summary>
		/// The command field edits the command line of the default language; an INF install takes
		/// its INF commands from the INF editor.
		/// </summary>
		public InstallElement Install
		{
			get
			{
				if (install == null)
				{
					return null;
				}
				install.Type = (InstallType)Enum.Parse(typeof(InstallType), (string)tcbInstallType.SelectedItem);
				// An install without rc (one with rcfailure only) keeps none while the field is empty.
				if (install.RC != null || ttbRC.Text.Trim().Length > 0)
				{
					install.RC = ttbRC.Text.Trim();
				}
				if (install.Type == InstallType.inf)
				{
					install.INFCmd = infCmdEditor.InfCmd;
				}
				else
				{
					CmdlineElement cmdline = defaultCmdline(true);
					cmdline.Commad = ttbCommand.Text.Trim();
				}
				return install;
			}
			set
			{
				install = value;
				updating = true;
				if (install != null)
				{
					tcbInstallType.SelectedItem = install.Type.ToString();
					ttbRC.Text = install.RC != null ? install.RC : "";
					CmdlineElement cmdline = defaultCmdline(false);
					ttbCommand.Text = cmdline != null && cmdline.Commad != null ? cmdline.Commad : "";
					if (install.INFCmd != null)
					{
						infCmdEditor.InfCmd = install.INFCmd;
					}
				}
				updating = false;
			}
		}

		public ManualInstallElement ManualInstall
		{
			get { return manualInstall; }
			set { manualInstall = value; }
		}

		public RebootElement Reboot
		{
			get
			{
				if (tcbReboot.SelectedItem == null)
				{
					return null;
				}
				RebootElement reboot = new RebootElement();
				reboot.Type = (RebootType)Enum.Parse(typeof(RebootType), (string)tcbReboot.SelectedItem);
				return reboot;
			}
			set
			{
				updating = true;
				tcbReboot.SelectedItem = value != null ? value.Type.ToString() : null;
				updating = false;
			}
		}

		public ExtractCommandElement ExtractCommand
		{
			get
			{
				if (ttbExtract.Text.Trim().Length == 0)
				{
					return null;
				}
				ExtractCommandElement extract = new ExtractCommandElement();
				extract.Command = ttbExtract.Text.Trim();
				return extract;
			}
			set
			{
				updating = true;
				ttbExtract.Text = value != null && value.Command != null ? value.Command : "";
				updating = false;
			}
		}

		public UninstallElement Uninstall
		{
			get { return uninstall; }
			set { uninstall = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// The command line of the install's default language, made when create is set and the
		/// install has none.
		/// </summary>
		private CmdlineElement defaultCmdline(bool create)
		{
			if (install.Cmdline != null)
			{
				foreach (CmdlineElement cmdline in install.Cmdline)
				{
					if (cmdline != null && cmdline.Id == install.Default)
					{
						return cmdline;
					}
				}
			}
			if (!create)
			{
				return null;
			}
			CmdlineElement newCmdline = new CmdlineElement();
			newCmdline.Id = install.Default;
			CmdlineElement[] cmdlines = new CmdlineElement[(install.Cmdline != null ? install.Cmdline.Length : 0) + 1];
			if (install.Cmdline != null)
			{
				install.Cmdline.CopyTo(cmdlines, 0);
			}
			cmdlines[cmdlines.Length - 1] = newCmdline;
			install.Cmdline = cmdlines;
			return newCmdline;
		}
		#endregion

		#region Eventhandlers
		private static void Section_EventHandler(object sender, EventArgs e)
		{
		}

		private void field_Changed(object sender, EventArgs e)
		{
			if (!updating)
			{
				ContentChange(this, EventArgs.Empty);
			}
		}

		private void InstallSection_Enter(object sender, EventArgs e)
		{
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "install.htm";
		}
		#endregion
	}
}
