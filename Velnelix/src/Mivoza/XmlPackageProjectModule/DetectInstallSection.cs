/*
 * A user control that edits the detect-install rule of a package project through one embedded rule
 * editor. Setting DetectInstall pushes the element's rule into the editor, and reading it copies
 * the editor's current rule back into the element, creating an empty element first if none exists.
 * Content changes from the editor are passed on as ContentChange. Status changes from the editor
 * update the stored status and raise StatusChange only when the value actually differs. Entering
 * the control points the main GUI's help at this section's topic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Velnelix;
using Velnelix.Mivoza.ProjectModule;
using Telrevex;
using Telrevex.XmlPackageProcessor;
using Telrevex.Nls;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
    /// <summary>
    /// Summary description for DetectInstallSection.
    /// </summary>
    public class DetectInstallSection : System.Windows.Forms.UserControl, IProjectSection, IXmlPackageProjectControl
    {
        #region Declarations

        #region Components
        private System.Windows.Forms.ErrorProvider errorOut = Resources.ErrorOut;
        private System.Windows.Forms.ErrorProvider warningOut = Resources.WarningOut;
        #endregion

        #region Events
        private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
        #endregion

        // The internal state variables 
        private DetectInstallElement detectInstall;
        /// <summary>
        /// Last status reported by the rule editor; both SectionStatus and ControlStatus return it,
        /// and it keeps the type's default value until the editor first reports a status change.
        /// </summary>
        private Status status;
        private Velnelix.Mivoza.XmlPackageProjectModule.Controls.RuleEditor ruleEditor;
        // The container object
        private System.ComponentModel.Container components;
        #endregion Declarations

        #region Construction
        public DetectInstallSection()
        {
            // Necessary for the Windows.Forms Designer
            InitializeComponent();
            // Runs after InitializeComponent because it configures ruleEditor, which only exists
            // once that call has created it.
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
            // DetectInstallSection
            // 
            this.Controls.Add(this.ruleEditor);
            this.Name = "DetectInstallSection";
            this.Size = new System.Drawing.Size(400, 400);
            this.Enter += new System.EventHandler(this.DetectInstallSection_Enter);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region IProjectSection Members
        /// <summary>
        /// Starts with an empty static handler so raising the event never finds it null, even when
        /// nobody has subscribed.
        /// </summary>
        public event System.EventHandler StatusChange = new EventHandler(DetectInstall_StatusChange);
        public Status SectionStatus
        {
            get { return status; }
        }

        public string SectionName
        {
            get { return transTexts["DETECT_INSTALL_SECTION_NAME"]; }
        }

        public string SectionDescription
        {
            get { return transTexts["DETECT_INSTALL_DESCRIPTION"]; }
        }
        public string ToolTipText
        {
            get { return "Ctrl+D"; }
        }
        #endregion

        #region IXmlPackageProjectControl Members

        /// <summary>
        /// Same empty-handler start as StatusChange, so ruleEditor_ContentChange can raise it
        /// without a null check.
        /// </summary>
        public event EventHandler ContentChange = new EventHandler(DetectInstall_ContentChange);
        public event EventHandler ControlStatusChange;
        public Status ControlStatus { get { return status; } }

        #endregion

        #region Main properties

        public DetectInstallElement DetectInstall
        {
            // Syncs from the editor before returning, so callers always see the rule as currently
            // edited rather than as last set.
            get { updateDetectInstallElement(); return detectInstall; }
            // Assigning null is allowed: updateDetectInstallGui replaces it with a new empty
            // element before binding its rule.
            set { detectInstall = value; updateDetectInstallGui(); }
        }
        
        #endregion Main properties
        
        #region Methods

        private void initialize()
        {
            // Set IncludeCoreq property to false - .detectInstall does not have
            // coreq element
            ruleEditor.IncludeCoreq = false;
            // Translate texts in section components
            setComponentsTexts();
        }

        private void setComponentsTexts()
        {
        }

        private void updateDetectInstallGui()
        {
            // Ensures the editor is always bound to a real element's rule, never to a missing
            // element.
            if (detectInstall == null)
            {
                detectInstall = new DetectInstallElement();
            }
            ruleEditor.Rule = detectInstall.Rule;
        }

        private void updateDetectInstallElement()
        {
            // Creates an empty element when the setter has not run yet.
            if (detectInstall == null)
            {
                detectInstall = new DetectInstallElement();
            }
            // Overwrites the element's rule with the editor's, discarding whatever rule the
            // element held before.
            detectInstall.Rule = ruleEditor.Rule;
        }
        #endregion

        #region Eventhandlers
        private static void DetectInstall_StatusChange(object sender, System.EventArgs e)
        {
        }

        private static void DetectInstall_ContentChange(object sender, System.EventArgs e)
        {
            // Nothing happens here
        }

        private void ruleEditor_ContentChange(object sender, System.EventArgs e)
        {
            // Passes the original sender on, so subscribers see the rule editor as sender, not
            // this section.
            ContentChange(sender, e);
        }

        private void ruleEditor_ControlStatusChange(object sender, System.EventArgs e)
        {
            // The cast requires the sender to implement IXmlPackageProjectControl; here only the
            // rule editor is wired to this handler.
            Status newStatus = ((IXmlPackageProjectControl)sender).ControlStatus;
            // Filters out repeats, so a status reported twice in a row raises StatusChange only
            // the first time.
            if (status != newStatus)
            {
                status = newStatus;
                // Raised with this section as sender, unlike ContentChange, so listeners can read
                // SectionStatus from it.
                StatusChange(this, e);
            }
        }

        private void DetectInstallSection_Enter(object sender, System.EventArgs e)
        {
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "detinstall.htm";
        }
        #endregion
    }
}
