/*
 * Presents a Dependencies element as a project section whose only content is a RuleEditor. Setting
 * Dependencies hands the element's Rule to the editor, and reading it writes the editor's Rule
 * back into the element, creating an empty element first if none was set. Content changes from the
 * editor are forwarded as they are. Status changes are cached in status and announced through
 * StatusChange only when the value differs. Entering the section selects its help topic in the
 * main window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Telrevex.XmlPackageProcessor;
using Telrevex.Nls;
using Telrevex.Log;

using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Velnelix.Mivoza.Util;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// Summary description for DependenciesSection.
	/// </summary>
	public class DependenciesSection : System.Windows.Forms.UserControl, Velnelix.Mivoza.ProjectModule.IProjectSection, IXmlPackageProjectControl
	{
		/// <summary>
		/// Cached status of the rule editor, returned by both SectionStatus and ControlStatus; it
		/// keeps the enum's default value until the editor first reports a change.
		/// </summary>
		private Velnelix.Mivoza.ProjectModule.Status status;

		//The document:
		Telrevex.XmlPackageProcessor.DependenciesElement dependencies;
		//The Translated texts:
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;

		// The associated Warning Provider
		private System.Windows.Forms.ErrorProvider errorOut = Resources.ErrorOut;
		private System.Windows.Forms.ErrorProvider warningOut = Resources.WarningOut;

		#region Form Components
		private Velnelix.Mivoza.XmlPackageProjectModule.Controls.RuleEditor ruleEditor;
		private System.ComponentModel.Container components = null;
		#endregion Form Components
		/// <summary>
		/// Seeded with static no-op handlers, so the delegates are never null when they are
		/// invoked.
		/// </summary>
		private System.EventHandler StatusChangeNotifiers = new EventHandler(DependenciesSection_StatusChange);
		private System.EventHandler ContentChangeNotifiers = new EventHandler(DependenciesSection_ContentChange);
		#region Constructors/Dispose
		public DependenciesSection()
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
		#endregion Constructors/Dispose

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ruleEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.RuleEditor();
			this.SuspendLayout();
			// 
			// ruleEditor
			// 
			this.ruleEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.ruleEditor.Location = new System.Drawing.Point(0, 0);
			this.ruleEditor.Name = "ruleEditor";
			this.ruleEditor.Rule = null;
			this.ruleEditor.Size = new System.Drawing.Size(400, 400);
			this.ruleEditor.TabIndex = 0;
			this.ruleEditor.ContentChange += new System.EventHandler(this.ruleEditor_ContentChange);
			this.ruleEditor.ControlStatusChange += new System.EventHandler(this.ruleEditor_ControlStatusChange);
			// 
			// DependenciesSection
			// 
			this.Controls.Add(this.ruleEditor);
			this.Name = "DependenciesSection";
			this.Size = new System.Drawing.Size(400, 400);
			this.Enter += new System.EventHandler(this.DependenciesSection_Enter);
			this.ResumeLayout(false);
		}
		#endregion Designer generated code

		#region IProjectSection Members
		public event System.EventHandler StatusChange
		{ 
			add { StatusChangeNotifiers += value; }
			remove { StatusChangeNotifiers -= value; }
		}
		public Velnelix.Mivoza.ProjectModule.Status SectionStatus
		{
			get { return status; 	}
		}

		/// <summary>
		/// A Localizable string for type or local usage
		/// </summary>
		public string SectionName
		{
			get { return this.transTexts["DEPENDENCIES_SECTION_NAME"];	}
		}

		public string SectionDescription { 
			get { return this.transTexts["DEPENDENCIES_DESCRIPTION"]; } 
		}
		public string ToolTipText { get { return "Ctrl+E"; } }
		#endregion IProjectSection Members

		#region IXmlPackageProjectControl Members
		public event System.EventHandler ContentChange
		{
			add { ContentChangeNotifiers += value; }
			remove { ContentChangeNotifiers -= value; }
		}
		public event System.EventHandler ControlStatusChange;
		/// <summary>
		/// The status of the editor can be good, show a warning or have an error.
		/// </summary>
		public Velnelix.Mivoza.ProjectModule.Status ControlStatus
		{
			get { return status; }
		}
		public Telrevex.XmlPackageProcessor.DependenciesElement Dependencies
		{
			// Reading copies the editor's Rule into the element first, so the returned element
			// reflects the latest rule edits.
			get { updateDependenciesElement(); return this.dependencies; }
			set { this.dependencies = value; updateDependenciesGui();  }
		}
		#endregion IXmlPackageProjectControl Members


		#region Initialization
		private void initialize()
		{
		}
		private void updateDependenciesGui()
		{
			// A null element is replaced by an empty one before its Rule goes to the editor, so
			// the setter accepts null.
			if(this.dependencies == null)
				this.dependencies = new Telrevex.XmlPackageProcessor.DependenciesElement();
			ruleEditor.Rule = this.dependencies.Rule;
		}
		#region Update elements
		private void updateDependenciesElement()
		{
			// Creates an empty element when the setter has not run yet.
			if(this.dependencies == null)
				this.dependencies = new Telrevex.XmlPackageProcessor.DependenciesElement();
			dependencies.Rule = ruleEditor.Rule; 
		}
		#endregion Update elements
		#region Auxiliary methods
		private void setComponentsTexts()
		{
		}
		#endregion Auxiliary methods
		#endregion Initialization

		#region DependenciesSections Event Listeners
		private static void DependenciesSection_StatusChange(object sender, System.EventArgs e)
		{
		}
		private static void DependenciesSection_ContentChange(object sender, System.EventArgs e)
		{
		}
		#endregion DependenciesSections Event Listeners

		#region Components Event Listeners
		private void ruleEditor_ContentChange(object sender, System.EventArgs e)
		{
			// Passes on the editor's original EventArgs, with this section as the sender.
			this.ContentChangeNotifiers(this, e);
		}

		private void ruleEditor_ControlStatusChange(object sender, System.EventArgs e)
		{
			// The sender must implement IXmlPackageProjectControl, or the cast throws
			// InvalidCastException. StatusChange fires only when the new status differs from the
			// cached one, e.g. Warning after Warning raises nothing.
			Velnelix.Mivoza.ProjectModule.Status status = ((IXmlPackageProjectControl) sender).ControlStatus; 
			if(status != this.status)
			{
				this.status = status;
				this.StatusChangeNotifiers(this, new System.EventArgs());
			}
		}

		private void DependenciesSection_Enter(object sender, System.EventArgs e)
		{
			// Sets the main window's help topic when focus enters the section, so context help
			// follows the active section.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "defdepend.htm";
		}


		
		#endregion Components Event Listeners
	}
}
