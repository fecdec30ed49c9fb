/*
 * Provides an editor for a detection method that is a list of file paths, kept in sync with a
 * FileExistsGroup rule. Assigning Rule clears the list and fills it with one row for each rule
 * that has a non-empty File. Reading Rule rebuilds the group's rules from the current rows. The
 * add, update, cancel and remove handlers edit the rows through the file chooser and raise
 * ContentChange. validate raises ControlStatusChange only when the empty-list error state flips.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.Nls;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Log;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Velnelix.Mivoza.XmlPackageProjectModule.Elements;
#endregion

namespace Velnelix.Mivoza.DetectionMethods
{
    [Serializable]
    public class FileExists : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        #region Attributes

        /// <summary>
        /// Starts with a private no-op handler, so the event is never null and the code raises it
        /// without a null check.
        /// </summary>
        public event EventHandler ContentChange = FileExists_ContentChange;

        public event EventHandler ControlStatusChange = FileExists_ControlStatusChange;

        private ILogger logger = LogManager.Logger;
        
        private StringRepository transTexts = Resources.TranslatedTexts;

        private ErrorProvider errorOut = Resources.ErrorOut;

        /// <summary>
        /// Last status found by validate; ControlStatus reports it, and comparing against it lets
        /// ControlStatusChange fire only on a change.
        /// </summary>
        private Status status;

        /// <summary>
        /// Group being edited; the Rule setter replaces it, and the Rule getter overwrites its
        /// rules from the list rows.
        /// </summary>
        private FileExistsGroup feGroup;

        private ColumnHeader column;

        #endregion

        #region Construction & Destruction
        public FileExists()
        {
            InitializeComponent();
            initialize();
        }
        #endregion

        #region Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard WinForms dispose pattern: the designer container is released only on an
            // explicit dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Initialization
        /// <summary>
        /// Controls are added in the order dataList, tpnlTop2, tpnlTop1, and WinForms docks the
        /// last-added control first. So tpnlTop1 sits at y=0, tpnlTop2 at y=35, and dataList fills
        /// the rest from y=70.
        /// </summary>
        private void InitializeComponent()
        {
            this.fileChooser = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser();
            this.tlbFileName = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.envVarProvider = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.EnvironmentVariableProvider();
            this.tpnlTop1 = new System.Windows.Forms.Panel();
            this.tpnlTop2 = new System.Windows.Forms.Panel();
            this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
            this.tpnlTop1.SuspendLayout();
            this.tpnlTop2.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileChooser
            // 
            this.fileChooser.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.fileChooser.FilePath = "";
            this.fileChooser.Filter = "";
            this.fileChooser.Location = new System.Drawing.Point(50, 0);
            this.fileChooser.Name = "fileChooser";
            this.fileChooser.Size = new System.Drawing.Size(246, 35);
            this.fileChooser.TabIndex = 1;
            // 
            // tlbFileName
            // 
            this.tlbFileName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbFileName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbFileName.Location = new System.Drawing.Point(0, 0);
            this.tlbFileName.Name = "tlbFileName";
            this.tlbFileName.Size = new System.Drawing.Size(50, 35);
            this.tlbFileName.TabIndex = 2;
            this.tlbFileName.Text = "File path";
            this.tlbFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // envVarProvider
            // 
            this.envVarProvider.Anchor = ((System.Windows.Forms.AnchorStyles.Right));
            this.envVarProvider.Location = new System.Drawing.Point(216, 7);
            this.envVarProvider.Name = "envVarProvider";
            this.envVarProvider.Size = new System.Drawing.Size(80, 23);
            this.envVarProvider.TabIndex = 0;
            this.envVarProvider.SelectEnvVar += new System.EventHandler(this.environmentVariableProvider1_SelectEnvVar);
            this.tpnlTop1.Controls.Add(this.envVarProvider);
            this.tpnlTop1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTop1.Location = new System.Drawing.Point(0, 0);
            this.tpnlTop1.Name = "tpnlTop1";
            this.tpnlTop1.Size = new System.Drawing.Size(300, 35);
            this.tpnlTop1.TabIndex = 3;
            this.tpnlTop2.Controls.Add(this.fileChooser);
            this.tpnlTop2.Controls.Add(this.tlbFileName);
            this.tpnlTop2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTop2.Location = new System.Drawing.Point(0, 35);
            this.tpnlTop2.Name = "tpnlTop2";
            this.tpnlTop2.Size = new System.Drawing.Size(300, 35);
            this.tpnlTop2.TabIndex = 4;
            // 
            // dataList
            // 
            this.dataList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataList.Location = new System.Drawing.Point(0, 70);
            this.dataList.Name = "dataList";
            this.dataList.Size = new System.Drawing.Size(300, 230);
            this.dataList.TabIndex = 0;
            this.dataList.Updatable = true;
            this.dataList.UpdateStarts += new System.EventHandler(this.dataList_UpdateStarts);
            this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
            this.dataList.ClickUpdate += new System.EventHandler(this.dataList_ClickUpdate);
            this.dataList.ClickCancel += new System.EventHandler(this.dataList_ClickCancel);
            this.dataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);
            this.Controls.Add(this.dataList);
            this.Controls.Add(this.tpnlTop2);
            this.Controls.Add(this.tpnlTop1);
            this.Name = "FileExists";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.FileExists_Enter);
            this.tpnlTop1.ResumeLayout(false);
            this.tpnlTop2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void initialize()
        {
            // The column is created before setComponentsTexts, so its placeholder header is
            // replaced by the translated text.
            column = new ColumnHeader();
            column.Text = "<File exists entries>";
            dataList.ListView.AddColumnsRange(new ColumnHeader[] {column});
            setComponentsTexts();
        }

        private void setComponentsTexts()
        {
            tlbFileName.Text = transTexts["FILE_TEXT"];
            column.Text = transTexts["FILEEXISTS_LIST_TEXT"];
        }

        #region Get Methods

        private void updateFileExistsGroupGui()
        {
            // Assigning a value that is not a FileExistsGroup makes feGroup null through the as
            // cast; a fresh empty group is used instead.
            if (feGroup == null)
            {
                feGroup = new FileExistsGroup();
            }
            // The list is cleared first, so assigning Rule again shows only the new files.
            dataList.ListView.Items.Clear();

            foreach (IRule r in feGroup.Expression.Rules)
            {
                var e = r as _FileExistsElement;
                // Rules whose File is null or empty get no row. ContentChange is raised once for
                // each row that is added.
                if (e.File != null && e.File.Length > 0)
                {
                    var lvi = new ListViewItem();
                    lvi.Text = e.File;
                    lvi.SubItems.Add(e.File);
                    lvi.Tag = e.File;
                    try
                    {
                        dataList.AddItem(lvi);
                        ContentChange(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        //duplicate item has been silently ignored.
                    }
                }
            }
            dataList.ListView.AdjustColumns();
            // Rechecked after filling, so loading an empty group shows the empty-list error at
            // once.
            validate();
        }
        #endregion

        #region Set Methods
        /// <summary>
        /// Rebuilds the group's rules from the list rows, one rule a row in list order, so
        /// reading Rule twice gives the same group.
        /// </summary>
        private void updateFileExistsGroupElement()
        {
            string[] texts = dataList.Texts;
            string[] orComment = null;
            // The OrComment of the first existing rule is copied to every rebuilt rule. For
            // example, rows "a" and "b" give two rules that share that comment.
            if (feGroup.Expression.Rules.Count != 0 && (feGroup.Expression.Rules[0] as _FileExistsElement) != null)
            {
                orComment = ((_FileExistsElement) ((feGroup.Expression.Rules[0]))).OrComment;
            }
            RuleList rules = new RuleList();
            foreach (string file in texts)
            {
                var e = new _FileExistsElement();
                e.File = file;
                e.OrComment = orComment;
                rules.Add(e);
            }
            feGroup.Expression.Rules = rules;
        }
        #endregion

        private void validate()
        {
            Status newErrorStatus = Status.Success;
            // An empty list is the only error this control reports.
            if (dataList.Count == 0)
            {
                dataList.SetError(errorOut, transTexts["FILEEXISTS_FILE_LIST_EMPTY_ERROR"]);
                newErrorStatus = Status.Error;
            }
            else
            {
                dataList.QuitError();
            }
            if (status != newErrorStatus)
            {
                status = newErrorStatus;
                ControlStatusChange(this, new EventArgs());
            }
        }

        #endregion

        #region Event-related methods

        private void dataList_ClickAdd(object sender, EventArgs e)
        {
            // Input is trimmed first. "  x.dll  " is added as "x.dll", while input that is all
            // spaces does nothing and leaves the chooser text as it is.
            string text = fileChooser.FilePath.Trim();
            if (text.Length > 0)
            {
                var lvi = new ListViewItem();
                lvi.Text = text;
                try
                {
                    dataList.AddItem(lvi);
                    ContentChange(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    //duplicate item has been silently ignored.
                }
                // The chooser is cleared even when AddItem threw for a duplicate.
                fileChooser.FilePath = string.Empty;
                validate();
            }
        }

        private void dataList_UpdateStarts(object sender, EventArgs e)
        {
            // Copies the selected row's text into the chooser so it can be edited there.
            ListViewItem lvi = dataList.SelectedItem;
            if (lvi != null)
            {
                fileChooser.FilePath = lvi.Text;
            }
        }

        private void dataList_ClickUpdate(object sender, EventArgs e)
        {
            string text = fileChooser.FilePath.Trim();
            ListViewItem lvi = dataList.SelectedItem;
            if (text.Length > 0 && lvi != null)
            {
                // A new text that equals an existing row ends the edit with no change and no
                // ContentChange, so the list keeps one row per path.
                if (!dataList.DItems.Contains(text))
                {
                    lvi.Text = text;
                    dataList.StopUpdating();
                    ContentChange(this, EventArgs.Empty);
                }
                 else
                {
                    dataList.StopUpdating();
                }
                validate();
                fileChooser.FilePath = string.Empty;
            }
        }

        private void dataList_ClickCancel(object sender, EventArgs e)
        {
            // Clears only the chooser text; the list rows stay as they were.
            fileChooser.FilePath = string.Empty;
        }

        private void dataList_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
        {
            // A removal can empty the list, so the error state is checked before listeners hear of
            // the change.
            validate();
            ContentChange(this, EventArgs.Empty);
        }

        private static void FileExists_ContentChange(object sender, EventArgs e)
        {
        }

        private static void FileExists_ControlStatusChange(object sender, EventArgs e)
        {
        }

        private void environmentVariableProvider1_SelectEnvVar(object sender, EventArgs e)
        {
            // Puts the chosen environment variable into the chooser; the user still has to press
            // add or update to store it in the list.
            fileChooser.FilePath = envVarProvider.SelectedEnvVar;
            validate();
        }

        private void FileExists_Enter(object sender, EventArgs e)
        {
            // Entering the control switches the main window's help to this editor's topic.
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_FileExists.htm";
        }

        #endregion

        #endregion

        #region Properties

        public IRule Rule
        {
            set
            {
                feGroup = value as FileExistsGroup;
                updateFileExistsGroupGui();
            }
            get
            {
                // Each read rebuilds the rules from the rows first, so the returned group matches
                // what the list shows.
                updateFileExistsGroupElement();
                return feGroup;
            }
        }

        public Status ControlStatus
        {
            get { return status; }
        }

        #endregion

        #region Private Attributes

        private EnvironmentVariableProvider envVarProvider;
        private Panel tpnlTop1;
        private Panel tpnlTop2;
        private Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser fileChooser;
        private VelnelixLabel tlbFileName;
        private DataListTemp dataList;
        private Container components;
        #endregion
    }
}
