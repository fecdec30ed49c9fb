/*
 * Edits a hard-disk detection rule made of a model name, typed or picked in a combo box, plus
 * either a level or a version held by a level/version editor. The Rule setter loads an _HDDElement
 * into the controls, and the Rule getter writes the controls back into that same element before
 * returning it. Combo and editor edits re-run validate, which marks empty fields through the
 * shared error provider and raises ControlStatusChange only when the overall status flips. Known
 * models fill the combo from Tools and are refreshed and saved through Tools events that Dispose
 * unsubscribes.
 */
namespace Velnelix.Mivoza.DetectionMethods
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using Telrevex.XmlPackageProcessor;
	using Velnelix.Mivoza.Gui;
	using Velnelix.Mivoza.Gui.Util;
	using Velnelix.Mivoza.ProjectModule;
	using Velnelix.Mivoza.XmlPackageProjectModule;
	using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
	using Telrevex.Nls;

	/// <summary>
	/// Summary description for HDD.
	/// </summary>
	[Serializable]
	public class HDD : UserControl,IDetectionMethodEditor,IXmlPackageProjectControl
	{
		/// <summary>
		/// Both events start with an empty static handler, so the direct Invoke calls below never
		/// run on a null delegate.
		/// </summary>
		public event EventHandler ContentChange = new EventHandler( HDD_ContentChange );
		public event EventHandler ControlStatusChange = new EventHandler( HDD_ControlStatusChange );
		/// <summary>
		/// Last status reported through ControlStatusChange, compared against each new result in
		/// validate.
		/// </summary>
		Status status;

		StringRepository transTexts = Resources.TranslatedTexts;
		ErrorProvider errorOut=Resources.ErrorOut;

		_HDDElement hdd;
		/// <summary>
		/// Initializes a new instance of the <see cref="HDD"/> class.
		/// </summary>
		public HDD()
		{
			InitializeComponent();
			initialize();
		}

		public Velnelix.Mivoza.ProjectModule.Status ControlStatus
		{
			get
			{
				return status;
			}
		}

		public Telrevex.XmlPackageProcessor.IRule Rule
		{
			get
			{
				// Copies the current GUI values into hdd first, so the caller always gets the
				// edited state in the element it passed to the setter.
				updateHDDElement();
				return hdd;
			}
			set
			{
				hdd = value as _HDDElement;
				// A rule of another type becomes null here, and updateHDDGui then replaces it with
				// a new empty element.
				updateHDDGui();
			}
		}

		private void initialize()
		{
			groupBox1.Font = ResourcesManager.NormalFont;		

			tcbModel.Items.AddRange( Tools.GetHDDMs() );
		
			Tools.UpdateValues+=new UpdateValues(updateHDDMS);
			Tools.SaveValues+=new SaveValues(saveHDDM);
		
			setComponentsTexts();

			adjustComponents();
		}
		
		
		private void setComponentsTexts()
		{
			tlbModel.Text = transTexts["HDD_MODEL_TEXT"];
			groupBox1.Text = transTexts["VERSION_TEXT"];
		}

		private void adjustComponents()
		{	
			
			// Grows the group box by whatever the editor lacks. For example, an editor 66 high
			// with a minimum of 80 makes the group box 14 taller.
			if (levelVersionEditor1.Height < levelVersionEditor1.MinimumHeight)
				groupBox1.Height += (levelVersionEditor1.MinimumHeight - levelVersionEditor1.Height);
			
			ResourcesManager.CenterOnParent( tcbModel );
		}

		private void updateHDDMS()
		{					
			tcbModel.Items.Clear ();
			tcbModel.Items.AddRange( Tools.GetHDDMs() );
		}
		
		private void saveHDDM()
		{
			// Only the combo's current text is passed on save, as a one-element array.
			string[] newHDDMs={this.tcbModel.Text};
			Tools.SaveHDDMs( newHDDMs );
		}

		private void updateHDDGui()
		{
			// Replacing null here means the getter's updateHDDElement always has an element to
			// write into after any Rule assignment.
			if ( hdd==null)
			{			
				hdd= new _HDDElement();
			}
			this.tcbModel.Text = hdd.Model;
			// Level takes precedence: a version is shown only when no level is set, and with
			// neither the editor value is cleared.
			if (hdd.Level!=null )
			{
				levelVersionEditor1.ValueType = LevelVersionEditor.LevelType;							
				levelVersionEditor1.Value = hdd.Level;
			}
			else if ( hdd.Version!=null)
			{
				levelVersionEditor1.ValueType = LevelVersionEditor.VersionType;							
				levelVersionEditor1.Value = hdd.Version;
			}
			else
			{
				levelVersionEditor1.Value = "";
			}
			validate();
		}

		/// <summary>
		/// Level and version are kept exclusive: whichever one the editor is not set to is nulled.
		/// Any ValueType other than LevelType, including null, is stored as a version.
		/// </summary>
		private void updateHDDElement()
		{
			this.hdd.Model = this.tcbModel.Text;			
			if (levelVersionEditor1.ValueType== LevelVersionEditor.LevelType)
			{
				hdd.Level = levelVersionEditor1.Value;
				hdd.Version =null;
			}
			else 
			{
				hdd.Version = levelVersionEditor1.Value;
				hdd.Level =null;
			}
		}

		void validate()
		{
			// Both checks run on every call, so an empty value and an empty model can be flagged
			// at the same time. Either one alone makes the status Error.
			Status newStatus = Status.Success;
			if (levelVersionEditor1.Value.Trim().Length == 0)
			{
				newStatus = Status.Error;
				string errorMessage;
				if( levelVersionEditor1.ValueType == LevelVersionEditor.LevelType )
					errorMessage= transTexts["LEVEL_EMPTY"];
				else  errorMessage = transTexts["VERSION_EMPTY"];
				levelVersionEditor1.SetError(errorOut, errorMessage, Status.Error);
			} 
			else 
			{
				levelVersionEditor1.QuitError();
			}
			if ( tcbModel.Text.Trim().Length == 0 )
			{
				newStatus = Status.Error;
				errorOut.SetError( tcbModel, transTexts["HDD_MODEL_EMPTY_ERROR"] );	
			}
			else 
				errorOut.SetError( tcbModel , "");
			// Listeners hear only transitions. Filling the model while a version is present moves
			// Error to Success and raises one event; further typing raises none.
			if( status  != newStatus)
			{
				status = newStatus;
				ControlStatusChange.Invoke( this,new EventArgs() );
			}			
		}

		private static  void HDD_ContentChange(object sender, EventArgs e)
		{
		}

		private static  void HDD_ControlStatusChange(object sender, EventArgs e)
		{
		}

		private void tcbModel_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			validate();
		}

		#region Component Designer generated code
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbModel;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbModel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor levelVersionEditor1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Removing a new delegate works because delegate equality compares target and
				// method, so this detaches the handlers added in initialize.
				Tools.UpdateValues-=new UpdateValues(updateHDDMS);
				Tools.SaveValues-=new SaveValues(saveHDDM);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlbModel = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbModel = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.levelVersionEditor1 = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();

			// 
			// tlbModel
			// 
			this.tlbModel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbModel.Location = new System.Drawing.Point(0, 0);
			this.tlbModel.Name = "tlbModel";
			this.tlbModel.Size = new System.Drawing.Size(100, 35);
			this.tlbModel.TabIndex = 0;
			this.tlbModel.Text = "Model";
			this.tlbModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// tcbModel
			// 
			this.tcbModel.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tcbModel.Location = new System.Drawing.Point(100, 8);
			this.tcbModel.Name = "tcbModel";
			this.tcbModel.Size = new System.Drawing.Size(180, 21);
			this.tcbModel.TabIndex = 1;
			this.tcbModel.Validating += new System.ComponentModel.CancelEventHandler(this.tcbModel_Validating);
			this.tcbModel.TextChanged += new System.EventHandler(this.tcbModel_TextChanged);

			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.tlbModel,
																				 this.tcbModel});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(300, 35);
			this.panel1.TabIndex = 4;

			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.levelVersionEditor1});
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 35);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(300, 85);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			this.groupBox1.ForeColor = System.Drawing.Color.Black;

			// 
			// levelVersionEditor1
			// 
			this.levelVersionEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelVersionEditor1.Location = new System.Drawing.Point(3, 16);
			this.levelVersionEditor1.Name = "levelVersionEditor1";
			this.levelVersionEditor1.Size = new System.Drawing.Size(294, 66);
			this.levelVersionEditor1.TabIndex = 0;
			this.levelVersionEditor1.Value = "";
			this.levelVersionEditor1.ValueType = null;
			this.levelVersionEditor1.ContentChange += new System.EventHandler(this.levelVersionEditor1_ContentChange);

			// 
			// HDD
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.panel1});
			this.Name = "HDD";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.HDD_Enter);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion



		private void HDD_Enter(object sender, EventArgs e)
		{
			// Switches the main window's help topic whenever focus enters this editor.
			XmlPackageProject
						.Instance
						.MainGUI
						.CurrentHelpTopic = "_HDD.htm";
		}

		private void levelVersionEditor1_ContentChange(object sender, EventArgs e)
		{		
			// Validation runs before ContentChange here, while the combo's TextChanged raises
			// ContentChange first.
			validate();
			ContentChange.Invoke(this,EventArgs.Empty);
		}
		#endregion

		private void tcbModel_TextChanged(object sender, EventArgs e)
		{
			ContentChange.Invoke(this,EventArgs.Empty);
			validate();
		}
	}
}
