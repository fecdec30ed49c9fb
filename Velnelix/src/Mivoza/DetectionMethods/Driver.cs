/*
 * Edits a driver detection rule. The user picks detection by file name or by service name, enters
 * that name, and can add a date and a level or version value. The Rule setter loads a
 * _DriverElement into the controls; the getter writes the controls back into the same element
 * before returning it, so the element shows edits only once Rule is read. Edits raise
 * ContentChange. validateDriver recomputes Success or Error, marks empty fields through the shared
 * ErrorProvider, and raises ControlStatusChange only when the status flips.
 */
using Telrevex.XmlPackageProcessor;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// Summary description for Driver.
	/// </summary>
	[Serializable]
	public class Driver : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		private System.Windows.Forms.ErrorProvider errorOut = Velnelix.Mivoza.XmlPackageProjectModule.Resources.ErrorOut;
	    private Telrevex.Nls.StringRepository transTexts = Velnelix.Mivoza.XmlPackageProjectModule.Resources.TranslatedTexts;
		/// <summary>
		/// Starts as Success before any rule is loaded; the first validation may move it to Error
		/// and raise ControlStatusChange.
		/// </summary>
		private Status status = Status.Success;

		/// <summary>
		/// Null until the Rule setter runs, which replaces null with a new empty element;
		/// updateDriverElement relies on this.
		/// </summary>
		private _DriverElement driver;

		private DateTimePicker dateTimePicker;
		private Velnelix.Gui.CustomControls.VelnelixCheckBox tckbDate;
		private Velnelix.Gui.CustomControls.VelnelixRadioButton trbByFileName;
		private Velnelix.Gui.CustomControls.VelnelixRadioButton trbByServiceName;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbName;
		private Velnelix.Gui.CustomControls.VelnelixTextBox ttbName;
		private Panel panel2;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbProperties;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbDetectionType;
		private Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor levelVersionEditor;
		private Panel pnlProps;
		private Panel pnlDt;
		private Panel pnlCaptionDt;
		private Panel pnlCaptionProps;
		private GroupBox groupVersion;

		private Container components = null;

		public Driver()
		{
			InitializeComponent();

			initialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.tckbDate = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
            this.trbByFileName = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
            this.trbByServiceName = new Velnelix.Gui.CustomControls.VelnelixRadioButton();
            this.tlbName = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbName = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.pnlProps = new System.Windows.Forms.Panel();
            this.groupVersion = new System.Windows.Forms.GroupBox();
            this.levelVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlDt = new System.Windows.Forms.Panel();
            this.pnlCaptionDt = new System.Windows.Forms.Panel();
            this.tlbDetectionType = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbProperties = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.pnlCaptionProps = new System.Windows.Forms.Panel();
            this.pnlProps.SuspendLayout();
            this.groupVersion.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlDt.SuspendLayout();
            this.pnlCaptionDt.SuspendLayout();
            this.pnlCaptionProps.SuspendLayout();
            this.SuspendLayout();
            // 
            // dateTimePicker
            // 
            this.dateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dateTimePicker.CustomFormat = "yyyy-MM-dd";
            this.dateTimePicker.Enabled = false;
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker.Location = new System.Drawing.Point(100, 41);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.Size = new System.Drawing.Size(164, 20);
            this.dateTimePicker.TabIndex = 1;
            this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // tckbDate
            // 
            this.tckbDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tckbDate.Location = new System.Drawing.Point(0, 34);
            this.tckbDate.Name = "tckbDate";
            this.tckbDate.Size = new System.Drawing.Size(100, 34);
            this.tckbDate.TabIndex = 2;
            this.tckbDate.Text = "Date";
            this.tckbDate.CheckedChanged += new System.EventHandler(this.tckbDate_CheckedChanged);
            // 
            // trbByFileName
            // 
            this.trbByFileName.Checked = true;
            this.trbByFileName.Dock = System.Windows.Forms.DockStyle.Left;
            this.trbByFileName.Location = new System.Drawing.Point(20, 0);
            this.trbByFileName.Name = "trbByFileName";
            this.trbByFileName.Size = new System.Drawing.Size(150, 34);
            this.trbByFileName.TabIndex = 3;
            this.trbByFileName.TabStop = true;
            this.trbByFileName.Text = "Detect by file name";
            this.trbByFileName.CheckedChanged += new System.EventHandler(this.trbByFileName_CheckedChanged);
            // 
            // trbByServiceName
            // 
            this.trbByServiceName.Dock = System.Windows.Forms.DockStyle.Left;
            this.trbByServiceName.Location = new System.Drawing.Point(170, 0);
            this.trbByServiceName.Name = "trbByServiceName";
            this.trbByServiceName.Size = new System.Drawing.Size(150, 34);
            this.trbByServiceName.TabIndex = 4;
            this.trbByServiceName.Text = "Detect by service name";
            this.trbByServiceName.CheckedChanged += new System.EventHandler(this.trbByServiceName_CheckedChanged);
            // 
            // tlbName
            // 
            this.tlbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbName.Location = new System.Drawing.Point(0, 0);
            this.tlbName.Name = "tlbName";
            this.tlbName.Size = new System.Drawing.Size(100, 34);
            this.tlbName.TabIndex = 5;
            this.tlbName.Text = "File name";
            this.tlbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ttbName
            // 
            this.ttbName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ttbName.Location = new System.Drawing.Point(100, 7);
            this.ttbName.Name = "ttbName";
            this.ttbName.Size = new System.Drawing.Size(164, 20);
            this.ttbName.TabIndex = 6;
            this.ttbName.Text = "";
            this.ttbName.Validating += new System.ComponentModel.CancelEventHandler(this.ttbName_Validating);
            this.ttbName.TextChanged += new System.EventHandler(this.ttbName_TextChanged);
            // 
            // pnlProps
            // 
            this.pnlProps.Controls.Add(this.groupVersion);
            this.pnlProps.Controls.Add(this.panel2);
            this.pnlProps.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlProps.DockPadding.Left = 20;
            this.pnlProps.Location = new System.Drawing.Point(0, 107);
            this.pnlProps.Name = "pnlProps";
            this.pnlProps.Size = new System.Drawing.Size(300, 152);
            this.pnlProps.TabIndex = 7;
            // 
            // groupVersion
            // 
            this.groupVersion.Controls.Add(this.levelVersionEditor);
            this.groupVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupVersion.Location = new System.Drawing.Point(20, 68);
            this.groupVersion.Name = "groupVersion";
            this.groupVersion.Size = new System.Drawing.Size(280, 84);
            this.groupVersion.TabIndex = 0;
            this.groupVersion.TabStop = false;
            this.groupVersion.Text = "groupBox1";
            this.groupVersion.ForeColor = Color.Black;
            // 
            // levelVersionEditor
            // 
            this.levelVersionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelVersionEditor.Location = new System.Drawing.Point(3, 16);
            this.levelVersionEditor.Name = "levelVersionEditor";
            this.levelVersionEditor.Size = new System.Drawing.Size(274, 65);
            this.levelVersionEditor.TabIndex = 0;
            this.levelVersionEditor.Value = "";
            this.levelVersionEditor.ValueType = "Version";
            this.levelVersionEditor.ContentChange += new System.EventHandler(this.levelVersionEditor_ContentChange);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tlbName);
            this.panel2.Controls.Add(this.ttbName);
            this.panel2.Controls.Add(this.dateTimePicker);
            this.panel2.Controls.Add(this.tckbDate);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(20, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(280, 68);
            this.panel2.TabIndex = 0;
            // 
            // pnlDt
            // 
            this.pnlDt.Controls.Add(this.trbByServiceName);
            this.pnlDt.Controls.Add(this.trbByFileName);
            this.pnlDt.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDt.DockPadding.Left = 20;
            this.pnlDt.Location = new System.Drawing.Point(0, 35);
            this.pnlDt.Name = "pnlDt";
            this.pnlDt.Size = new System.Drawing.Size(300, 34);
            this.pnlDt.TabIndex = 8;
            // 
            // pnlCaptionDt
            // 
            this.pnlCaptionDt.Controls.Add(this.tlbDetectionType);
            this.pnlCaptionDt.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaptionDt.Location = new System.Drawing.Point(0, 0);
            this.pnlCaptionDt.Name = "pnlCaptionDt";
            this.pnlCaptionDt.Size = new System.Drawing.Size(300, 35);
            this.pnlCaptionDt.TabIndex = 9;
            // 
            // tlbDetectionType
            // 
            this.tlbDetectionType.AutoSize = true;
            this.tlbDetectionType.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlbDetectionType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbDetectionType.Location = new System.Drawing.Point(0, 18);
            this.tlbDetectionType.Name = "tlbDetectionType";
            this.tlbDetectionType.Size = new System.Drawing.Size(10, 17);
            this.tlbDetectionType.TabIndex = 0;
            this.tlbDetectionType.Text = "a";
            this.tlbDetectionType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlbProperties
            // 
            this.tlbProperties.AutoSize = true;
            this.tlbProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlbProperties.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbProperties.Location = new System.Drawing.Point(0, 21);
            this.tlbProperties.Name = "tlbProperties";
            this.tlbProperties.Size = new System.Drawing.Size(52, 17);
            this.tlbProperties.TabIndex = 0;
            this.tlbProperties.Text = "aaaaaaaa";
            this.tlbProperties.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCaptionProps
            // 
            this.pnlCaptionProps.Controls.Add(this.tlbProperties);
            this.pnlCaptionProps.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaptionProps.Location = new System.Drawing.Point(0, 69);
            this.pnlCaptionProps.Name = "pnlCaptionProps";
            this.pnlCaptionProps.Size = new System.Drawing.Size(300, 38);
            this.pnlCaptionProps.TabIndex = 8;
            // 
            // Driver
            // 
            this.Controls.Add(this.pnlProps);
            this.Controls.Add(this.pnlCaptionProps);
            this.Controls.Add(this.pnlDt);
            this.Controls.Add(this.pnlCaptionDt);
            this.Name = "Driver";
            this.Size = new System.Drawing.Size(300, 528);
            this.Enter += new System.EventHandler(this.Driver_Enter);
            this.pnlProps.ResumeLayout(false);
            this.groupVersion.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlDt.ResumeLayout(false);
            this.pnlCaptionDt.ResumeLayout(false);
            this.pnlCaptionProps.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

		#region IDetectionMethodEditor Members

		/// <summary>
		/// Both events start with an empty static handler, so they can be raised before anyone
		/// subscribes.
		/// </summary>
		public event EventHandler ContentChange = new EventHandler(Driver_ContentChange);

		public Status ControlStatus
		{
			get{ return status;}
		}

		#endregion

		#region IXmlPackageProjectControl Members

		public IRule Rule
		{
			set
			{
				// A value that is not a _DriverElement becomes null here, and updateDriverGui then
				// substitutes a new empty element.
				driver = value as _DriverElement;
				updateDriverGui();
			}
			get
			{
				// Reading Rule copies the current control values into the element and revalidates,
				// so callers receive the edited state.
				updateDriverElement();
				return driver;
			}
		}

		public event EventHandler ControlStatusChange = new EventHandler(Driver_ControlStatusChange);

		#endregion

		#region Private Methods

		private void initialize()
		{
			setComponentsTexts();
			adjustComponents();
		}

		private void setComponentsTexts()
		{
			tckbDate.Text           = transTexts["DRIVER_DATE_TEXT"];
			trbByFileName.Text      = transTexts["DRIVER_BY_FILE_NAME_TEXT"];
			trbByServiceName.Text   = transTexts["DRIVER_BY_SERVICE_TEXT"];
			tlbProperties.Text      = transTexts["DRIVER_PROPERTIES_TEXT"];
			tlbDetectionType.Text   = transTexts["DRIVER_DETECTION_TYPE_TEXT"];
            groupVersion.Text       = transTexts["VERSION_TEXT"];
			changeTlbNameText();
		}

		private void changeTlbNameText()
		{
			if(trbByFileName.Checked)
			{
				tlbName.Text = transTexts["DRIVER_FILE_NAME_TEXT"];
			}
			else
			{
				tlbName.Text = transTexts["DRIVER_SERVICE_NAME_TEXT"];
			}
		}

		private void updateDriverGui()
		{
			if(driver == null) driver = new _DriverElement();
        
			// date, properties
			if(driver.HasDate)
			{
				// If assigning the stored date to the picker throws, for example when the date is
				// outside the picker's range, the date option is shown unchecked instead of
				// failing the load.
				try
				{
					dateTimePicker.Value = driver.Date;
					tckbDate.Checked = true;
				}
				catch(Exception)
				{
					tckbDate.Checked = false;
				}
			}
			else tckbDate.Checked = false;

			// by file - service name
			if(driver.File != null)
			{
				// File wins when both names are set, and with neither set the radio choice stays
				// as it was. Setting the radio and the text here fires their change handlers, so
				// loading a rule also raises ContentChange and validation.
				trbByFileName.Checked = true;
				ttbName.Text          = driver.File;
			}
			else if(driver.ServiceName != null)
			{
				trbByServiceName.Checked = true;
				ttbName.Text             = driver.ServiceName;
			}
			else ttbName.Text = "";

			// level - version
			if(driver.Level != null)
			{
				// Level wins over Version; with neither set the editor is cleared but keeps its
				// current value type.
				levelVersionEditor.ValueType = Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType;
				levelVersionEditor.Value     = driver.Level;
			}
			else if(driver.Version != null)
			{
				levelVersionEditor.ValueType = Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.VersionType; 
				levelVersionEditor.Value     = driver.Version;
			}
			else levelVersionEditor.Value = "";

			validateDriver();
		}

		private void updateDriverElement()
		{
			// date, properties
			if(tckbDate.Checked)
			{
				// When unchecked, only HasDate is cleared, and the previous Date stays in the
				// element.
				driver.Date = dateTimePicker.Value;
				driver.HasDate = true;
			}
			else driver.HasDate = false;

			// file - service name
			if(trbByFileName.Checked)
			{
				// Exactly one of File and ServiceName is written and the other is nulled; Level
				// and Version below follow the same rule. This matches the precedence
				// updateDriverGui reads back.
				driver.File = ttbName.Text;
				driver.ServiceName = null;
			}
			else
			{
				driver.ServiceName = ttbName.Text;
				driver.File = null;
			}

			// level - version
			if(levelVersionEditor.ValueType == Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType)
			{
				driver.Level = levelVersionEditor.Value;
				driver.Version = null;
			}
			else
			{
				driver.Version = levelVersionEditor.Value;
				driver.Level = null;
			}

			validateDriver();
		}

		private void validateDriver()
		{
			Status newStatus = Status.Success;
        
			// name/serviceName validation
			if(ttbName.Text.Trim().Length == 0)
			{
				// The name is an error when empty after trimming; the message key depends on which
				// kind of name the radio buttons ask for.
				string key;
				if(trbByFileName.Checked) key = "DRIVER_FILE_NAME_EMPTY_ERROR";
				else                      key = "DRIVER_SERVICE_NAME_EMPTY_ERROR";

				errorOut.SetError(ttbName, transTexts[key]);
				newStatus = Status.Error;
			}
			else errorOut.SetError(ttbName, "");

			// value validation
			if(levelVersionEditor.Value.Trim().Length == 0)
			{
				newStatus = Status.Error;

				string key;
				if(levelVersionEditor.ValueType == Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType)
				{
					// Here the lookup yields the translated message itself, which goes to the
					// editor's SetError.
					key = transTexts["LEVEL_EMPTY"];
				}
				else
				{
					key = transTexts["VERSION_EMPTY"];
				}
				levelVersionEditor.SetError(errorOut, key, Status.Error);
			}
			else levelVersionEditor.QuitError();

			// deciding this control's status and notifying
			// the derived control
			if(status != newStatus)
			{
				// Notifying only on a change means repeated errors raise ControlStatusChange once:
				// Success to Error fires, Error to Error does not.
				status = newStatus;
				ControlStatusChange(this, new EventArgs());
			}
		}

		private void adjustComponents()
		{
			dateTimePicker.Font = ResourcesManager.NormalFont;

			Size lineSize;

		    lineSize = ResourcesManager.GetLineSize(trbByFileName.Text, trbByFileName.Font);
			trbByFileName.Width = lineSize.Width;

			// name property size adjustment
			lineSize = ResourcesManager.GetLineSize(tlbName.Text, tlbName.Font);
			// When the translated caption is wider than its label, the label grows and the text
			// box shifts right and narrows by the same amount, so its right edge stays put. For
			// example, a 130-pixel caption against the 100-pixel label moves the box from x 100 to
			// 130 and shrinks it from 164 to 134.
			if(lineSize.Width > tlbName.Width)
			{
				int difference = lineSize.Width - tlbName.Width;

				ttbName.Width -= difference;
				ttbName.Location = new Point(ttbName.Left + difference, ttbName.Top);
				tlbName.Width = lineSize.Width;
			}

			// group height aligning
			groupVersion.Font = ResourcesManager.NormalFont;
			// The group fills its parent panel, so both grow by the shortfall when the editor is
			// below its minimum height.
			if(levelVersionEditor.Height < levelVersionEditor.MinimumHeight)
			{
				int difference = levelVersionEditor.MinimumHeight - levelVersionEditor.Height;

				groupVersion.Height = groupVersion.Height + difference;
				groupVersion.Parent.Height = groupVersion.Parent.Height + difference;
			}
		}

		#endregion

		#region Event Handlers
		private static void Driver_ControlStatusChange(object sender, EventArgs e) {}
		private static void Driver_ContentChange(object sender, EventArgs e) {}

		private void trbByFileName_CheckedChanged(object sender, EventArgs e)
		{
			// Validation follows because the empty-name message depends on which radio button is
			// checked.
			if(trbByFileName.Checked) trbByServiceName.Checked = false;
			changeTlbNameText();

			ContentChange(this, new EventArgs());
			validateDriver();
		}

		private void trbByServiceName_CheckedChanged(object sender, EventArgs e)
		{
			if(trbByServiceName.Checked) trbByFileName.Checked = false;
			changeTlbNameText();

			ContentChange(this, new EventArgs());
			validateDriver();
		}

		private void tckbDate_CheckedChanged(object sender, EventArgs e)
		{
			// The picker is usable only while the date option is checked; no validation runs
			// because validateDriver never looks at the date.
			dateTimePicker.Enabled = tckbDate.Checked;
			ContentChange(this, new EventArgs());
		}

		private void ttbName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validates again when focus leaves the name box, in addition to the check in
			// ttbName_TextChanged.
			validateDriver();
		}

		private void Driver_Enter(object sender, System.EventArgs e)
		{
			// Entering the editor switches the main window's help topic to the driver page.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_Driver.htm";
		}

		private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Date changes raise ContentChange but skip validation, since the date is never
			// validated.
			if(ContentChange != null)
				ContentChange(this, EventArgs.Empty);
		}

		private void levelVersionEditor_ContentChange(object sender, System.EventArgs e)
		{
			if(ContentChange != null)
				ContentChange(this, EventArgs.Empty);

			validateDriver();
		}

		private void ttbName_TextChanged(object sender, System.EventArgs e)
		{
			if(ContentChange != null)
				ContentChange(this, EventArgs.Empty);

			validateDriver();
		}
		#endregion
	}
}
