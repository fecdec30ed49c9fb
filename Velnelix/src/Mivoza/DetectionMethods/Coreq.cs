/*
 * A WinForms editor for a coreq rule, made of a package-name combo box and a level/version editor.
 * Setting Rule loads a _CoreqElement into the controls through updateCoreqGui, and reading Rule
 * first copies the controls back into that element. Each edit to the name or the level/version
 * runs validate, which sets the error marks and raises ControlStatusChange when the status
 * changes, then raises ContentChange. The combo box list comes from Tools.GetNames and passes
 * through TrimBlankLine into the shared trimedItem array. The static Tools.UpdateValues event
 * refills that list, and Tools.SaveValues sends the typed name to Tools.SaveNames.
 */
using System;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// Summary description for Coreq.
	/// </summary>
    [Serializable()]
	public class Coreq : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		#region Private Fields
		private Velnelix.Mivoza.ProjectModule.Status status;
		/// <summary>
		/// The element being edited. Rule must be set before it is read, since updateCoreqElement
		/// writes into this field without a null check.
		/// </summary>
		private _CoreqElement coreq;
		private VelnelixLabel tlbPackageName;
		private VelnelixComboBox tcbPackageName;
		private Panel panel1;
		private GroupBox groupVersion;
		private LevelVersionEditor levelVersionEditor;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private ErrorProvider errorOut = Resources.ErrorOut;
		/// <summary>
		/// Scratch output of TrimBlankLine, read by initialize, updateNames and saveName. It starts
		/// empty, so an AddRange before any names exist adds nothing.
		/// </summary>
		private string[] trimedItem = new string[0];
		#endregion
		#region Public Constructor
		public Coreq()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent because it fills and resizes controls that are
			// created there.
			this.initialize();
		}
		#endregion

			/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Removing with a new delegate still works, because delegates compare equal by
				// target and method, so this drops the handler added in initialize.
				Tools.UpdateValues -= new UpdateValues(updateNames);
				Tools.SaveValues -= new SaveValues(this.saveName);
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
			this.tlbPackageName = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tcbPackageName = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupVersion = new System.Windows.Forms.GroupBox();
			this.levelVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor();
			this.panel1.SuspendLayout();
			this.groupVersion.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbPackageName
			// 
			this.tlbPackageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tlbPackageName.Location = new System.Drawing.Point(0, 0);
			this.tlbPackageName.Name = "tlbPackageName";
			this.tlbPackageName.Size = new System.Drawing.Size(150, 34);
			this.tlbPackageName.TabIndex = 1;
			this.tlbPackageName.Text = "Package name";
			this.tlbPackageName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tcbPackageName
			// 
			this.tcbPackageName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tcbPackageName.Location = new System.Drawing.Point(150, 7);
			this.tcbPackageName.Name = "tcbPackageName";
			this.tcbPackageName.Size = new System.Drawing.Size(130, 21);
			this.tcbPackageName.TabIndex = 2;
			this.tcbPackageName.Validating += new System.ComponentModel.CancelEventHandler(this.tcbPackageName_Validating);
			this.tcbPackageName.TextChanged += new System.EventHandler(this.tcbPackageName_TextChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tlbPackageName);
			this.panel1.Controls.Add(this.tcbPackageName);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(300, 35);
			this.panel1.TabIndex = 4;
			// 
			// groupVersion
			// 
			this.groupVersion.Controls.Add(this.levelVersionEditor);
			this.groupVersion.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupVersion.Location = new System.Drawing.Point(0, 35);
			this.groupVersion.Name = "groupVersion";
			this.groupVersion.Size = new System.Drawing.Size(300, 85);
			this.groupVersion.TabIndex = 5;
			this.groupVersion.TabStop = false;
			this.groupVersion.Text = "groupBox1";
			this.groupVersion.ForeColor = tlbPackageName.ForeColor;
			// 
			// levelVersionEditor
			// 
			this.levelVersionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelVersionEditor.Location = new System.Drawing.Point(3, 16);
			this.levelVersionEditor.Name = "levelVersionEditor";
			this.levelVersionEditor.Size = new System.Drawing.Size(294, 66);
			this.levelVersionEditor.TabIndex = 0;
			this.levelVersionEditor.Value = "";
			this.levelVersionEditor.ValueType = null;
			this.levelVersionEditor.ContentChange += new System.EventHandler(this.levelVersionEditor_ContentChange);
			// 
			// Coreq
			// 
			this.Controls.Add(this.groupVersion);
			this.Controls.Add(this.panel1);
			this.Name = "Coreq";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.Coreq_Enter);
			this.panel1.ResumeLayout(false);
			this.groupVersion.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Public Events
		public event EventHandler ContentChange
		{
			// Synchronized on an instance accessor locks this control while subscribers are added
			// or removed.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.contentChangeHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.contentChangeHandler -= value;
			}
		}
		
		public event EventHandler ControlStatusChange
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.controlStatusChangeHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.controlStatusChangeHandler -= value;
			}
		}

        /// <summary>
        /// Both handlers start with a no-op delegate, so they can be invoked without a null check
        /// even with no subscribers.
        /// </summary>
        private EventHandler contentChangeHandler = new EventHandler(coreq_EventHandler);   
        private EventHandler controlStatusChangeHandler = new EventHandler(coreq_EventHandler);
     
		#endregion
        #region Public Properties
        public Velnelix.Mivoza.ProjectModule.Status ControlStatus
        {
            get { return status; }
        }

        public IRule Rule
        {
            get
            {
                // The current GUI values are written into coreq first, so the returned element
                // carries unsaved edits. The same object is returned each time, not a copy.
                this.updateCoreqElement();
                return coreq;
            }
            set
            {
                // A rule of any other type becomes null through the as cast, and updateCoreqGui
                // then substitutes a new empty element.
                coreq = value as _CoreqElement;
                this.updateCoreqGui();
            }
        }
        #endregion

		#region Private Methods

        /// <summary>
        /// Stores the non-blank entries in trimedItem. An empty input returns early and leaves the
        /// previous result in place.
        /// </summary>
        private void TrimBlankLine(string[] str)
        {
            if (str.Length == 0) return;
            System.Collections.ArrayList trimedNames = new System.Collections.ArrayList();
            for (int i = 0; i < str.Length; i++)
            {
                 
                // Null and whitespace-only entries are dropped, but kept entries are stored
                // untrimmed: " abc " stays " abc ".
                if (  ( str[i]!=null ) &&  ( str[i].Trim().Length > 0 )  )
                {
                    trimedNames.Add(str[i]);
                }
            }

            trimedItem = null;
            trimedItem = new string[trimedNames.Count];

            for (int i = 0; i < trimedNames.Count; i++)
            {
                trimedItem[i] = trimedNames[i].ToString();
            }

        }
		private void initialize()
		{
			string[] names = Tools.GetNames();
            TrimBlankLine(names);
            this.tcbPackageName.Items.AddRange(trimedItem);
			// These static hooks keep a reference to this control and are removed in
			// Dispose.
			Tools.UpdateValues += new UpdateValues(updateNames);
			Tools.SaveValues += new SaveValues(this.saveName);
			setComponentsTexts();
			adjustComponents();
		}

		private void setComponentsTexts()
		{
			this.tlbPackageName.Text = this.transTexts["COREQ_PACKAGE_NAME_TEXT"];
			
			this.groupVersion.Text = this.transTexts["VERSION_TEXT"];
		}

		private void adjustComponents()
		{
			// Adjust the textLabel size
			// --------------------------------
			System.Drawing.Size tlbSize = ResourcesManager.GetOptimumSize(tlbPackageName);
			// When the translated label needs more than its 34 px, the whole panel grows to fit,
			// and the combo box is recentred vertically in it.
			if (tlbSize.Height > this.tlbPackageName.Height)
			{
				this.tlbPackageName.Parent.Height = tlbSize.Height;
				this.tcbPackageName.Font = ResourcesManager.NormalFont;
				ResourcesManager.CenterOnParent(tcbPackageName);
			}
			//------------------------------------------
			
			this.groupVersion.Font = ResourcesManager.NormalFont;
			// Grows the group box by the editor's shortfall. For example, an editor height of 66
			// with a MinimumHeight of 80 grows the group by 14 px, from 85 to 99.
			if (levelVersionEditor.Height < levelVersionEditor.MinimumHeight)
			{
				this.groupVersion.Height += levelVersionEditor.MinimumHeight - levelVersionEditor.Height;
			}
		}

		private void updateNames()
		{
			// The list is cleared first so a refresh does not duplicate entries. If GetNames
			// returns an empty array, TrimBlankLine keeps the old trimedItem, and those old names
			// are added again.
			this.tcbPackageName.Items.Clear();
			string[] names = Tools.GetNames();
            TrimBlankLine(names);
            this.tcbPackageName.Items.AddRange(trimedItem);
		}

		private void saveName()
		{
            string[] names = new string[1];
            names[0] = this.tcbPackageName.Text;
            // A blank name leaves trimedItem empty, so an empty array is saved.
            TrimBlankLine(names);
            Tools.SaveNames(this.trimedItem);
		}

		private void updateCoreqGui()
		{
			if (this.coreq == null)
			{
				// A null rule is replaced with an empty element, so the Rule getter always has
				// something to fill.
				this.coreq = new _CoreqElement();
			}
			// Setting Text raises TextChanged, so loading a rule also runs validate and raises
			// ContentChange.
			this.tcbPackageName.Text = this.coreq.Name;
			// Level takes precedence when both are set. When neither is set, the editor keeps its
			// previous type and its value is cleared.
			if (this.coreq.Level != null)
			{
				levelVersionEditor.ValueType = LevelVersionEditor.LevelType;
				levelVersionEditor.Value = this.coreq.Level;
			}
			else if (this.coreq.Version != null)
			{
				levelVersionEditor.ValueType = LevelVersionEditor.VersionType;
				levelVersionEditor.Value = this.coreq.Version;
			}
			else
			{
				levelVersionEditor.Value = "";
			}
			this.validate();
		}

		private void updateCoreqElement()
		{
			this.coreq.Name = this.tcbPackageName.Text;
			// Any other ValueType, including the null set by the designer, is saved as a version.
			if (levelVersionEditor.ValueType == LevelVersionEditor.LevelType)
			{
				this.coreq.Level = levelVersionEditor.Value;
				// Only one of level and version is ever kept; the other is cleared so the element
				// holds a single constraint.
				this.coreq.Version = null;
			}
			else
			{
				this.coreq.Version = levelVersionEditor.Value;
				this.coreq.Level = null;
			}
		}

		private void validate()
		{
			Status thisStatus = Status.Success;
			if (this.levelVersionEditor.Value.Trim().Length == 0)
			{
				thisStatus = Status.Error;
				string errMessage = 
					this.levelVersionEditor.ValueType == LevelVersionEditor.LevelType? 
					this.transTexts["LEVEL_EMPTY"] :
					this.transTexts["VERSION_EMPTY"];
				// Level and version errors are shown through the editor's own SetError, while the
				// package name is marked directly on the shared errorOut.
				levelVersionEditor.SetError(this.errorOut, errMessage, Status.Error);
			}
			else
			{
				this.levelVersionEditor.QuitError();
			}
			// Both checks always run, so an empty value and an empty name are flagged together
			// rather than stopping at the first.
			if (this.tcbPackageName.Text.Trim().Length == 0)
			{
				thisStatus = Status.Error;
				this.errorOut.SetError(this.tcbPackageName, this.transTexts["COREQ_PACKAGE_NAME_EMPTY_ERROR"]);
			}
			else
			{
				// An empty message removes the error mark from the combo box.
				this.errorOut.SetError(this.tcbPackageName, "");
			}
			// The status event fires only on a change. The first validation always fires it,
			// because the field starts at the enum's default.
			if (this.status != thisStatus)
			{
				this.status = thisStatus;
				this.controlStatusChangeHandler(this, new EventArgs());
			}
		}

        #endregion
		
		#region Event
		private static void coreq_EventHandler(object sender, EventArgs e)
		{
		}
		#endregion

		private void tcbPackageName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.validate();
		}

		private void Coreq_Enter(object sender, System.EventArgs e)
		{
			// Entering the control points the main window's help at this editor's topic.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_Coreq.htm";
		}

        private void tcbPackageName_TextChanged(object sender, EventArgs e)
        {
            this.validate();
            // Validation runs before ContentChange, so subscribers that read ControlStatus see the
            // updated status.
            this.contentChangeHandler(this, EventArgs.Empty);
        }

        private void levelVersionEditor_ContentChange(object sender, EventArgs e)
        {
            this.validate();
            // Editor changes follow the same order as name changes: validate, then notify.
            this.contentChangeHandler(this, EventArgs.Empty);
        }
    }
}
