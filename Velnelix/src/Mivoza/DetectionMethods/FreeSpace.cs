/*
 * A Windows Forms control that edits a free-disk-space detection rule as an operator (GT, LT or
 * EQ), an amount and a unit (MB or GB). Assigning Rule stores the element and copies its values
 * into the controls through updateFreeSpaceGui. Reading Rule copies the controls back into the
 * element through updateFreeSpaceElement, which rewrites amounts it cannot parse. Both paths end
 * in validate, which marks errors on the amount box, keeps the status and raises
 * ControlStatusChange when that status changes. Each edit raises ContentChange.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using System.Resources;
using Telrevex.Nls;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// Summary description for FreeSpace.
	/// </summary>
	[Serializable()]
	public class FreeSpace : System.Windows.Forms.UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		/// <summary>
		/// Our own stuff
		/// </summary>
		private Velnelix.Mivoza.ProjectModule.Status status;
		/// <summary>
		/// Holds the rule being edited. DiskSpace is stored as digits followed by "MB" or "GB", for
		/// example "500MB".
		/// </summary>
		private _FreeSpaceElement freeSpace;

		private Velnelix.Gui.CustomControls.VelnelixLabel tlbOperator;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbOperator;

		private Velnelix.Gui.CustomControls.VelnelixLabel tlbSpace;
		private Velnelix.Gui.CustomControls.VelnelixTextBox ttbSpace;

		private Velnelix.Gui.CustomControls.VelnelixLabel tlbUnit;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbUnit;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;

		/// <summary>
		/// Field initializers run before the constructor body, so InitializeComponent can already
		/// use these texts for the operator items.
		/// </summary>
		StringRepository transText = Resources.TranslatedTexts;		
		
		/// <summary>
		/// Validation errors are attached to ttbSpace through this provider.
		/// </summary>
		ErrorProvider errorOut = Resources.ErrorOut;
		ErrorProvider warningOut = Resources.WarningOut;


     	/// <summary>
     	/// Both events start with empty static handlers, so raising them never meets a null
     	/// delegate.
     	/// </summary>
     	public event EventHandler ContentChange = new EventHandler(FreeSpace_ContentChange);
		public event EventHandler ControlStatusChange = new EventHandler(FreeSpace_ControlStatusChange);

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first because initialize sets indexes on the combo boxes it
		/// creates.
		/// </summary>
		public FreeSpace()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			initialize();
		}

		#region Component Designer generated code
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


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tlbOperator = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tcbOperator = new Velnelix.Gui.CustomControls.VelnelixComboBox();
            this.tlbSpace = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbSpace = new Velnelix.Gui.CustomControls.VelnelixTextBox();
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
            this.tlbOperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbOperator.Location = new System.Drawing.Point(0, 0);
            this.tlbOperator.Name = "tlbOperator";
            this.tlbOperator.Size = new System.Drawing.Size(175, 35);
            this.tlbOperator.TabIndex = 0;
            this.tlbOperator.Text = "Operator";
            this.tlbOperator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tcbOperator
            // 
            this.tcbOperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tcbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbOperator.Items.AddRange(new object[] {
            "GT - " + this.transText["GT_TEXT"],
            "LT - " + this.transText["LT_TEXT"],
            "EQ - " + this.transText["EQ_TEXT"]});
            this.tcbOperator.Location = new System.Drawing.Point(175, 8);
            this.tcbOperator.Name = "tcbOperator";
            this.tcbOperator.Size = new System.Drawing.Size(100, 21);
            this.tcbOperator.TabIndex = 1;
            this.tcbOperator.SelectedIndexChanged += new System.EventHandler(this.tcbOperator_SelectedIndexChanged);
            // 
            // tlbSpace
            // 
            this.tlbSpace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbSpace.Location = new System.Drawing.Point(0, 0);
            this.tlbSpace.Name = "tlbSpace";
            this.tlbSpace.Size = new System.Drawing.Size(175, 35);
            this.tlbSpace.TabIndex = 2;
            this.tlbSpace.Text = "Free Space";
            this.tlbSpace.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ttbSpace
            // 
            this.ttbSpace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ttbSpace.Location = new System.Drawing.Point(175, 7);
            this.ttbSpace.Name = "ttbSpace";
            this.ttbSpace.Size = new System.Drawing.Size(100, 20);
            this.ttbSpace.TabIndex = 3;
            this.ttbSpace.Text = "";
            this.ttbSpace.Validating += new System.ComponentModel.CancelEventHandler(this.ttbSpace_Validating);
            this.ttbSpace.TextChanged += new System.EventHandler(this.ttbSpace_TextChanged);
            // 
            // tlbUnit
            // 
            this.tlbUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbUnit.Location = new System.Drawing.Point(0, 0);
            this.tlbUnit.Name = "tlbUnit";
            this.tlbUnit.Size = new System.Drawing.Size(175, 35);
            this.tlbUnit.TabIndex = 4;
            this.tlbUnit.Text = "Unit";
            this.tlbUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tcbUnit
            // 
            this.tcbUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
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
            this.panel2.Controls.Add(this.tlbSpace);
            this.panel2.Controls.Add(this.ttbSpace);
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
            // FreeSpace
            // 
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "FreeSpace";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.FreeSpace_Enter);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Custom methods
		/// <summary>
		/// Setting the indexes here raises SelectedIndexChanged, so ContentChange already fires
		/// during construction.
		/// </summary>
		private void initialize()
		{
			// Preselecting index 0 keeps SelectedItem non-null, which updateFreeSpaceElement
			// relies on for Substring and ToString.
			tcbUnit.SelectedIndex = 0;
			tcbOperator.SelectedIndex = 0;
			setComponentsTexts();
			adjustComponents();
		}

		private void setComponentsTexts()
		{
			tlbOperator.Text = transText["FREESPACE_OPERATOR_TEXT"];
			tlbSpace.Text = transText["FREESPACE_TEXT"];
			tlbUnit.Text = transText["FREESPACE_UNIT_TEXT"];
		}

		/// <summary>
		/// Each label is passed to AdjustControls together with its input, after the input's font
		/// is set.
		/// </summary>
		private void adjustComponents()
		{
			tcbOperator.Font = ResourcesManager.NormalFont;
			ttbSpace.Font = ResourcesManager.NormalFont;
			tcbUnit.Font = ResourcesManager.NormalFont;

			ResourcesManager.AdjustControls(tlbOperator, tcbOperator);
			ResourcesManager.AdjustControls(tlbSpace, ttbSpace);
			ResourcesManager.AdjustControls(tlbUnit, tcbUnit);
		}

		/// <summary>
		/// Unknown or null operator codes select GT (index 0). A null DiskSpace leaves the amount
		/// and unit as they were.
		/// </summary>
		private void updateFreeSpaceGui()
		{
			if ( freeSpace == null )
			{
				// Setting Rule to null or to a different rule type leaves a fresh, empty element
				// here.
				freeSpace = new _FreeSpaceElement();
			}			

			if ( freeSpace.OperatorFS == null )
			{
				tcbOperator.SelectedIndex = 0;
			}
			else
			{
				// ToUpper makes the match case-insensitive, so "lt" selects index 1.
				string oprtr = freeSpace.OperatorFS.ToUpper();
				switch ( oprtr )
				{
					case "GT":
						tcbOperator.SelectedIndex = 0;
						break;
					case "LT":
						tcbOperator.SelectedIndex = 1;
						break;
					case "EQ":
						tcbOperator.SelectedIndex = 2;
						break;
					default:
						tcbOperator.SelectedIndex = 0;
						break;
				}
			}

			if ( freeSpace.DiskSpace != null )
			{
				// "500MB" selects unit 0 and shows "500". Any other suffix clears the text and
				// leaves the unit unchanged.
				if ( freeSpace.DiskSpace.ToUpper().EndsWith("MB") )
				{
					tcbUnit.SelectedIndex = 0;
					ttbSpace.Text = freeSpace.DiskSpace.Substring( 0 , freeSpace.DiskSpace.Length-2 );
				}
				else if ( freeSpace.DiskSpace.ToUpper().EndsWith("GB") )
				{
					// Lowercase works too: "10gb" selects GB and shows "10", since the last two
					// characters are cut off.
					tcbUnit.SelectedIndex = 1;
					ttbSpace.Text = freeSpace.DiskSpace.Substring( 0 , freeSpace.DiskSpace.Length-2 );
				}
				else
				{
					ttbSpace.Text = "";
				}
			}

			// Setting ttbSpace.Text above has usually validated already through TextChanged. This
			// call also covers the case where the text did not change.
			validate();
		}

		/// <summary>
		/// Both combo boxes must have a selection. initialize and updateFreeSpaceGui always leave
		/// one.
		/// </summary>
		private void updateFreeSpaceElement()
		{
			if ( freeSpace == null )
			{
				freeSpace = new _FreeSpaceElement();
			}

			// Takes the two-letter code from items like "GT - ...", giving "GT".
			freeSpace.OperatorFS = tcbOperator.SelectedItem.ToString().Substring( 0 , 2 );
			string spceStr = ttbSpace.Text;		
			
			try 
			{
				// Text that is not a number is stored as "0", for example "abc" with GB gives
				// "0GB". On overflow, negative input is stored as "0" and anything else as
				// "18446744073709551615".
				ulong tmp = UInt64.Parse(spceStr);
			}
			catch (FormatException)
			{
				spceStr = "0";
			}
			catch (OverflowException)
			{
				if ( spceStr.Trim().StartsWith("-") )
				{
					spceStr = "0";
				}
				else
				{
					spceStr = UInt64.MaxValue.ToString();
				}
			}

			// The unit is appended directly, so "250" with GB is stored as "250GB".
			freeSpace.DiskSpace = spceStr + tcbUnit.SelectedItem.ToString();
			// validate checks the box text, not spceStr, so "abc" is still flagged even though "0"
			// was stored.
			validate();
		}

		/// <summary>
		/// Starts from Success and drops to Error when the text is empty, malformed or starts with
		/// a minus sign.
		/// </summary>
		private void validate()
		{
			Velnelix.Mivoza.ProjectModule.Status tmpStatus = Velnelix.Mivoza.ProjectModule.Status.Success;
			try 
			{
				UInt64 tmp = UInt64.Parse(ttbSpace.Text);
			}
			catch (FormatException)
			{
				// Empty text gets its own message, distinct from malformed text.
				string formatError = (ttbSpace.Text.Length == 0)
												? "FREESPACE_EMPTY_ERROR" : "FREESPACE_FORMAT_ERROR";
				errorOut.SetError( ttbSpace, transText[formatError]);
				tmpStatus = Velnelix.Mivoza.ProjectModule.Status.Error;
			}
			catch (OverflowException)
			{
			}
			
			// UInt64.Parse reports negative numbers as overflow, so the sign is checked here.
			// Positive values that are too large stay valid.
			if ( ttbSpace.Text.Trim().StartsWith("-") )
			{
				errorOut.SetError( ttbSpace, transText["FREESPACE_FORMAT_ERROR"]);
				tmpStatus = Velnelix.Mivoza.ProjectModule.Status.Error;
			}

			if ( tmpStatus == Velnelix.Mivoza.ProjectModule.Status.Success )
			{
				// Clearing the message with an empty string removes the error icon.
				errorOut.SetError( ttbSpace, "");
			}

			// ControlStatusChange fires only when the status actually changes.
			if ( status != tmpStatus )
			{
				status = tmpStatus;
				ControlStatusChange(this, new EventArgs());
			}
		}

		#endregion

		#region Handlers methods
		/// <summary>
		/// Empty defaults for the two events. They do nothing and only ensure a handler is always
		/// attached.
		/// </summary>
		private static void FreeSpace_ContentChange(object sender, EventArgs e)
		{
		}

		private static void FreeSpace_ControlStatusChange(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Sets the help topic whenever focus enters this control.
		/// </summary>
		private void FreeSpace_Enter(object sender, System.EventArgs e)
		{
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_FreeSpace.htm";
		}

		/// <summary>
		/// Unit changes report only content. They cannot affect validity.
		/// </summary>
		private void tcbUnit_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ContentChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// Validating is never cancelled, so focus can leave the box even with an error showing.
		/// </summary>
		private void ttbSpace_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			validate();
		}

		private void tcbOperator_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ContentChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// Typing both reports the change and revalidates at once, so the error icon tracks each
		/// keystroke.
		/// </summary>
		private void ttbSpace_TextChanged(object sender, System.EventArgs e)
		{
			ContentChange(this, EventArgs.Empty);
			validate();
		}
		#endregion

		#region IDetectionMethodEditor implementation
		/// <summary>
		/// Gives the status from the last validate call. validate runs after each text change, on
		/// Validating and after loading or reading Rule.
		/// </summary>
		public Velnelix.Mivoza.ProjectModule.Status ControlStatus
		{
			get
			{
				return status;
			}
		}

		#endregion

		#region XmlPackageProjectModule.IXmlPackageProjectControl Members

		public Telrevex.XmlPackageProcessor.IRule Rule
		{
			get
			{
				// Reading Rule first copies the current GUI values into the element.
				updateFreeSpaceElement();
				return freeSpace;
			}
			set
			{
				// A null value or another rule type gives null here, which updateFreeSpaceGui
				// replaces with a new element.
				freeSpace = value as _FreeSpaceElement;
				updateFreeSpaceGui();
			}
		}

		#endregion

	}
}
