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
	/// Identification of the package: id, name, version, vendor, release date, disk space, title,
	/// summary, detect version and target applications.
	/// </summary>
	public class IdentificationSection : UserControl, IProjectSection, IXmlPackageProjectControl
	{
		#region Declarations
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private Status status = Status.Success;
		private TitleElement title;
		private SummaryElement summary;
		private VelnelixCheckBox tchkHide;
		private VelnelixTextBox ttbId;
		private VelnelixTextBox ttbName;
		private VelnelixTextBox ttbVersion;
		private VelnelixTextBox ttbVendor;
		private DateTimePicker tdtpReleaseDate;
		private VelnelixTextBox ttbDiskSpace;
		private VelnelixTextBox ttbTitle;
		private VelnelixTextBox ttbSummary;
		private VelnelixTextBox ttbTargetApps;
		private DetectVersionEditor detectVersionEditor;
		private bool updating;
		private int top = 10;
		private System.ComponentModel.Container components = null;

		public event EventHandler StatusChange = new EventHandler(Section_EventHandler);
		public event EventHandler ContentChange = new EventHandler(Section_EventHandler);
		public event EventHandler ControlStatusChange = new EventHandler(Section_EventHandler);
		#endregion

		#region Construction
		public IdentificationSection()
		{
			this.SuspendLayout();
			this.Name = "IdentificationSection";
			this.Size = new Size(440, 600);
			this.tchkHide = new VelnelixCheckBox();
			this.tchkHide.Text = transTexts["ID_HIDE_TEXT"];
			this.tchkHide.Location = new Point(160, top);
			this.tchkHide.Width = 250;
			this.tchkHide.CheckedChanged += new EventHandler(this.field_Changed);
			this.Controls.Add(this.tchkHide);
			top += 30;
			this.ttbId = addTextBox("ID_PACKAGE_ID_TEXT", false);
			this.ttbName = addTextBox("ID_PACKAGE_NAME_TEXT", false);
			this.ttbVersion = addTextBox("ID_PACKAGE_VERSION_TEXT", false);
			this.ttbVendor = addTextBox("ID_VENDOR_TEXT", false);
			this.tdtpReleaseDate = new DateTimePicker();
			this.tdtpReleaseDate.Format = DateTimePickerFormat.Custom;
			this.tdtpReleaseDate.CustomFormat = "yyyy-MM-dd";
			this.tdtpReleaseDate.ValueChanged += new EventHandler(this.field_Changed);
			addField("ID_RELEASE_DATE_TEXT", this.tdtpReleaseDate, 24);
			this.ttbDiskSpace = addTextBox("ID_DISK_SPACE_TEXT", false);
			this.ttbTitle = addTextBox("ID_TITLE_TEXT", false);
			this.ttbSummary = addTextBox("ID_SUMMARY_TEXT", true);
			this.ttbTargetApps = addTextBox("ID_TARGET_APPS_TEXT", true);
			this.detectVersionEditor = new DetectVersionEditor();
			this.detectVersionEditor.Location = new Point(10, top);
			this.detectVersionEditor.Size = new Size(420, 300);
			this.detectVersionEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.detectVersionEditor.ContentChange += new EventHandler(this.field_Changed);
			this.detectVersionEditor.ControlStatusChange += new EventHandler(this.field_Changed);
			this.Controls.Add(this.detectVersionEditor);
			this.Enter += new EventHandler(this.IdentificationSection_Enter);
			this.ResumeLayout(false);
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

		private VelnelixTextBox addTextBox(string key, bool multiline)
		{
			VelnelixTextBox textBox = new VelnelixTextBox();
			textBox.Multiline = multiline;
			if (multiline)
			{
				textBox.ScrollBars = ScrollBars.Vertical;
			}
			textBox.TextChanged += new EventHandler(this.field_Changed);
			addField(key, textBox, multiline ? 60 : 20);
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
			get { return transTexts["IDENTIFICATION_SECTION_NAME"]; }
		}

		public Status SectionStatus
		{
			get { return status; }
		}

		public string SectionDescription
		{
			get { return transTexts["IDENTIFICATION_DESCRIPTION"]; }
		}

		public string ToolTipText
		{
			get { return "Ctrl+I"; }
		}

		public Status ControlStatus
		{
			get { return status; }
		}
		#endregion

		#region Main properties
		public bool PackageHide
		{
			get { return tchkHide.Checked; }
			set { updating = true; tchkHide.Checked = value; updating = false; }
		}

		public string PackageId
		{
			get { return ttbId.Text.Trim(); }
			set { setText(ttbId, value); validate(); }
		}

		public string PackageName
		{
			get { return ttbName.Text.Trim(); }
			set { setText(ttbName, value); validate(); }
		}

		public string PackageVersion
		{
			get { return ttbVersion.Text.Trim(); }
			set { setText(ttbVersion, value); validate(); }
		}

		/// <summary>
		/// Null when the field is empty, so no Vendor element is written.
		/// </summary>
		public VendorElement Vendor
		{
			get
			{
				if (ttbVendor.Text.Trim().Length == 0)
				{
					return null;
				}
				VendorElement vendor = new VendorElement();
				vendor.VendorValue = ttbVendor.Text.Trim();
				return vendor;
			}
			set { setText(ttbVendor, value != null ? value.VendorValue : ""); }
		}

		public ReleaseDateElement ReleaseDate
		{
			get
			{
				ReleaseDateElement releaseDate = new ReleaseDateElement();
				releaseDate.Date = tdtpReleaseDate.Value.Date;
				return releaseDate;
			}
			set
			{
				updating = true;
				tdtpReleaseDate.Value = value != null ? value.Date : DateTime.Today;
				updating = false;
			}
		}

		public DiskSpaceNeededElement DiskSpaceNeeded
		{
			get
			{
				long space;
				if (!long.TryParse(ttbDiskSpace.Text.Trim(), out space))
				{
					return null;
				}
				DiskSpaceNeededElement diskSpace = new DiskSpaceNeededElement();
				diskSpace.Space = space;
				return diskSpace;
			}
			set { setText(ttbDiskSpace, value != null ? value.Space.ToString() : ""); validate(); }
		}

		/// <summary>
		/// The field edits the description of the title's default language; the others are kept.
		/// </summary>
		public TitleElement Title
		{
			get
			{
				if (title == null)
				{
					title = new TitleElement();
					title.Default = Language.EN;
				}
				DescElement desc = null;
				if (title.Descs != null)
				{
					foreach (DescElement d in title.Descs)
					{
						if (d.Id == title.Default)
						{
							desc = d;
						}
					}
				}
				if (desc == null)
				{
					desc = new DescElement();
					desc.Id = title.Default;
					DescElement[] descs = new DescElement[(title.Descs != null ? title.Descs.Length : 0) + 1];
					if (title.Descs != null)
					{
						title.Descs.CopyTo(descs, 0);
					}
					descs[descs.Length - 1] = desc;
					title.Descs = descs;
				}
				desc.Value = ttbTitle.Text.Trim();
				return title;
			}
			set
			{
				title = value;
				string text = "";
				if (title != null && title.Descs != null)
				{
					foreach (DescElement d in title.Descs)
					{
						if (d.Id == title.Default)
						{
							text = d.Value;
						}
					}
				}
				setText(ttbTitle, text);
				validate();
			}
		}

		/// <summary>
		/// The field edits the summary of its default language; an empty field with no summary
		/// before writes none.
		/// </summary>
		public SummaryElement Summary
		{
			get
			{
				if (summary == null)
				{
					if (ttbSummary.Text.Trim().Length == 0)
					{
						return null;
					}
					summary = new SummaryElement();
					summary.Default = Language.EN;
				}
				TextElement desc = null;
				if (summary.Descs != null)
				{
					foreach (TextElement d in summary.Descs)
					{
						if (d.Id == summary.Default)
						{
							desc = d;
						}
					}
				}
				if (desc == null)
				{
					desc = new TextElement();
					desc.Id = summary.Default;
					TextElement[] descs = new TextElement[(summary.Descs != null ? summary.Descs.Length : 0) + 1];
					if (summary.Descs != null)
					{
						summary.Descs.CopyTo(descs, 0);
					}
					descs[descs.Length - 1] = desc;
					summary.Descs = descs;
				}
				desc.Desc = ttbSummary.Text.Trim();
				return summary;
			}
			set
			{
				summary = value;
				string text = "";
				if (summary != null && summary.Descs != null)
				{
					foreach (TextElement d in summary.Descs)
					{
						if (d.Id == summary.Default)
						{
							text = d.Desc;
						}
					}
				}
				setText(ttbSummary, text);
			}
		}

		/// <summary>
		/// Null when the package has no DetectVersion.
		/// </summary>
		public DetectVersionElement DetectVersion
		{
			get { return hasDetectVersion ? detectVersionEditor.DetectVersion : null; }
			set
			{
				hasDetectVersion = value != null;
				updating = true;
				if (value != null)
				{
					detectVersionEditor.DetectVersion = value;
				}
				updating = false;
			}
		}
		private bool hasDetectVersion;

		/// <summary>
		/// One application name a line.
		/// </summary>
		public TargetAppsElement TargetApps
		{
			get
			{
				string[] lines = ttbTargetApps.Lines;
				System.Collections.ArrayList names = new System.Collections.ArrayList();
				foreach (string line in lines)
				{
					if (line.Trim().Length > 0)
					{
						names.Add(line.Trim());
					}
				}
				if (names.Count == 0)
				{
					return null;
				}
				TargetAppsElement targetApps = new TargetAppsElement();
				targetApps.Names = (string[])names.ToArray(typeof(string));
				return targetApps;
			}
			set
			{
				updating = true;
				ttbTargetApps.Lines = value != null && value.Names != null ? value.Names : new string[0];
				updating = false;
			}
		}
		#endregion

		#region Methods
		private void setText(TextBox textBox, string text)
		{
			updating = true;
			textBox.Text = text != null ? text : "";
			updating = false;
		}

		/// <summary>
		/// Id, name, version and title are required; the disk space must be a number.
		/// </summary>
		private void validate()
		{
			Status newStatus = Status.Success;
			foreach (TextBox textBox in new TextBox[] {ttbId, ttbName, ttbVersion, ttbTitle})
			{
				if (textBox.Text.Trim().Length == 0)
				{
					Resources.ErrorOut.SetError(textBox, transTexts["ID_FIELD_EMPTY_ERROR"]);
					newStatus = Status.Error;
				}
				else
				{
					Resources.ErrorOut.SetError(textBox, "");
				}
			}
			long space;
			if (ttbDiskSpace.Text.Trim().Length > 0 && !long.TryParse(ttbDiskSpace.Text.Trim(), out space))
			{
				Resources.ErrorOut.SetError(ttbDiskSpace, transTexts["ID_DISK_SPACE_FORMAT_ERROR"]);
				newStatus = Status.Error;
			}
			else
			{
				Resources.ErrorOut.SetError(ttbDiskSpace, "");
			}
			if (status != newStatus)
			{
				status = newStatus;
				ControlStatusChange(this, EventArgs.Empty);
				StatusChange(this, EventArgs.Empty);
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
				if (sender == detectVersionEditor)
				{
					hasDetectVersion = true;
				}
				validate();
				ContentChange(this, EventArgs.Empty);
			}
		}

		private void IdentificationSection_Enter(object sender, EventArgs e)
		{
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "identification.htm";
		}
		#endregion
	}
}
