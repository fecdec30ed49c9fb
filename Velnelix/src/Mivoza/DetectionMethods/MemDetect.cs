using System;
using System.ComponentModel;
using System.Windows.Forms;

using Telrevex.XmlPackageProcessor;
using Telrevex.Nls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Gui.CustomControls;

using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.Gui.Util;


namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// This class allows to edit MemDetect methods. 
	/// </summary>
	[Serializable]
	public class MemDetect : System.Windows.Forms.UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		private Status status = Status.Success;
		private _MemDetectElement memDetect;
		private System.Windows.Forms.ErrorProvider errorOut = Velnelix.Mivoza.XmlPackageProjectModule.Resources.ErrorOut;
		private System.Windows.Forms.ErrorProvider warningOut = Velnelix.Mivoza.XmlPackageProjectModule.Resources.WarningOut;
		private Telrevex.Nls.StringRepository transText = Velnelix.Mivoza.XmlPackageProjectModule.Resources.TranslatedTexts;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbOperator;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbOperator;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbMemory;
		private Velnelix.Gui.CustomControls.VelnelixTextBox ttbMemory;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbUnit;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbUnit;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The no-op handler keeps the event non-null, so handlers can raise it without a null
		/// check.
		/// </summary>
		private event System.EventHandler ContentChangeEvent = new System.EventHandler(MemDetect_ContentChange);
		/// <summary>
		/// This event notifies if the content of this control has changed
		/// </summary>
		public event System.EventHandler ContentChange
		{
			add{ContentChangeEvent += value;}
			remove {ContentChangeEvent -= value;}
		}

		private event System.EventHandler ControlStatusChangeEvent = new System.EventHandler(MemDetect_ControlStatusChange);
		/// <summary>
		/// This event notifies when the Control Status (IXmlPackageProjectControl.Status) of this object
		/// has changed;
		/// </summary>
		public event System.EventHandler ControlStatusChange
		{
			add{ControlStatusChangeEvent += value;}
			remove {ControlStatusChangeEvent -= value;}
		}

		/// <summary>
		/// Gets the current status of this object according to the content
		/// </summary>
		public Status ControlStatus
		{
			get{return status;}
		}

		/// <summary>
		/// Gets or sets the rule that this editor holds
		/// </summary>
		public IRule Rule
		{
			get
			{
				// The element is refreshed from the widgets on every read, so callers always get
				// the current text and unit.
				updateMemDetectElement();
				return memDetect;
			}
			set
			{
				// Anything that is not a _MemDetectElement becomes null here, and
				// updateMemDetectGui then replaces it with a new empty element.
				memDetect = value as _MemDetectElement;
				updateMemDetectGui();
			}
		}

		/// <summary>
		/// Initializes a new instance of MemDetect class
		/// </summary>
		public MemDetect()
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
				if (components != null) 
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
			this.tlbOperator = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbOperator = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbMemory = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbMemory = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tlbUnit = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbUnit = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbOperator
			// 
			this.tlbOperator.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbOperator.Location = new System.Drawing.Point(0, 0);
			this.tlbOperator.Name = "tlbOperator";
			this.tlbOperator.Size = new System.Drawing.Size(175, 35);
			this.tlbOperator.TabIndex = 0;
			this.tlbOperator.Text = "Operator";
			this.tlbOperator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tcbOperator
			// 
			this.tcbOperator.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tcbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbOperator.Items.AddRange(new object[] {
															 "GT - " + transText["GT_TEXT"],
															 "LT - " + transText["LT_TEXT"],
															 "EQ - " + transText["EQ_TEXT"]});
			this.tcbOperator.Location = new System.Drawing.Point(175, 8);
			this.tcbOperator.Name = "tcbOperator";
			this.tcbOperator.Size = new System.Drawing.Size(100, 21);
			this.tcbOperator.TabIndex = 1;
			this.tcbOperator.SelectedIndexChanged += new System.EventHandler(this.tcbOperator_SelectedIndexChanged);
			// 
			// tlbMemory
			// 
			this.tlbMemory.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbMemory.Location = new System.Drawing.Point(0, 0);
			this.tlbMemory.Name = "tlbMemory";
			this.tlbMemory.Size = new System.Drawing.Size(175, 35);
			this.tlbMemory.TabIndex = 2;
			this.tlbMemory.Text = "Allowed Memory Size";
			this.tlbMemory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ttbMemory
			// 
			this.ttbMemory.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ttbMemory.Location = new System.Drawing.Point(175, 7);
			this.ttbMemory.Name = "ttbMemory";
			this.ttbMemory.Size = new System.Drawing.Size(100, 20);
			this.ttbMemory.TabIndex = 3;
			this.ttbMemory.Text = "";
			this.ttbMemory.Validating += new System.ComponentModel.CancelEventHandler(this.ttbMemory_Validating);
			this.ttbMemory.TextChanged += new System.EventHandler(this.ttbMemory_TextChanged);
			// 
			// tlbUnit
			// 
			this.tlbUnit.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbUnit.Location = new System.Drawing.Point(0, 0);
			this.tlbUnit.Name = "tlbUnit";
			this.tlbUnit.Size = new System.Drawing.Size(175, 35);
			this.tlbUnit.TabIndex = 4;
			this.tlbUnit.Text = "Unit";
			this.tlbUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tcbUnit
			// 
			this.tcbUnit.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tcbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbUnit.Items.AddRange(new object[] {
														 "MB",
														 "GB"});
			this.tcbUnit.Location = new System.Drawing.Point(175, 7);
			this.tcbUnit.Name = "tcbUnit";
			this.tcbUnit.Size = new System.Drawing.Size(100, 20);
			this.tcbUnit.TabIndex = 5;
			this.tcbUnit.SelectedIndexChanged += new System.EventHandler(this.tcbUnit_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tlbOperator);
			this.panel1.Controls.Add(this.tcbOperator);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(300, 35);
			this.panel1.TabIndex = 6;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tlbMemory);
			this.panel2.Controls.Add(this.ttbMemory);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(300, 35);
			this.panel2.TabIndex = 7;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.tlbUnit);
			this.panel3.Controls.Add(this.tcbUnit);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(300, 35);
			this.panel3.TabIndex = 8;
			// 
			// MemDetect
			// 
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "MemDetect";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.MemDetect_Enter);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Asserts proper state of user interface components before making it visible 
		/// </summary>
		private void initialize()
		{
			// Default selections are needed because updateMemDetectElement reads SelectedItem and
			// would fail on null.
			tcbOperator.SelectedIndex=0;
			tcbUnit.SelectedIndex=0;
			setComponentsTexts();
			adjustComponents();



		}

		/// <summary>
		/// Sets translated texts to component widget texts
		/// </summary>
		private void setComponentsTexts()
		{
			tlbOperator.Text = transText["FREESPACE_OPERATOR_TEXT"];
			tlbMemory.Text = transText["MEMDETECT_SIZE_TEXT"];
			tlbUnit.Text = transText["MEMDETECT_UNIT_TEXT"];
		}

		/// <summary>
		/// Adjusts components to desired context
		/// </summary>
		private void adjustComponents()
		{
			tcbOperator.Font = ResourcesManager.NormalFont;
			ttbMemory.Font = ResourcesManager.NormalFont;
			tcbUnit.Font = ResourcesManager.NormalFont;

			ResourcesManager.AdjustControls(tlbOperator, tcbOperator);
			ResourcesManager.AdjustControls(tlbMemory, ttbMemory);
			ResourcesManager.AdjustControls(tlbUnit, tcbUnit);

		}

		/// <summary>
		/// Reflects the MemoryDetection descriptor object that it holds to the user interface
		/// </summary>
		private void updateMemDetectGui()
		{
			//set the operator to loaded object operator
			if (memDetect == null) // if no data exists, create an empty object and try 
			{
				memDetect = new _MemDetectElement();
			}
			if (memDetect.OperatorMD == null) // if no operator - set default
			{
				tcbOperator.SelectedIndex=0;
			}
			else
			{
				// Operator matching ignores case; an unknown value falls back to the first entry,
				// GT.
				switch (memDetect.OperatorMD.ToUpper())
				{
					case "GT" : tcbOperator.SelectedIndex=0; break;
					case "LT" : tcbOperator.SelectedIndex=1; break;
					case "EQ" : tcbOperator.SelectedIndex=2; break;
					default : tcbOperator.SelectedIndex=0; break;
				}
			}
			//set the unit and updates the memory filed
			if (memDetect.Memory!=null)
			{
				// Memory is stored as a number followed by a two-letter unit, for example "512MB"
				// shows as 512 with unit MB.
				if (memDetect.Memory.ToUpper().EndsWith ("MB"))
				{
					tcbUnit.SelectedIndex=0;
					ttbMemory.Text = memDetect.Memory.Substring(0,memDetect.Memory.Length-2);
				}
				else if (memDetect.Memory.ToUpper().EndsWith ("GB"))
				{
					tcbUnit.SelectedIndex=1;
					ttbMemory.Text= memDetect.Memory.Substring(0,memDetect.Memory.Length-2);
				}
				else
				{
					// A value with an unknown suffix clears the field and leaves the unit combo as
					// it was.
					ttbMemory.Text="";
				}
			}
			else
			{
				ttbMemory.Text="";
			}
			validate();
		}

		/// <summary>
		/// Reflect the change in user inteface (ui) to MemoryDetection descriptor object 
		/// That this class holds
		/// </summary>
		private void updateMemDetectElement()
		{
			// The first two characters of each operator item are the stored code, for example "LT
			// - ..." gives "LT".
			if (memDetect == null)
			{
				memDetect = new _MemDetectElement();
			}
			memDetect.OperatorMD = tcbOperator.SelectedItem.ToString().Substring(0,2);

			string mem = ttbMemory.Text;
			try
			{
				// Parsing only checks the value; the stored text is the typed text, unchanged,
				// when it parses.
				ulong.Parse(mem);
			}
			catch (FormatException)
			{
				mem = "0";
			}
			catch (OverflowException)
			{
				// Overflow with a leading minus sign is stored as 0, and any other overflow as the
				// largest ulong, 18446744073709551615.
				if(mem.Trim().StartsWith("-"))
				{
					mem = "0";
				}
				else
				{
					mem = ulong.MaxValue.ToString();
				}
			}
			// The unit is appended directly, for example "4" with GB gives "4GB".
			memDetect.Memory = mem + tcbUnit.SelectedItem.ToString();
			validate();
		}



		/// <summary>
		/// Updates the UI widgets to its internal state
		/// </summary>
		private void validate()
		{
			Status currentStatus = Status.Success;
			try
			{
				ulong.Parse(ttbMemory.Text);
			}

				
			catch (FormatException)
			{
				string messageKey = ttbMemory.Text.Length==0?"MEMDETECT_EMPTY_ERROR":"MEMDETECT_FORMAT_ERROR";
				errorOut.SetError(ttbMemory, transText[messageKey]);
				currentStatus = Status.Error;
			}
			catch (OverflowException)
			{
			}
			if (ttbMemory.Text.Trim().StartsWith("-"))
			{
				errorOut.SetError(ttbMemory, transText["MEMDETECT_FORMAT_ERROR"]);
				currentStatus = Status.Error;
			}
			

			// The error text is cleared only when no check failed, so the last message stays
			// visible while the field is invalid.
			if  (currentStatus == Status.Success)
			{
				errorOut.SetError(ttbMemory, "");
			}
			if (status!=currentStatus)
			{
				status=currentStatus;
				ControlStatusChangeEvent(this, new EventArgs());
			}
		}


		#region Events Handlers

		private static void MemDetect_ContentChange(object sender, System.EventArgs e){}

		private static void MemDetect_ControlStatusChange(object sender, System.EventArgs e){}

		private void MemDetect_Enter(object sender, System.EventArgs e)
		{
			Velnelix.Mivoza.XmlPackageProjectModule.XmlPackageProject.Instance.MainGUI.CurrentHelpTopic 
				= "_MemDetect.htm";
				
		}


		/// <summary>
		/// Catches event that is activated when the user changes memory size unit
		/// </summary>
		private void tcbUnit_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ContentChangeEvent(this, System.EventArgs.Empty);
		}


		/// <summary>
		/// Catches event that is activated when the control loses its current focus
		/// </summary>
		private void ttbMemory_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			validate();
		}

		/// <summary>
		/// Catches event that is activated when the user changes filter operater
		/// </summary>
		private void tcbOperator_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ContentChangeEvent(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Catches event that is activated when the content of required memory field changes
		/// </summary>
		private void ttbMemory_TextChanged(object sender, System.EventArgs e)
		{
			ContentChangeEvent(this, System.EventArgs.Empty);
			validate();
		}
		#endregion // Events handles
	}
}
