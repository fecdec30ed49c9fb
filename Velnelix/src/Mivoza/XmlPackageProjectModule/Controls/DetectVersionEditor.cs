/*
 * Edits a DetectVersion element by letting the user pick its type (File, Inf or Registry) in a
 * combo box and showing the matching sub-editor, one at a time, below a top panel. Assigning
 * DetectVersion stores the element and selects the combo entry. That fires
 * tcbType_SelectedIndexChanged, which sets the element's Type and swaps the visible sub-editor,
 * and the element is then handed to that sub-editor as its Title. Reading DetectVersion takes the
 * element back from the sub-editor for the current type. Content and status changes from all three
 * sub-editors are re-raised as this control's own events, and ControlStatus combines the three
 * statuses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Telrevex.Nls;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;

using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Util;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// This class implements the editor for the DetectVersion element. 
	/// </summary>
	public class DetectVersionEditor : System.Windows.Forms.UserControl, IXmlPackageProjectControl
	{

		/// <summary>
		/// The combo handler writes Type onto this element, so it has to be assigned through
		/// DetectVersion before the selection can change.
		/// </summary>
		private Telrevex.XmlPackageProcessor.DetectVersionElement detectVersion;


		// __Auxiliary variables
		/// <summary>
		/// The translated text retriever.
		/// </summary>
		private Telrevex.Nls.StringRepository transText = Resources.TranslatedTexts;
		private ILogger logger = Velnelix.Log.LogManager.Logger;
		/// <summary>
		/// Both delegates start with a static no-op handler, so they are never null when invoked;
		/// subscribers added through the events are combined onto it.
		/// </summary>
		private System.EventHandler ContentChangeNotifiers = new System.EventHandler(detectVersionEditor_EventHandler);
		private System.EventHandler ControlStatusChangeNotifiers = new System.EventHandler(detectVersionEditor_EventHandler);

		#region Form Components
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbType;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbType;
		private System.Windows.Forms.Panel tpnlTop;
		private DetectFileVersionEditor detectFileVersionEditor;
		private DetectInfVersionEditor detectInfVersionEditor;
		private DetectRegistryVersionEditor detectRegistryVersionEditor;
		private System.ComponentModel.Container components = null;
		#endregion Form Components

		#region Constructors/Dispose
		public DetectVersionEditor()
		{
			// InitializeComponent must run first because setComponentsTexts fills the label and
			// the combo that it creates.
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
 
	
		#region Dispossed code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DetectVersionEditor));
			this.tpnlTop = new System.Windows.Forms.Panel();
			this.tcbType = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbType = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.detectFileVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DetectFileVersionEditor();
			this.detectInfVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DetectInfVersionEditor();
			this.detectRegistryVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DetectRegistryVersionEditor();
			this.tpnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// tpnlTop
			// 
			this.tpnlTop.Controls.Add(this.tcbType);
			this.tpnlTop.Controls.Add(this.tlbType);
			this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpnlTop.Location = new System.Drawing.Point(0, 0);
			this.tpnlTop.Name = "tpnlTop";
			this.tpnlTop.Size = new System.Drawing.Size(440, 35);
			this.tpnlTop.TabIndex = 1;
			// 
			// tcbType
			// 
			this.tcbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbType.Location = new System.Drawing.Point(123, 4);
			this.tcbType.Name = "tcbType";
			this.tcbType.Size = new System.Drawing.Size(157, 26);
			this.tcbType.Sorted = true;
			this.tcbType.TabIndex = 0;
			this.tcbType.SelectedIndexChanged += new System.EventHandler(this.tcbType_SelectedIndexChanged);
			// 
			// tlbType
			// 
			this.tlbType.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbType.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbType.Location = new System.Drawing.Point(7, 0);
			this.tlbType.Name = "tlbType";
			this.tlbType.Size = new System.Drawing.Size(100, 34);
			this.tlbType.TabIndex = 0;
			this.tlbType.Text = "<Type>";
			this.tlbType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// detectFileVersionEditor
			// 
			this.detectFileVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.detectFileVersionEditor.BaseEditor = null;
			this.detectFileVersionEditor.Location = new System.Drawing.Point(0, 35);
			this.detectFileVersionEditor.Name = "detectFileVersionEditor";
			this.detectFileVersionEditor.Size = new System.Drawing.Size(430, 264);
			this.detectFileVersionEditor.TabIndex = 2;
			this.detectFileVersionEditor.VersionType = null;
			this.detectFileVersionEditor.ContentChange += new System.EventHandler(this.detectFileVersionEditor_ContentChange);
			this.detectFileVersionEditor.ControlStatusChange += new System.EventHandler(this.detectFileVersionEditor_ControlStatusChange);

			// 
			// detectInfVersionEditor
			// 
			this.detectInfVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
		
			this.detectInfVersionEditor.Location = new System.Drawing.Point(0, 35);
			this.detectInfVersionEditor.Name = "detectInfVersionEditor";
			this.detectInfVersionEditor.Size = new System.Drawing.Size(430, 264);
			this.detectInfVersionEditor.TabIndex = 0;
			this.detectInfVersionEditor.VersionType = null;
			this.detectInfVersionEditor.ContentChange += new System.EventHandler(this.detectInfVersionEditor_ContentChange);
			this.detectInfVersionEditor.ControlStatusChange += new System.EventHandler(this.detectInfVersionEditor_ControlStatusChange);

			this.detectRegistryVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.detectRegistryVersionEditor.BaseEditor = null;
			this.detectRegistryVersionEditor.Location = new System.Drawing.Point(0, 35);
			this.detectRegistryVersionEditor.Name = "detectRegistryVersionEditor";
			this.detectRegistryVersionEditor.Size = new System.Drawing.Size(430, 264);
			this.detectRegistryVersionEditor.TabIndex = 0;
			this.detectRegistryVersionEditor.VersionType = null;
			this.detectRegistryVersionEditor.ContentChange += new System.EventHandler(this.detectRegistryVersionEditor_ContentChange);
			this.detectRegistryVersionEditor.ControlStatusChange += new System.EventHandler(this.detectRegistryVersionEditor_ControlStatusChange);
			// 
			// DetectVersionEditor
			// 
			this.Controls.Add(this.detectFileVersionEditor);
			this.Controls.Add(this.tpnlTop);
			this.Name = "DetectVersionEditor";
			this.Size = new System.Drawing.Size(440, 291);
			this.tpnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Dispossed code

		#region IXmlPackageProjectControl Members
		public event System.EventHandler ContentChange
		{
			add { ContentChangeNotifiers += value; }
			remove { ContentChangeNotifiers -= value; }
		}
		public event System.EventHandler ControlStatusChange
		{
			add { ControlStatusChangeNotifiers += value; }
			remove { ControlStatusChangeNotifiers -= value; }
		}
		/// <summary>
		/// The status of the editor can be good, show a warning or have an error.
		/// </summary>
		public Velnelix.Mivoza.ProjectModule.Status ControlStatus
		{
			/*
			* @pre: The objects of the class must be created.
			*/
			get
			{
				// An Error in any sub-editor wins over a Warning, and a Warning over Success,
				// whether or not that sub-editor is shown; e.g. File Success, Inf Warning and
				// Registry Success yield Warning.
				Velnelix.Mivoza.ProjectModule.Status fileVersionEditorStatus = detectFileVersionEditor.ControlStatus;
				Velnelix.Mivoza.ProjectModule.Status infVersionEditorStatus = detectInfVersionEditor.ControlStatus;
				Velnelix.Mivoza.ProjectModule.Status registryVersionEditorStatus = detectRegistryVersionEditor.ControlStatus;
				if(fileVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Error || infVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Error
					|| registryVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Error)
					return Velnelix.Mivoza.ProjectModule.Status.Error;
				if(fileVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Warning || infVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Warning
					|| registryVersionEditorStatus == Velnelix.Mivoza.ProjectModule.Status.Warning)
					return Velnelix.Mivoza.ProjectModule.Status.Warning;
				return Velnelix.Mivoza.ProjectModule.Status.Success;
			}
		}
		#endregion IXmlPackageProjectControl Members


		/// <summary>
		/// Returns this control itself; it is given to the File and Registry sub-editors as their
		/// BaseEditor.
		/// </summary>
		public DetectVersionEditor CurrentDetectVersionEditor
		{
			get { return this;	}
		}

		/// <summary>
		/// Gets or sets the DetectVersionElement associated with this editor.
		/// </summary>
		public Telrevex.XmlPackageProcessor.DetectVersionElement DetectVersion
		{
			get 
			{ 
				// When no element exists yet, a new one is created and then replaced by whatever
				// the File sub-editor's Title returns.
				if(this.detectVersion == null) 
				{
					this.detectVersion = new Telrevex.XmlPackageProcessor.DetectVersionElement();
					this.updateElement(DetectVersionType.File);	
				}
				else
					updateElement(this.detectVersion.Type);
				return detectVersion; 
				 
			}
			set 
			{ 
				// The field is assigned before updateGui so that the combo handler fired by the
				// new selection writes Type onto the new element; a null value is replaced by a
				// fresh element shown in the File editor.
				this.detectVersion = value;	
				if(value == null)
				{
					this.detectVersion = new Telrevex.XmlPackageProcessor.DetectVersionElement();
					updateGui(DetectVersionType.File); 
					return;
				}

				updateGui(value.Type);
			}
		}

		/// <summary>
		/// Obtains the minimum Height that this control should have.
		/// </summary>
		public int MinimumHeight
		{
			// Uses the File sub-editor's minimum height whichever sub-editor is visible.
			get { return tpnlTop.Height + detectFileVersionEditor.MinimumHeight; }
		}
		#region Auxiliary Methods
		private void initialize()
		{
			setComponentsTexts();
		}
		private void setComponentsTexts()
		{
			this.tlbType.Text = this.transText["DETECTVERSION_TYPE_TEXT"];

			// The combo is Sorted, and these three names are already in alphabetical order, so
			// indices 0, 1 and 2 stay File, Inf and Registry, as updateGui and the combo handler
			// expect; renaming an item could reorder them.
			this.tcbType.Items.AddRange(new object[] {
														 "File",
														 "Inf",
														 "Registry"});
		}
		/// <summary>
		/// Runs after Controls.Clear and adds back the top panel and the chosen sub-editor. The
		/// sub-editor is sized to the parent's width minus 30 and the parent's height minus the
		/// panel's height, e.g. a 470 by 400 parent and a 35-pixel panel give 440 by 365. Without a
		/// parent the size stays as it is.
		/// </summary>
		private void adjustComponents(System.Windows.Forms.UserControl control)
		{
			if(control == detectFileVersionEditor)
			{		
				detectFileVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
					| System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right;
				
				if(this.Parent != null)
				detectFileVersionEditor.Size = new Size(this.Parent.Size.Width - 30, this.Parent.Size.Height - tpnlTop.Size.Height);
				
				this.Controls.Add(this.tpnlTop);
				this.Controls.Add(detectFileVersionEditor);
				
				this.Focus(); 
				return;
			}
			
			if(control == detectInfVersionEditor)
			{		
				detectInfVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
					| System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right;
			
				if(this.Parent != null)
				 detectInfVersionEditor.Size = new Size(this.Parent.Size.Width - 30, this.Parent.Size.Height - tpnlTop.Size.Height);
				
				this.Controls.Add(this.tpnlTop);
				this.Controls.Add(detectInfVersionEditor);
				
				this.Focus(); 
				return;
			}

			if(control == detectRegistryVersionEditor)
			{		
				detectRegistryVersionEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
					| System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right;
				
				if(this.Parent != null)
					detectRegistryVersionEditor.Size = new Size(this.Parent.Size.Width - 30, this.Parent.Size.Height - tpnlTop.Size.Height);
				
				this.Controls.Add(this.tpnlTop);
				this.Controls.Add(detectRegistryVersionEditor);
				
				this.Focus(); 
			}
		}		
		/// <summary>
		/// Setting SelectedIndex raises SelectedIndexChanged only when the index actually changes,
		/// so the sub-editor is swapped only then; any type outside these three cases changes
		/// nothing.
		/// </summary>
		private void updateGui(DetectVersionType type)
		{
			switch(type)
			{
				case DetectVersionType.File:
					this.tcbType.SelectedIndex = 0;
					this.detectFileVersionEditor.Title = this.detectVersion;
					break;
				case DetectVersionType.Inf:
					this.tcbType.SelectedIndex = 1;
					this.detectInfVersionEditor.Title = this.detectVersion;
					break;
				case DetectVersionType.Registry:
					this.tcbType.SelectedIndex = 2;
					this.detectRegistryVersionEditor.Title = this.detectVersion;
					break;
			}
		}
		/// <summary>
		/// Replaces the field with the element held by the sub-editor for the given type, so edits
		/// made there come back through the DetectVersion getter.
		/// </summary>
		private void updateElement(DetectVersionType type)
		{
			switch(type)
			{
				case DetectVersionType.File:
					this.detectVersion = detectFileVersionEditor.Title; 
					break;
				case DetectVersionType.Inf:
					this.detectVersion = detectInfVersionEditor.Title;
					break;
				case DetectVersionType.Registry:
					this.detectVersion = detectRegistryVersionEditor.Title;
					break;
			}
		}
		#endregion Auxiliary Methods
		#region DetectVersionEditor EventHandlers
		/// <summary>
		/// No-op used to seed the two notifier delegates.
		/// </summary>
		private static void detectVersionEditor_EventHandler(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clearing Controls removes the top panel as well as the old sub-editor, and
		/// adjustComponents adds both back; the File and Registry sub-editors get this control as
		/// BaseEditor before they are shown.
		/// </summary>
		private void tcbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(tcbType.SelectedIndex)
			{
				case 0:
					detectVersion.Type = DetectVersionType.File;
					this.Controls.Clear();
					this.detectFileVersionEditor.BaseEditor = CurrentDetectVersionEditor;
					this.adjustComponents(detectFileVersionEditor);
					break;
				case 1:
					detectVersion.Type = DetectVersionType.Inf;
					this.Controls.Clear();
					this.adjustComponents(detectInfVersionEditor);
					break;
				
				case 2:
					detectVersion.Type = DetectVersionType.Registry;
					this.Controls.Clear();
					this.detectRegistryVersionEditor.BaseEditor = CurrentDetectVersionEditor;
					this.adjustComponents(detectRegistryVersionEditor);
					break;
			}
		}

		/// <summary>
		/// Each sub-editor event is re-raised with this control as sender and empty arguments, so
		/// listeners see one source whichever sub-editor changed.
		/// </summary>
		private void detectFileVersionEditor_ContentChange(object sender, System.EventArgs e)
		{
			this.ContentChangeNotifiers(this, System.EventArgs.Empty);
		}

		
		private void detectFileVersionEditor_ControlStatusChange(object sender, System.EventArgs e)
		{
			this.ControlStatusChangeNotifiers(this, System.EventArgs.Empty);
		}

	
		private void detectInfVersionEditor_ContentChange(object sender, System.EventArgs e)
		{
			this.ContentChangeNotifiers(this, System.EventArgs.Empty);
		}

		private void detectInfVersionEditor_ControlStatusChange(object sender, System.EventArgs e)
		{
			this.ControlStatusChangeNotifiers(this, System.EventArgs.Empty);
		}

		private void detectRegistryVersionEditor_ContentChange(object sender, System.EventArgs e)
		{
			this.ContentChangeNotifiers(this, System.EventArgs.Empty);
		}

		private void detectRegistryVersionEditor_ControlStatusChange(object sender, System.EventArgs e)
		{
			this.ControlStatusChangeNotifiers(this, System.EventArgs.Empty);
		}

		#endregion DetectVersionEditor Components EventHandlers	
	}

}
