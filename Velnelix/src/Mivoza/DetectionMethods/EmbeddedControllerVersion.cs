/*
 * Edits an embedded controller version rule: the user enters values of one type, level or version,
 * into a list, and the Rule property moves them between that list and the rule element. Setting
 * Rule clears the list and fills it from the element's Level and Version arrays. Reading Rule
 * rebuilds those arrays from the list rows, so the list holds the live state and the element is
 * only a snapshot. The shared field entriesType holds the current type, which tags new rows and
 * picks the empty-list error text. Most list changes are followed by validate, which flags an
 * empty list as an error and raises ControlStatusChange only when the status changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Telrevex.XmlPackageProcessor;
using Telrevex.Nls;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.DetectionMethods
{
    /// <summary>
    /// Summary description for EmbeddedController.
    /// </summary>
    [Serializable]
    public class EmbeddedControllerVersion : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        /// <summary>
        /// Type given to newly added rows. It starts as level, and updateECVGui or the type
        /// selector can switch it.
        /// </summary>
        private string entriesType = LevelVersionEditor.LevelType;
        /// <summary>
        /// Last result of validate, compared on each call so that ControlStatusChange fires only
        /// when the status changes.
        /// </summary>
        private Status status;
        /// <summary>
        /// Rule element being edited. Reading Rule creates an empty one when this is null, so the
        /// getter never returns null.
        /// </summary>
        private _EmbeddedControllerVersionElement ecv = null;
        private ColumnHeader columnType = new ColumnHeader();
        private ColumnHeader columnText = new ColumnHeader();
        private Panel panel1;
        private Panel panel2;
        private DataListTemp dataList;
        private LevelVersionEditor levelVersionEditor;
        StringRepository transTexts = Resources.TranslatedTexts;
        ErrorProvider errorOut = Resources.ErrorOut;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public EmbeddedControllerVersion()
        {
            // InitializeComponent must run first because initialize uses the controls it creates.
            InitializeComponent();
            initialize();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both events start with a static no-op handler, so raising them without a null check does
        /// not throw when nobody has subscribed.
        /// </summary>
        public event EventHandler ContentChange = new EventHandler(ecv_EventHandler);
        public event EventHandler ControlStatusChange = new EventHandler(ecv_EventHandler);

        public Status ControlStatus
        {
            get
            {
                return status;
            }
        }

        /// <summary>
        /// The getter is not a plain read: it rebuilds the element from the list and revalidates,
        /// which may raise ControlStatusChange.
        /// </summary>
        public IRule Rule
        {
            set
            {
                // A value that is not an _EmbeddedControllerVersionElement becomes null here, and
                // updateECVGui then starts a new empty element.
                ecv = value as _EmbeddedControllerVersionElement;
                updateECVGui();
            }
            get
            {
                updateECVElement();
                return ecv;
            }
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.levelVersionEditor = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.LevelVersionEditor();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.levelVersionEditor);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 64);
            this.panel1.TabIndex = 0;
            // 
            // levelVersionEditor
            // 
            this.levelVersionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelVersionEditor.Location = new System.Drawing.Point(0, 0);
            this.levelVersionEditor.Name = "levelVersionEditor";
            this.levelVersionEditor.Size = new System.Drawing.Size(300, 64);
            this.levelVersionEditor.TabIndex = 0;
            this.levelVersionEditor.Value = "";
            this.levelVersionEditor.ValueLabelText = "Value";
            this.levelVersionEditor.ValueType = "Version";
            this.levelVersionEditor.ValueTypeLabelText = "Type";
            this.levelVersionEditor.ContentChange += new System.EventHandler(this.levelVersionEditor_ContentChange);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dataList);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 64);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(300, 236);
            this.panel2.TabIndex = 1;
            // 
            // dataList
            // 
            this.dataList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataList.Location = new System.Drawing.Point(0, 0);
            this.dataList.Name = "dataList";
            this.dataList.Size = new System.Drawing.Size(300, 236);
            this.dataList.TabIndex = 0;
            this.dataList.Updatable = true;
            this.dataList.UpdateStarts += new System.EventHandler(this.dataList_UpdateStarts);
            this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
            this.dataList.ClickUpdate += new System.EventHandler(this.dataList_ClickUpdate);
            this.dataList.ClickCancel += new System.EventHandler(this.dataList_ClickCancel);
            this.dataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);
            // 
            // EmbeddedControllerVersion
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "EmbeddedControllerVersion";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.EmbeddedControllerVersion_Enter);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void initialize()
        {
            setComponentsTexts();
            // The text column is added before the type column, matching SubItems[0] as the value
            // and SubItems[1] as the type.
            dataList.ListView.AddColumnsRange(new ColumnHeader[] { columnText });
            dataList.ListView.AddColumnsRange(new ColumnHeader[] { columnType });
            adjustComponents();
        }

        /// <summary>
        /// Load the translated texts.
        /// </summary>
        private void setComponentsTexts()
        {
            levelVersionEditor.ValueTypeLabelText = transTexts["ECV_ENTRIES_TYPE_TEXT"];
            levelVersionEditor.ValueLabelText = transTexts["VALUE_TEXT"];
            columnType.Text = transTexts["ECV_ENTRIES_TYPE_TEXT"];
            columnText.Text = transTexts["VALUE_TEXT"];
        }

        /// <summary>
        /// Some cosmetic things
        /// </summary>
        private void adjustComponents()
        {
            // levelVersionEditor fills panel1, so growing the panel to the minimum height enlarges
            // the editor too.
            if (levelVersionEditor.Height < levelVersionEditor.MinimumHeight)
                levelVersionEditor.Parent.Height = levelVersionEditor.MinimumHeight;
        }

        private void updateECVGui()
        {
            // The list is cleared first, so assigning Rule again shows only the new entries.
            dataList.ListView.Items.Clear();
            // A null rule gives a fresh element. In this branch the list stays empty and validate
            // is not called, so status keeps its previous value.
            if (ecv == null)
            {
                ecv = new _EmbeddedControllerVersionElement();
            }
            else
            {
                if (ecv.Level != null)
                {
                    entriesType = LevelVersionEditor.LevelType;
                    foreach (string level in ecv.Level)
                    {
                        addVersion(level);
                    }
                }
                if (ecv.Version != null)
                {
                    // When both arrays are present, versions are added last, so entriesType and
                    // the selector end up on the version type. Each row still keeps the type it
                    // was added with.
                    entriesType = LevelVersionEditor.VersionType;
                    foreach (string version in ecv.Version)
                    {
                        addVersion(version);
                    }
                }
                levelVersionEditor.ValueType = entriesType;
                validate();
            }
        }

        private void updateECVElement()
        {
            if (ecv == null)
            {
                ecv = new _EmbeddedControllerVersionElement();
            }
            if (dataList.Count > 0)
            {
                ArrayList levelObj = new ArrayList();
                ArrayList versionObj = new ArrayList();
                foreach (ListViewItem item in dataList.ListView.Items)
                {
                    // Rows whose type column equals the translated ECV_LEVEL_TEXT string go to
                    // Level, and every other row goes to Version. Example: rows ("1.2", that text)
                    // and ("3.0", any other type) give Level {"1.2"} and Version {"3.0"}.
                    if (item.SubItems[1].Text == transTexts["ECV_LEVEL_TEXT"])
                    {
                        levelObj.Add(item.SubItems[0].Text);
                    }
                    else
                    {
                        versionObj.Add(item.SubItems[0].Text);
                    }
                }
                ecv.Level = (string[])levelObj.ToArray(typeof(string));
                ecv.Version = (string[])versionObj.ToArray(typeof(string));
            }
            else
            {
                // An empty list sets both arrays to null rather than to empty arrays.
                ecv.Level = null;
                ecv.Version = null;
            }
            validate();
        }

        /// <summary>
        /// Validates if there are elements in the list of versions/levels. The status is an error whether the list is empty, a success otherwise.
        /// </summary>
        private void validate()
        {
            Status tStatus = Status.Success;
            if (dataList.Count == 0)
            {
                // The error text follows the current type, so a type change revalidates to refresh
                // the message.
                string level_version = (entriesType == LevelVersionEditor.LevelType) ? "ECV_LEVEL_LIST_EMPTY_ERROR" : "ECV_VERSION_LIST_EMPTY_ERROR";
                dataList.SetError(errorOut, transTexts[level_version]);
                tStatus = Status.Error;
            }
            else
                dataList.QuitError();

            if (tStatus != this.status)
            {
                this.status = tStatus;
                ControlStatusChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds a version/level in the list of the elements available for that method.
        /// Duplicates are not allowed so if there is any it will not be inserted nor
        /// a ContentChange event raised.
        /// </summary>
        private void addVersion(string verOrLev)
        {
            // Null or empty values are ignored and raise no event.
            if (verOrLev != null && verOrLev.Length > 0)
            {
                ListViewItem item = new ListViewItem();
                // Added before Text is set: SubItems[0] holds the item text and this becomes
                // SubItems[1], the type column.
                item.SubItems.Add(entriesType);
                item.Text = verOrLev;
                bool found = false;
                foreach (ListViewItem aux in dataList.Items)
                {
                    // A duplicate needs both the same value and the same type, so "1.0" as a level
                    // and "1.0" as a version can both be listed.
                    if ((item.SubItems[0].Text == aux.SubItems[0].Text)
                        && (item.SubItems[1].Text == aux.SubItems[1].Text))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // If adding throws, the exception is swallowed and ContentChange is skipped
                    // because it comes after the add.
                    try
                    {
                        dataList.AddItemWithoutJudge(item);
                        ContentChange(this, EventArgs.Empty);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// No-op default subscriber for both public events.
        /// </summary>
        private static void ecv_EventHandler(object sender, EventArgs e)
        {
        }

        private void EmbeddedControllerVersion_Enter(object sender, EventArgs e)
        {
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_EmbedCon.htm";
        }

        /// <summary>
        /// The Level/Version type is changed.
        /// </summary>
        private void levelVersionEditor_ContentChange(object sender, EventArgs e)
        {
            // Only a real type change counts. The new type applies to rows added later, and
            // existing rows keep theirs.
            if (levelVersionEditor.ValueType != entriesType)
            {
                entriesType = levelVersionEditor.ValueType;
                ContentChange(this, EventArgs.Empty);
                validate();
            }
        }

        /// <summary>
        /// Adds a version/level and erases it from the TextBox.
        /// </summary>
        private void dataList_ClickAdd(object sender, EventArgs e)
        {
            string text = levelVersionEditor.Value.Trim();
            if (text.Length > 0)
            {
                addVersion(text);
                validate();
                // The editor is cleared even when the value was a duplicate and nothing was added.
                levelVersionEditor.Value = string.Empty;
            }
        }

        /// <summary>
        /// Cleans the value in the TextBox.
        /// </summary>
        private void dataList_ClickCancel(object sender, EventArgs e)
        {
            levelVersionEditor.Value = string.Empty;
        }

        /// <summary>
        /// Update the list of levels and version.
        /// </summary>
        private void dataList_ItemRemoved(object sender, Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
        {
            validate();
            ContentChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates the selected item with the value in the Type and Text.
        /// </summary>
        private void dataList_ClickUpdate(object sender, EventArgs e)
        {
            string text = levelVersionEditor.Value.Trim();
            // The editor is cleared before the checks, so an empty value or a missing selection
            // simply discards the input.
            levelVersionEditor.Value = string.Empty;
            ListViewItem item = dataList.SelectedItem;
            if (text.Length > 0 && item != null)
            {
                bool found = false;
                foreach (ListViewItem aux in dataList.Items)
                {
                    // The search covers all rows, including the selected one, so submitting an
                    // unchanged value and type counts as a duplicate and leaves the row as it is.
                    if ((text == aux.SubItems[0].Text) && (levelVersionEditor.ValueType == aux.SubItems[1].Text))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    item.SubItems[0].Text = text;
                    item.SubItems[1].Text = levelVersionEditor.ValueType;
                    dataList.StopUpdating();
                    //If there is no error the version/level will be visible and the value updated.
                    ContentChange(this, EventArgs.Empty);
                }
                else
                {
                    dataList.StopUpdating();
                }
                validate();
            }
        }

        /// <summary>
        /// Copies the Text and the Type to the components.
        /// </summary>
        private void dataList_UpdateStarts(object sender, EventArgs e)
        {
            ListViewItem item = dataList.SelectedItem;
            if (item != null)
            {
                // Copies the selected row back into the editor so the update starts from its
                // current value and type.
                levelVersionEditor.ValueType = item.SubItems[1].Text;
                levelVersionEditor.Value = item.Text;
            }
        }
    }
}
