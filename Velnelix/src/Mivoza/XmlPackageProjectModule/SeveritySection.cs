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
	/// Severity of the package, and the severity that overrides it where its rule holds.
	/// </summary>
	public class SeveritySection : UserControl, IProjectSection, IXmlPackageProjectControl
	{
		#region Declarations
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private Status status = Status.Success;
		private SeverityElement severity;
		private Panel tpnlTop;
		private VelnelixComboBox tcbSeverity;
		private VelnelixComboBox tcbOverride;
		private RuleEditor ruleEditor;
		private bool updating;

		public event EventHandler StatusChange = new EventHandler(Section_EventHandler);
		public event EventHandler ContentChange = new EventHandler(Section_EventHandler);
		public event EventHandler ControlStatusChange = new EventHandler(Section_EventHandler);
		#endregion

		#region Construction
		public SeveritySection()
		{
			this.SuspendLayout();
			this.tpnlTop = new Panel();
			this.tcbSeverity = new VelnelixComboBox();
			this.tcbOverride = new VelnelixComboBox();
			this.ruleEditor = new RuleEditor();
			addCombo(this.tcbSeverity, "SEVERITY_TEXT", 5);
			addCombo(this.tcbOverride, "SEVERITY_OVERRIDE_TEXT", 35);
			this.tpnlTop.Dock = DockStyle.Top;
			this.tpnlTop.Height = 65;
			this.ruleEditor.Dock = DockStyle.Fill;
			this.ruleEditor.ContentChange += new EventHandler(this.field_Changed);
			this.ruleEditor.ControlStatusChange += new EventHandler(this.ruleEditor_ControlStatusChange);
			this.Controls.Add(this.ruleEditor);
			this.Controls.Add(this.tpnlTop);
			this.Name = "SeveritySection";
			this.Size = new Size(400, 400);
			this.Enter += new EventHandler(this.SeveritySection_Enter);
			this.ResumeLayout(false);
		}

		private void addCombo(VelnelixComboBox combo, string key, int top)
		{
			VelnelixLabel label = new VelnelixLabel();
			label.Text = transTexts[key];
			label.Location = new Point(0, top + 3);
			label.Size = new Size(150, 20);
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.Items.AddRange(Enum.GetNames(typeof(SeverityType)));
			combo.Location = new Point(155, top);
			combo.Width = 200;
			combo.SelectedIndexChanged += new EventHandler(this.field_Changed);
			this.tpnlTop.Controls.Add(label);
			this.tpnlTop.Controls.Add(combo);
		}
		#endregion

		#region IProjectSection Members
		public string SectionName
		{
			get { return transTexts["SEVERITY_SECTION_NAME"]; }
		}

		public Status SectionStatus
		{
			get { return status; }
		}

		public string SectionDescription
		{
			get { return transTexts["SEVERITY_DESCRIPTION"]; }
		}

		public string ToolTipText
		{
			get { return "Ctrl+S"; }
		}

		public Status ControlStatus
		{
			get { return status; }
		}
		#endregion

		#region Main properties
		public SeverityElement Severity
		{
			get
			{
				if (severity == null)
				{
					severity = new SeverityElement();
				}
				severity.Type = (SeverityType)Enum.Parse(typeof(SeverityType), (string)tcbSeverity.SelectedItem);
				return severity;
			}
			set
			{
				severity = value;
				updating = true;
				tcbSeverity.SelectedItem = (value != null ? value.Type : SeverityType.Optional).ToString();
				updating = false;
			}
		}

		/// <summary>
		/// Null when the override has no rule.
		/// </summary>
		public SeverityOverrideElement SeverityOverride
		{
			get
			{
				IRule rule = ruleEditor.Rule;
				if (rule == null)
				{
					return null;
				}
				SeverityOverrideElement severityOverride = new SeverityOverrideElement();
				severityOverride.Type = (SeverityType)Enum.Parse(typeof(SeverityType), (string)tcbOverride.SelectedItem);
				severityOverride.Rule = rule;
				return severityOverride;
			}
			set
			{
				updating = true;
				tcbOverride.SelectedItem = (value != null ? value.Type : SeverityType.Recommended).ToString();
				ruleEditor.Rule = value != null ? value.Rule : null;
				updating = false;
			}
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

		private void ruleEditor_ControlStatusChange(object sender, EventArgs e)
		{
			Status newStatus = ((IXmlPackageProjectControl)sender).ControlStatus;
			if (status != newStatus)
			{
				status = newStatus;
				ControlStatusChange(this, e);
				StatusChange(this, e);
			}
		}

		private void SeveritySection_Enter(object sender, EventArgs e)
		{
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "severity.htm";
		}
		#endregion
	}
}
