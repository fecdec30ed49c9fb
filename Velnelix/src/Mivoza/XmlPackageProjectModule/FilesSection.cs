/*
 * Edits the file lists of an XML package in a Windows Forms control: four FileListEditor instances
 * (installers, externals, readmes, licenses), each in its own group box, plus a list of files in
 * the package folder that no editor references. Setting Files pushes a FilesElement into the
 * editors and rescans the folder. Reading Files pulls the edits back, refreshing size and CRC for
 * readmes and licenses. Editor events feed a shared status field, which rises to Warning when
 * unregistered files exist, and each status change raises ControlStatusChange and then
 * StatusChange. Entering any part of the control sets the help topic.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Util;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.XmlPackageProjectModule {
    public class FilesSection : UserControl, IProjectSection, IXmlPackageProjectControl {
        /// <summary>
        /// Filled by createFileEditors in the order installers, externals, readmes, licenses, and
        /// scanned by changeProjectControlStatus to find the worst editor status.
        /// </summary>
        private FileListEditor[] editors;
        /// <summary>
        /// Backs both SectionStatus and ControlStatus; written by changeProjectControlStatus and by
        /// changeSectionStatus(Status).
        /// </summary>
        private Status status;
        private FilesElement files;
        private FileListEditor installersEditor;
        private FileListEditor externalsEditor;
        private FileListEditor readmesEditor;
        private FileListEditor licensesEditor;
        private GroupBox gbInstall;
        private GroupBox gbExternal;
        private GroupBox gbLicense;
        private GroupBox gbOtherfiles;
        private GroupBox gbReadme;
        private MivozaListView tlvOtherFiles;
        private ColumnHeader chdOtherFiles;
        private VelnelixButton tbtRemove;
        private ImageList imageList;
        private IContainer components;
        private StringRepository transTexts = Resources.TranslatedTexts;
        private IDictionary errorControls = new Hashtable();
        /// <summary>
        /// Used as a set keyed by control with an empty-string value; in this class only
        /// tlvOtherFiles is ever added.
        /// </summary>
        private IDictionary warningControls = new Hashtable();
        /// <summary>
        /// Read from the project singleton when the field is initialised, so
        /// XmlPackageProject.Instance must exist before this control is constructed.
        /// </summary>
        private PackageFolderManager folderManager = XmlPackageProject.Instance.FolderManager;

        public FilesSection() {
            InitializeComponent();
            // Must run after InitializeComponent, because the editors are added to group boxes and
            // the image list that it creates.
            initialize();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            gbInstall = new GroupBox();
            gbExternal = new GroupBox();
            gbLicense = new GroupBox();
            gbOtherfiles = new GroupBox();
            tlvOtherFiles = new MivozaListView();
            chdOtherFiles = new ColumnHeader();
            imageList = new ImageList(components);
            tbtRemove = new VelnelixButton();
            gbReadme = new GroupBox();
            gbOtherfiles.SuspendLayout();
            SuspendLayout();
            // 
            // gbInstall
            // 
            gbInstall.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbInstall.Location = new Point(0, 8);
            gbInstall.Name = "gbInstall";
            gbInstall.Size = new Size(440, 222);
            gbInstall.TabIndex = 1;
            gbInstall.TabStop = false;
            gbInstall.Text = "Install";
            gbInstall.ForeColor = Color.Black;
            // 
            // gbExternal
            // 
            gbExternal.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbExternal.Location = new Point(0, 238);
            gbExternal.Name = "gbExternal";
            gbExternal.Size = new Size(440, 230);
            gbExternal.TabIndex = 2;
            gbExternal.TabStop = false;
            gbExternal.Text = "External";
            gbExternal.ForeColor = Color.Black;
            // 
            // gbLicense
            // 
            gbLicense.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbLicense.Location = new Point(0, 810);
            gbLicense.Name = "gbLicense";
            gbLicense.Size = new Size(440, 320);
            gbLicense.TabIndex = 3;
            gbLicense.TabStop = false;
            gbLicense.Text = "License";
            gbLicense.ForeColor = Color.Black;
            // 
            // gbOtherfiles
            // 
            gbOtherfiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbOtherfiles.Controls.Add(tlvOtherFiles);
            gbOtherfiles.Controls.Add(tbtRemove);
            gbOtherfiles.Location = new Point(0, 1146);
            gbOtherfiles.Name = "gbOtherfiles";
            gbOtherfiles.Size = new Size(440, 186);
            gbOtherfiles.TabIndex = 4;
            gbOtherfiles.TabStop = false;
            gbOtherfiles.Text = "Other files";
            gbOtherfiles.ForeColor = Color.Black;
            // 
            // tlvOtherFiles
            // 
            tlvOtherFiles.Alignment = ListViewAlignment.Default;
            tlvOtherFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tlvOtherFiles.Columns.AddRange(new ColumnHeader[] { chdOtherFiles });
            tlvOtherFiles.FullRowSelect = true;
            tlvOtherFiles.GridLines = true;
            tlvOtherFiles.LabelWrap = false;
            tlvOtherFiles.Location = new Point(10, 53);
            tlvOtherFiles.Name = "tlvOtherFiles";
            tlvOtherFiles.RightToLeft = RightToLeft.No;
            tlvOtherFiles.Size = new Size(420, 126);
            tlvOtherFiles.SmallImageList = imageList;
            tlvOtherFiles.TabIndex = 2;
            tlvOtherFiles.View = View.Details;
            tlvOtherFiles.SelectedIndexChanged += new EventHandler(tlvOtherFiles_SelectedIndexChanged);
            // 
            // chdOtherFiles
            // 
            chdOtherFiles.Text = "File";
            chdOtherFiles.Width = 416;
            // 
            // imageList
            // 
            imageList.ImageSize = new Size(16, 16);
            imageList.TransparentColor = Color.Transparent;
            // 
            // tbtRemove
            // 
            tbtRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tbtRemove.Location = new Point(350, 20);
            tbtRemove.Name = "tbtRemove";
            tbtRemove.Size = new Size(80, 23);
            tbtRemove.TabIndex = 1;
            tbtRemove.Text = "Remove";
            tbtRemove.Click += new EventHandler(ttbRemove_Click);
            // 
            // gbReadme
            // 
            gbReadme.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbReadme.Location = new Point(0, 476);
            gbReadme.Name = "gbReadme";
            gbReadme.Size = new Size(440, 320);
            gbReadme.TabIndex = 5;
            gbReadme.TabStop = false;
            gbReadme.Text = "Readme";
            gbReadme.ForeColor = Color.Black;
            // 
            // FilesSection
            // 
            Controls.Add(gbReadme);
            Controls.Add(gbOtherfiles);
            Controls.Add(gbLicense);
            Controls.Add(gbExternal);
            Controls.Add(gbInstall);
            Name = "FilesSection";
            Size = new Size(440, 1340);
            Enter += new EventHandler(fileSectionControl_Enter);
            gbOtherfiles.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Each event starts with a static no-op handler, so raising it never meets a null delegate
        /// even with no outside subscribers.
        /// </summary>
        public event EventHandler StatusChange = event_StatusChange;

        public event EventHandler ContentChange = FileSection_ContentChange;

        public event EventHandler ControlStatusChange = event_ControlStatusChange;

        public Status SectionStatus {
            get { return status; }
        }

        public string SectionName {
            get { return transTexts["FILES_SECTION_NAME"]; }
        }

        public string SectionDescription {
            get { return transTexts["FILES_DESCRIPTION"]; }
        }

        public string ToolTipText {
            get { return "Ctrl+F"; }
        }

        public Status ControlStatus {
            get { return status; }
        }

        /// <summary>
        /// The getter writes the editors' lists into files before returning it, so Files must have
        /// been set first or files is still null.
        /// </summary>
        public FilesElement Files {
            get {
                updateFilesElement();
                return files;
            }
            set {
                // A null value is replaced by an empty FilesElement inside updateFilesGui.
                files = value;
                updateFilesGui();
            }
        }

        private void initialize() {
            createFileEditors();
            setComponentsTexts();
            imageList.Images.Add(ResourcesManager.SectionWarning);
            tlvOtherFiles.AdjustColumns();
            adjustComponents();
        }

        /// <summary>
        /// Widens the Remove button to fit its translated text and moves it left by the same
        /// amount, so its right edge stays put. With width 80 and text 100 wide, Left goes from 350
        /// to 330 and Width becomes 100, keeping the right edge at 430.
        /// </summary>
        private void adjustComponents() {
            Size textSize = ResourcesManager.GetLineSize(tbtRemove.Text, tbtRemove.Font);
            if (textSize.Width > tbtRemove.Width) {
                tbtRemove.Location = new Point(tbtRemove.Left - (textSize.Width - tbtRemove.Width), tbtRemove.Top);
                tbtRemove.Width = textSize.Width;
            }
        }

        /// <summary>
        /// Builds the four editors with identical settings. Width is 440 - 2*10 = 420, and each
        /// height is the group box height minus 40; for installers that is 222 - 40 = 182, placed
        /// at (10, 20). Anchor is assigned after Dock, and in Windows Forms the later of the two
        /// takes effect, so Location and Size place each editor and the anchor stretches it with
        /// its box.
        /// </summary>
        private void createFileEditors() {
            int left = 10;
            int top = 20;
            Point location = new Point(left, top);
            int width = gbInstall.Width - left * 2;
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            installersEditor = new FileListEditor();
            externalsEditor = new FileListEditor();
            readmesEditor = new FileListEditor();
            licensesEditor = new FileListEditor();

            installersEditor.Dock = DockStyle.Fill;
            installersEditor.Type = FileListType.Installer;
            installersEditor.Size = new Size(width, gbInstall.Height - top * 2);
            installersEditor.Location = location;
            installersEditor.Anchor = anchor;
            gbInstall.Controls.Add(installersEditor);
            // Change triggers a rescan of other files, ControlStatusChange recomputes the section
            // status, Enter sets the help topic, and ContentChange is forwarded to this control's
            // subscribers.
            installersEditor.Change += new EventHandler(fileListEditor_Change);
            installersEditor.ControlStatusChange += new EventHandler(fileListEditor_ControlStatusChange);
            installersEditor.Enter += new EventHandler(fileSectionControl_Enter);
            installersEditor.ContentChange += new EventHandler(fileListEditor_ContentChange);

            externalsEditor.Dock = DockStyle.Fill;
            externalsEditor.Type = FileListType.External;
            externalsEditor.Size = new Size(width, gbExternal.Height - top * 2);
            externalsEditor.Location = location;
            externalsEditor.Anchor = anchor;
            gbExternal.Controls.Add(externalsEditor);
            externalsEditor.Change += new EventHandler(fileListEditor_Change);
            externalsEditor.ControlStatusChange += new EventHandler(fileListEditor_ControlStatusChange);
            externalsEditor.Enter += new EventHandler(fileSectionControl_Enter);
            externalsEditor.ContentChange += new EventHandler(fileListEditor_ContentChange);

            readmesEditor.Dock = DockStyle.Fill;
            readmesEditor.Type = FileListType.Readme;
            readmesEditor.Size = new Size(width, gbReadme.Height - top * 2);
            readmesEditor.Location = location;
            readmesEditor.Anchor = anchor;
            gbReadme.Controls.Add(readmesEditor);
            readmesEditor.Change += new EventHandler(fileListEditor_Change);
            readmesEditor.ControlStatusChange += new EventHandler(fileListEditor_ControlStatusChange);
            readmesEditor.Enter += new EventHandler(fileSectionControl_Enter);
            readmesEditor.ContentChange += new EventHandler(fileListEditor_ContentChange);

            licensesEditor.Dock = DockStyle.Fill;
            licensesEditor.Type = FileListType.License;
            licensesEditor.Size = new Size(width, gbLicense.Height - top * 2);
            licensesEditor.Location = location;
            licensesEditor.Anchor = anchor;
            gbLicense.Controls.Add(licensesEditor);
            licensesEditor.Change += new EventHandler(fileListEditor_Change);
            licensesEditor.ControlStatusChange += new EventHandler(fileListEditor_ControlStatusChange);
            licensesEditor.Enter += new EventHandler(fileSectionControl_Enter);
            licensesEditor.ContentChange += new EventHandler(fileListEditor_ContentChange);

            editors = new FileListEditor[] { installersEditor, externalsEditor, readmesEditor, licensesEditor };
        }

        private void setComponentsTexts() {
            tbtRemove.Text = transTexts["OTHERFILES_REMOVE_TEXT"];
            chdOtherFiles.Text = transTexts["OTHER_FILEs_HD_LIST_TEXT"];
            gbOtherfiles.Text = transTexts["OTHER_FILES_TEXT"];
            gbInstall.Text = transTexts["INSTALLER_TEXT"];
            gbLicense.Text = transTexts["LICENSE_TEXT"];
            gbExternal.Text = transTexts["EXTERNAL_TEXT"];
            gbReadme.Text = transTexts["README_TEXT"];
        }

        /// <summary>
        /// Only lists that are non-null in the element reach the editors; otherwise the editor
        /// keeps its previous list. Only readmes and licenses carry a Default. updateOtherFiles
        /// must follow the assignments, because isRegisteredFile reads the editors' contents.
        /// </summary>
        private void updateFilesGui() {
            if (files == null) {
                files = new FilesElement();
            }
            if (files.Installers != null) {
                installersEditor.FileList = files.Installers;
            }
            if (files.Externals != null) {
                externalsEditor.FileList = files.Externals;
            }
            if (files.Readmes != null) {
                readmesEditor.FileList = files.Readmes;
                readmesEditor.Default = files.Readmes.Default;
            }
            if (files.Licenses != null) {
                licensesEditor.FileList = files.Licenses;
                licensesEditor.Default = files.Licenses.Default;
            }
            updateOtherFiles();
            installersEditor.ValidateStatus();
            readmesEditor.ValidateStatus();
            updateControlsStatus();
        }

        /// <summary>
        /// A non-empty editor list replaces the element's list. An empty one clears the element's
        /// existing list instead, so a list that was null stays null. Default is copied onto the
        /// list before the count test.
        /// </summary>
        private void updateFilesElement() {
            FileList list = installersEditor.FileList;
            if (list.Count > 0) {
                files.Installers = list;
            } else if (files.Installers != null) {
                files.Installers.clear();
            }

            list = externalsEditor.FileList;
            if (list.Count > 0) {
                files.Externals = list;
            } else if (files.Externals != null) {
                files.Externals.clear();
            }

            list = readmesEditor.FileList;
            list.Default = readmesEditor.Default;
            if (list.Count > 0) {
                // Size and CRC are refreshed only when ApplicationSettings.IgnoreCRCSize is false.
                UpdateFilesCRCSize(list, ApplicationSettings.IgnoreCRCSize);
                files.Readmes = list;
            } else if (files.Readmes != null) {
                files.Readmes.clear();
            }

            list = licensesEditor.FileList;
            list.Default = licensesEditor.Default;
            if (list.Count > 0) {
                UpdateFilesCRCSize(list, ApplicationSettings.IgnoreCRCSize);
                files.Licenses = list;
            } else if (files.Licenses != null) {
                files.Licenses.clear();
            }
        }

        /// <summary>
        /// When state is false, each file is looked up as the package folder path joined to its
        /// name with a backslash, and its size, CRC and existence flag are overwritten. When state
        /// is true, the list is left untouched.
        /// </summary>
        private void UpdateFilesCRCSize(FileList list, bool state) {
            if (!state) {
                foreach (FileElement file in list) {
                    string path = folderManager.PackageFolderPath + "\\" + file.Name;
                    file.Size = folderManager.GetFileSize(path);
                    file.CRC = folderManager.GetFileCrc(path);
                    file.IsExist = RMLicenseCRCSizeType.Exist;
                }
            }
        }

        /// <summary>
        /// Lists folder files that no editor references, excluding the package descriptor.
        /// Comparison is case-insensitive through upper-casing, so a file named PACKAGE.XML is
        /// excluded when the descriptor is package.xml.
        /// </summary>
        private void updateOtherFiles() {
            string[] folderFiles = folderManager.GetFilesInFolder();
            ArrayList otherFiles = new ArrayList();
            string descriptorName = folderManager.DescriptorName.ToUpper();
            foreach (string path in folderFiles) {
                string fileName = Path.GetFileName(path);
                if (!isRegisteredFile(fileName) && fileName.ToUpper().CompareTo(descriptorName) != 0) {
                    otherFiles.Add(fileName);
                }
            }
            setOtherFiles(otherFiles);
        }

        private void setOtherFiles(ArrayList files) {
            // BeginUpdate and EndUpdate suspend redrawing while the list is rebuilt. Image index 0
            // is the warning icon added in initialize.
            tlvOtherFiles.BeginUpdate();
            tlvOtherFiles.Items.Clear();
            foreach (object file in files) {
                tlvOtherFiles.Items.Add(file.ToString(), 0);
            }
            tlvOtherFiles.EndUpdate();
            validateOtherFiles();
        }

        private bool isRegisteredFile(string fileName) {
            fileName = fileName.ToUpper();
            // The name is upper-cased before being passed, so a match depends on how each editor's
            // ContainsFile compares names.
            return installersEditor.ContainsFile(fileName) || externalsEditor.ContainsFile(fileName) || readmesEditor.ContainsFile(fileName) || licensesEditor.ContainsFile(fileName);
        }

        private void updateControlsStatus() {
            tbtRemove.Enabled = tlvOtherFiles.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Takes the highest editor status using the enum's ordering, with Success below Warning
        /// below Error. Remaining files then raise it to Warning unless it is already Error. For
        /// example, statuses Success, Warning, Success, Success with no other files give Warning.
        /// Both events are raised even when the value is unchanged.
        /// </summary>
        private void changeProjectControlStatus() {
            Status newStatus = Status.Success;
            foreach (FileListEditor editor in editors) {
                newStatus = editor.ControlStatus > newStatus ? editor.ControlStatus : newStatus;
            }
            if (tlvOtherFiles.Items.Count > 0 && newStatus < Status.Error) {
                newStatus = Status.Warning;
            }
            status = newStatus;
            ControlStatusChange(this, new EventArgs());
            StatusChange(this, new EventArgs());
        }

        /// <summary>
        /// Errors take priority over warnings, and with neither the requested status is Success.
        /// </summary>
        private void changeSectionStatus() {
            if (errorControls.Count > 0) {
                changeSectionStatus(Status.Error);
                return;
            }
            if (warningControls.Count > 0) {
                changeSectionStatus(Status.Warning);
                return;
            }
            changeSectionStatus(Status.Success);
        }

        private void changeSectionStatus(Status newStatus) {
            // The status is left alone while the installers or readmes editor reports Error, and
            // the events fire only when the value actually changes.
            if (installersEditor.ControlStatus != Status.Error && readmesEditor.ControlStatus != Status.Error && newStatus != status) {
                status = newStatus;
                ControlStatusChange(this, new EventArgs());
                StatusChange(this, new EventArgs());
            }
        }

        private void reportWarning(Control control) {
            // The Contains check keeps a control from being added twice, since Hashtable.Add
            // throws on a duplicate key.
            if (!warningControls.Contains(control)) {
                warningControls.Add(control, "");
            }
            changeSectionStatus();
        }

        private void quitWarning(Control control) {
            if (warningControls.Contains(control)) {
                warningControls.Remove(control);
            }
            changeSectionStatus();
        }

        /// <summary>
        /// Any remaining unregistered file puts the section into a warning, and an empty list
        /// withdraws it.
        /// </summary>
        private void validateOtherFiles() {
            if (tlvOtherFiles.Items.Count > 0) {
                reportWarning(tlvOtherFiles);
                return;
            }
            quitWarning(tlvOtherFiles);
        }

        private static void FileSection_ContentChange(object sender, EventArgs e) {
        }

        private static void event_ControlStatusChange(object sender, EventArgs e) {
        }

        private static void event_StatusChange(object sender, EventArgs e) {
        }

        /// <summary>
        /// Adding or removing a file in an editor changes which folder files count as registered,
        /// so the folder is rescanned.
        /// </summary>
        private void fileListEditor_Change(object sender, EventArgs e) {
            updateOtherFiles();
        }

        /// <summary>
        /// Each selected file is deleted through the folder manager and then dropped from the list.
        /// Afterwards the warning state is re-evaluated and the Remove button is disabled if
        /// nothing is left selected.
        /// </summary>
        private void ttbRemove_Click(object sender, EventArgs e) {
            if (tlvOtherFiles.SelectedIndices.Count > 0) {
                foreach (ListViewItem item in tlvOtherFiles.SelectedItems) {
                    folderManager.RemoveFile(item.Text);
                    tlvOtherFiles.Items.Remove(item);
                }
            }
            validateOtherFiles();
            updateControlsStatus();
        }

        private void tlvOtherFiles_SelectedIndexChanged(object sender, EventArgs e) {
            updateControlsStatus();
        }

        private void fileListEditor_ControlStatusChange(object sender, EventArgs e) {
            changeProjectControlStatus();
        }

        private void fileSectionControl_Enter(object sender, EventArgs e) {
            // deffiles.htm applies when the sender is the section itself or the other-files area;
            // each editor selects its own topic.
            string helpTopic = "deffiles.htm";
            if (sender == licensesEditor) {
                helpTopic = "license1.htm";
            } else if (sender == installersEditor) {
                helpTopic = "installer.htm";
            } else if (sender == externalsEditor) {
                helpTopic = "external.htm";
            } else if (sender == readmesEditor) {
                helpTopic = "readme1.htm";
            }
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = helpTopic;
        }

        private void fileListEditor_ContentChange(object sender, EventArgs e) {
            // Re-raised with this control as the sender, so subscribers see the section rather
            // than the individual editor.
            ContentChange(this, EventArgs.Empty);
        }
    }
}
