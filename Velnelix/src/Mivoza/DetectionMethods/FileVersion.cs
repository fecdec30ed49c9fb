/*
 * A WinForms panel that edits a file-version detection rule, which pairs a file path with either a
 * level or a version value. The Rule setter loads a _FileVersionElement into the file chooser and
 * the level/version editor, and the Rule getter copies the controls back into that same element.
 * Edits from the file chooser, the environment-variable picker and the level/version editor run
 * validate. validate marks each empty field and recomputes the shared status field. ContentChange
 * relays edits to subscribers, and ControlStatusChange fires only when the status changes.
 */
namespace Velnelix.Mivoza.DetectionMethods
{
    using Telrevex.XmlPackageProcessor;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using Velnelix.Gui.CustomControls;
    using System.Windows.Forms;

    /// <summary>
    /// status starts at the default value of the Status enum, so the first validate raises
    /// ControlStatusChange only if its result differs from that default.
    /// </summary>
    [Serializable]
    public class FileVersion : UserControl, IDetectionMethodEditor, 
	    Velnelix.Mivoza.XmlPackageProjectModule.IXmlPackageProjectControl
    {
	    /// <summary>
	    /// Supplies the label, group title and error messages; each is looked up by key in
	    /// setComponentsTexts and validate.
	    /// </summary>
	    private Telrevex.Nls.StringRepository transText = 
		    Velnelix.Mivoza.XmlPackageProjectModule.Resources.TranslatedTexts;

	    private Velnelix.Mivoza.ProjectModule.Status status;

	    private ErrorProvider errorOut = 
		    Velnelix.Mivoza.XmlPackageProjectModule.Resources.ErrorOut;

	    private ErrorProvider warningOut = 
		    Velnelix.Mivoza.XmlPackageProjectModule.Resources.WarningOut;

	    /// <summary>
	    /// Stays null until Rule is read or set; both paths then create an empty element, so later
	    /// code can dereference it.
	    /// </summary>
	    private _FileVersionElement fileVersion;

	    private Velnelix.Gui.CustomControls.VelnelixLabel tlbFile;
	    private Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser fileChooser;
	    private Velnelix.Mivoza.XmlPackageProjectModule.Controls.EnvironmentVariableProvider envVarProvider;
	    private System.Windows.Forms.GroupBox groupVersion;
	    private System.Windows.Forms.Panel panel1;
	    private System.Windows.Forms.Panel panel2;
	    private Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor levelVersionEditor;
	    private System.ComponentModel.Container components = null;

	    public FileVersion()
	    {
		    // Must run before initialize, which sets texts and fonts on the controls created here.
		    InitializeComponent();
            initialize();
        }

	    protected override void Dispose(bool disposing)
	    {
		    if (disposing)
		    {
                if (components != null)
                {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
	    }

		#region Component Designer generated code

        /// <summary>
        /// The texts set here are placeholders that setComponentsTexts overwrites. This method also
        /// wires the child events, so fileChooser validating, chooser and editor content changes,
        /// and the environment-variable selection all lead into validate.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupVersion = new System.Windows.Forms.GroupBox();
            this.tlbFile = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.fileChooser = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser();
            this.envVarProvider = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.EnvironmentVariableProvider();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.levelVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlbFile
            // 
            this.tlbFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbFile.Location = new System.Drawing.Point(0, 0);
            this.tlbFile.Name = "tlbFile";
            this.tlbFile.Size = new System.Drawing.Size(50, 35);
            this.tlbFile.TabIndex = 0;
            this.tlbFile.Text = "File path";
            this.tlbFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fileChooser
            // 
            this.fileChooser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fileChooser.FilePath = "";
            this.fileChooser.Filter = "";
            this.fileChooser.Location = new System.Drawing.Point(50, 0);
            this.fileChooser.Name = "fileChooser";
            this.fileChooser.Size = new System.Drawing.Size(246, 35);
            this.fileChooser.TabIndex = 1;
            this.fileChooser.Validating += new System.ComponentModel.CancelEventHandler(this.fileChooser_Validating);
            this.fileChooser.ContentChange += new System.EventHandler(this.fileChooser_ContentChange);
            // 
            // envVarProvider
            // 
            this.envVarProvider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.envVarProvider.Location = new System.Drawing.Point(216, 8);
            this.envVarProvider.Name = "envVarProvider";
            this.envVarProvider.Size = new System.Drawing.Size(80, 23);
            this.envVarProvider.TabIndex = 3;
            this.envVarProvider.SelectEnvVar += new System.EventHandler(this.envVarProvider_SelectEnvVar);
            // 
            // groupVersion
            // 
            this.groupVersion.Controls.Add(this.levelVersionEditor);
            this.groupVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupVersion.Location = new System.Drawing.Point(0, 0);
            this.groupVersion.Name = "groupVersion";
            this.groupVersion.Size = new System.Drawing.Size(300, 80);
            this.groupVersion.TabIndex = 4;
            this.groupVersion.TabStop = false;
            this.groupVersion.Text = "groupBox1";
            this.groupVersion.ForeColor = System.Drawing.Color.Black;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.envVarProvider);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 80);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 35);
            this.panel1.TabIndex = 5;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tlbFile);
            this.panel2.Controls.Add(this.fileChooser);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 115);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(300, 35);
            this.panel2.TabIndex = 6;
            // 
            // levelVersionEditor
            // 
            this.levelVersionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelVersionEditor.Location = new System.Drawing.Point(3, 16);
            this.levelVersionEditor.Name = "levelVersionEditor";
            this.levelVersionEditor.Size = new System.Drawing.Size(294, 61);
            this.levelVersionEditor.TabIndex = 0;
            this.levelVersionEditor.Value = "";
            this.levelVersionEditor.ValueType = "Version";
            this.levelVersionEditor.ContentChange += new System.EventHandler(this.levelVersionEditor_ContentChange);
            // 
            // FileVersion
            // 
            this.Controls.Add(this.groupVersion);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "FileVersion";
            this.Size = new System.Drawing.Size(300, 560);
            this.Enter += new System.EventHandler(this.FileVersion_Enter);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupVersion.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region IDetectionMethodEditor Members

        /// <summary>
        /// Seeding the event with an empty static handler means it is never null, so ContentChange
        /// can be raised without a null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler ContentChange = new EventHandler(FileVersion_ContentChange);

        /// <summary>
        /// Seeded with an empty handler for the same reason, so validate can raise it
        /// unconditionally.
        /// </summary>
        public event EventHandler ControlStatusChange = 
		    new EventHandler(FileVersion_ControlStatusChange);

        /// <summary>
        /// Returns the status cached by the last validate call; reading it does not revalidate.
        /// </summary>
        public Velnelix.Mivoza.ProjectModule.Status ControlStatus
        {
            get
            {
                return status;
            }
        }

        public IRule Rule
        {
            get
            {
                // Reading the rule first copies the current control values into the element, so
                // callers always get what the panel shows.
                if (fileVersion == null)
                {
                    fileVersion = new _FileVersionElement();
                }
                updateFileVersionElement();
                // The same element instance is returned on every read, so a caller's earlier
                // reference is updated in place by the next read.
                return fileVersion;
            }
            set
            {
                // Anything that is not a _FileVersionElement becomes null here, and
                // updateFileVersionGui then replaces it with a fresh empty element.
                fileVersion = value as _FileVersionElement;
                // Loading a rule runs validate, so ControlStatus reflects the loaded values as
                // soon as the setter returns.
                updateFileVersionGui();
            }
        }

        #endregion

        #region Initializer Methods

        private void initialize()
        {
            setComponentsTexts();
            // Runs after the texts are set, so the group box is resized using the fonts and layout
            // in place at that point.
            adjustComponents();
        }

        private void setComponentsTexts()
        {
            // These keys must exist in the translated text repository; the label and group titles
            // come only from here.
            tlbFile.Text = transText["FILE_TEXT"];
            groupVersion.Text = transText["VERSION_TEXT"];
        }

        private void adjustComponents()
        {
            groupVersion.Font = 
			    Velnelix.Mivoza.Gui.Util.ResourcesManager.NormalFont;

            // Grows the group box by the shortfall so the editor reaches its minimum height; with
            // a height of 61 and a minimum of 80 the box grows by 19.
            if (levelVersionEditor.Height < levelVersionEditor.MinimumHeight)
            {
                groupVersion.Height += 
				    levelVersionEditor.MinimumHeight - levelVersionEditor.Height;
            }
        }

        #endregion
        #region Private Members

        private void updateFileVersionGui()
        {
            // Guarantees fileVersion is non-null from here on, which updateFileVersionElement
            // relies on because it dereferences it without a check.
            if (fileVersion == null)
            {
                fileVersion = new _FileVersionElement();
            }

            // The path is shown as stored; it is not trimmed or checked until validate runs below.
            fileChooser.FilePath = fileVersion.File;

            // Level wins when both are set; when neither is set the editor is reset to an empty
            // version.
            if (fileVersion.Level != null)
            {
                levelVersionEditor.ValueType = 
				    Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType;
                levelVersionEditor.Value = fileVersion.Level;
            }
            else if (fileVersion.Version != null)
            {
                levelVersionEditor.ValueType = 
				    Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.VersionType;
                levelVersionEditor.Value = fileVersion.Version;
            }
            else
            {
                levelVersionEditor.ValueType = 
				    Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.VersionType;
                // With an empty value, the validate call that follows reports the empty-version
                // error; a new element with no level, version or file therefore shows two errors.
                levelVersionEditor.Value = "";
            }

            validate();
        }

        private void updateFileVersionElement()
        {
            // The path is copied as typed; whitespace is not removed, because validate only checks
            // it and never rewrites it.
            fileVersion.File = fileChooser.FilePath;

            // Only one of Level and Version is kept; the other is cleared so the element never
            // carries both.
            if (levelVersionEditor.ValueType == 
			    Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType)
            {
                fileVersion.Level = levelVersionEditor.Value;
                fileVersion.Version = null;
            }
            else
            {
                fileVersion.Version = levelVersionEditor.Value;
                fileVersion.Level = null;
            }
        }

        /// <summary>
        /// st starts as Success and either empty field lowers it to Error. For example, a path of
        /// three spaces with version "1.0" yields Error, with only the file chooser marked.
        /// </summary>
        private void validate()
        {
            Velnelix.Mivoza.ProjectModule.Status st = Velnelix.Mivoza.ProjectModule.Status.Success;

            // Whitespace-only input counts as empty for both the value and the file path.
            if (levelVersionEditor.Value.Trim().Length == 0)
            {
                st = Velnelix.Mivoza.ProjectModule.Status.Error;
                // The message follows the editor's current value type, so switching to level
                // changes the text shown for the same empty input.
                String error = (levelVersionEditor.ValueType == 
				    Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor.LevelType)
                    ? transText["LEVEL_EMPTY"] : transText["VERSION_EMPTY"];

                // The editor is given the shared errorOut provider, while the file chooser's
                // SetError takes only the text and status.
                levelVersionEditor.SetError(errorOut, error, 
				    Velnelix.Mivoza.ProjectModule.Status.Error);
            }
            else
            {
                levelVersionEditor.QuitError();
            }

            // Both fields are checked on every pass, so each one gets its own error mark or has it
            // cleared.
            if (fileChooser.FilePath.Trim().Length == 0)
            {
                st = Velnelix.Mivoza.ProjectModule.Status.Error;
                fileChooser.SetError(transText["FILEVERSION_FILE_PATH_EMPTY_ERROR"], 
				    Velnelix.Mivoza.ProjectModule.Status.Error);
            }
            else
            {
                fileChooser.QuitError();
            }

            // Listeners are notified only when the status actually changes, not on every
            // validation pass.
            if (status != st)
            {
                status = st;
                ControlStatusChange(this, new EventArgs());
            }
        }

        #endregion

        #region Event Handlers

        private static void FileVersion_ContentChange(object sender, EventArgs e)
        {
        }

        private static void FileVersion_ControlStatusChange(object sender, EventArgs e)
        {
        }

        private void envVarProvider_SelectEnvVar(Object sender, System.EventArgs e)
        {
            // Choosing an environment variable replaces the whole file path with the selection.
            fileChooser.FilePath = envVarProvider.SelectedEnvVar;
            validate();
        }

        /// <summary>
        /// e.Cancel is never set, so focus can leave the chooser even while its path is flagged as
        /// an error.
        /// </summary>
        private void fileChooser_Validating(object sender, CancelEventArgs e)
        {
            validate();
        }

        private void FileVersion_Enter(object sender, EventArgs e)
        {
            // Entering the panel points the main window's help at this editor's topic, replacing
            // whatever topic was current.
            Velnelix.Mivoza.XmlPackageProjectModule.XmlPackageProject.Instance.
                MainGUI.CurrentHelpTopic = "_FileVer.htm";
        }

        private void fileChooser_ContentChange(object sender, EventArgs e)
        {
            // Because this fires before validate, a subscriber that reads ControlStatus here still
            // sees the status from before the path edit.
            ContentChange(this, EventArgs.Empty);
            validate();
        }

        private void levelVersionEditor_ContentChange(object sender, EventArgs e)
        {
            // Here validation runs before listeners are notified, so ControlStatus is already
            // current when ContentChange fires; the file chooser handler raises ContentChange
            // first.
            validate();
            ContentChange(this, EventArgs.Empty);
        }

        #endregion
    }
}
