namespace Velnelix.Mivoza.DetectionMethods
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Telrevex.Nls;
    using Telrevex.XmlPackageProcessor;
    using Velnelix.Gui.CustomControls;
    using Velnelix.Mivoza.Gui.Util;
    using Velnelix.Mivoza.ProjectModule;
    using Velnelix.Mivoza.XmlPackageProjectModule;
    using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

    [Serializable]
    public class RegistryKeyValue : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        private Panel panel1;
        private VelnelixLabel tlbType;
        private Panel panel2;
        private VelnelixComboBox tcbRootKey;
        private VelnelixLabel tlbRoot;
        private Panel panel3;
        private VelnelixLabel tlbKey;
        private Panel panel4;
        private VelnelixLabel tlbName;
        private VelnelixComboBox tcbType;
        private VelnelixTextBox ttbKey;
        private VelnelixTextBox ttbName;
        private VelnelixTextBox ttbValue;
        private VelnelixRadioButton trbExact;
        private VelnelixRadioButton trbVersion;
        private Container components;
        private VelnelixButton tbtRegedit;
        private Panel panel5;
        private StringRepository transTexts = Resources.TranslatedTexts;
        private ErrorProvider errorOut = Resources.ErrorOut;
        private ErrorProvider warningOut = Resources.WarningOut;
        private Panel panel6;
        private Panel panel8;
        private Panel pnlExact;
        private VelnelixLabel tlbExactValue;
        private Panel panel9;
        private Panel panel10;
        /// <summary>
        /// Starts as an empty static handler, so the event can be raised without a null check even
        /// when nothing is subscribed.
        /// </summary>
        private EventHandler contentChange = new EventHandler(RegistryKeyValue.rkv_EventHandler);
        private EventHandler controlStatusChange = new EventHandler(RegistryKeyValue.rkv_EventHandler);
        private StringRepository noTransTexts = Resources.NoTranslatedTexts;
        private VelnelixLabel tlbValueType;
        private LevelVersionEditor levelVersionEditor;
        private GroupBox groupVersion;
        private string hklm;
        private string hkcu;
        private string hkcc;
        private string hkcr;
        private Status status;
        private _RegistryKeyValueElement rkv;

        public event EventHandler ContentChange
        {
            add
            {
                this.contentChange = (EventHandler) Delegate.Combine(this.contentChange, value);
            }
            remove
            {
                this.contentChange = (EventHandler) Delegate.Remove(this.contentChange, value);
            }
        }

        public event EventHandler ControlStatusChange
        {
            add
            {
                this.controlStatusChange = (EventHandler) Delegate.Combine(this.controlStatusChange, value);
            }
            remove
            {
                this.controlStatusChange = (EventHandler) Delegate.Remove(this.controlStatusChange, value);
            }
        }

        public Telrevex.XmlPackageProcessor.IRule Rule
        {
            get
            {
                // Copies the control contents into the element before returning it, so the caller
                // always gets the current input.
                this.updateRKVElement();
                return this.rkv;
            }
            set
            {
                // A rule of any other type gives null here, and updateRKVGui then replaces it with
                // a new element.
                this.rkv = value as _RegistryKeyValueElement;
                this.updateRKVGui();
            }
        }

        public Status ControlStatus
        {
            get
            {
                return this.status;
            }
        }

        public RegistryKeyValue()
        {
            this.InitializeComponent();
            this.initialize();
        }

        private void adjustComponents()
        {
            ResourcesManager.AdjustControls(this.tlbExactValue, this.ttbValue);
            ResourcesManager.AdjustControls(this.tlbRoot, this.tcbRootKey);
            ResourcesManager.AdjustControls(this.tlbKey, this.ttbKey);
            ResourcesManager.AdjustControls(this.tlbType, this.tcbType);
            ResourcesManager.AdjustControls(this.tlbName, this.ttbName);
            // Grows the parent of the version group by the shortfall. For example, a height of 60
            // with a minimum of 69 adds 9 pixels.
            if (this.levelVersionEditor.Height < this.levelVersionEditor.MinimumHeight)
            {
                this.groupVersion.Parent.Height = this.groupVersion.Parent.Height + (this.levelVersionEditor.MinimumHeight - this.levelVersionEditor.Height);
            }
            this.tbtRegedit.Width = ResourcesManager.GetLineSize(this.tbtRegedit.Text, this.tbtRegedit.Font).Width;
            // Places the button 5 pixels from the right edge after its width has been fitted to
            // the translated text.
            this.tbtRegedit.Location = new System.Drawing.Point((this.Width - this.tbtRegedit.Width) - 5, this.tbtRegedit.Top);
            ResourcesManager.CenterOnParent(this.tcbType);
            ResourcesManager.CenterOnParent(this.tcbRootKey);
            ResourcesManager.CenterOnParent(this.ttbValue);
            ResourcesManager.CenterOnParent(this.ttbName);
            ResourcesManager.CenterOnParent(this.ttbKey);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps the type to the combo index. REG_SZ is 0 and REG_BINARY is 1; every other type
        /// becomes 2, the REG_DWORD entry.
        /// </summary>
        private int getTypeIndex(KeyType type)
        {
            if (type == KeyType.REG_SZ)
            {
                return 0;
            }
            if (type == KeyType.REG_BINARY)
            {
                return 1;
            }
            return 2;
        }

        private void InitializeComponent()
        {
            this.tlbType = new VelnelixLabel();
            this.tlbName = new VelnelixLabel();
            this.tlbKey = new VelnelixLabel();
            this.trbVersion = new VelnelixRadioButton();
            this.trbExact = new VelnelixRadioButton();
            this.ttbValue = new VelnelixTextBox();
            this.tcbType = new VelnelixComboBox();
            this.ttbKey = new VelnelixTextBox();
            this.ttbName = new VelnelixTextBox();
            this.tbtRegedit = new VelnelixButton();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.tcbRootKey = new VelnelixComboBox();
            this.tlbRoot = new VelnelixLabel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.panel5 = new Panel();
            this.tlbValueType = new VelnelixLabel();
            this.panel6 = new Panel();
            this.groupVersion = new GroupBox();
            this.levelVersionEditor = new LevelVersionEditor();
            this.panel8 = new Panel();
            this.pnlExact = new Panel();
            this.tlbExactValue = new VelnelixLabel();
            this.panel9 = new Panel();
            this.panel10 = new Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.groupVersion.SuspendLayout();
            this.panel8.SuspendLayout();
            this.pnlExact.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            base.SuspendLayout();
            this.tlbType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbType.Location = new System.Drawing.Point(0, 0);
            this.tlbType.Name = "tlbType";
            this.tlbType.TabIndex = 0;
            this.tlbType.Text = "Type";
            this.tlbType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tlbName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbName.Location = new System.Drawing.Point(0, 0);
            this.tlbName.Name = "tlbName";
            this.tlbName.TabIndex = 1;
            this.tlbName.Text = "Name";
            this.tlbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tlbKey.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbKey.Location = new System.Drawing.Point(0, 0);
            this.tlbKey.Name = "tlbKey";
            this.tlbKey.TabIndex = 2;
            this.tlbKey.Text = "Key";
            this.tlbKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.trbVersion.Dock = DockStyle.Fill;
            this.trbVersion.Location = new System.Drawing.Point(0, 0);
            this.trbVersion.Name = "trbVersion";
            this.trbVersion.TabIndex = 12;
            this.trbVersion.Text = "Version";
            this.trbVersion.CheckedChanged += new EventHandler(this.valueType_CheckedChanged);
            this.trbExact.Dock = DockStyle.Fill;
            this.trbExact.Location = new System.Drawing.Point(0, 0);
            this.trbExact.Name = "trbExact";
            this.trbExact.TabIndex = 10;
            this.trbExact.Text = "Exact value";
            this.trbExact.CheckedChanged += new EventHandler(this.valueType_CheckedChanged);
            this.ttbValue.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.ttbValue.Location = new System.Drawing.Point(100, 8);
            this.ttbValue.Name = "ttbValue";
            this.ttbValue.Size = new System.Drawing.Size(0x9c, 20);
            this.ttbValue.TabIndex = 9;
            this.ttbValue.Text = "";
            this.ttbValue.Validating += new CancelEventHandler(this.ttbValue_Validating);
            this.ttbValue.TextChanged += new EventHandler(this.ttbValue_TextChanged);
            this.tcbType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tcbType.DropDownStyle = ComboBoxStyle.DropDownList;
            System.Windows.Forms.ComboBox.ObjectCollection items = this.tcbType.Items;
            object[] objArray = new object[] { "REG_SZ", "REG_BINARY", "REG_DWORD" };
            items.AddRange(objArray);
            this.tcbType.Location = new System.Drawing.Point(100, 8);
            this.tcbType.Name = "tcbType";
            this.tcbType.Size = new System.Drawing.Size(0xc4, 0x15);
            this.tcbType.TabIndex = 7;
            this.tcbType.SelectedIndexChanged += new EventHandler(this.tcbType_SelectedIndexChanged);
            this.ttbKey.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.ttbKey.Location = new System.Drawing.Point(100, 8);
            this.ttbKey.Name = "ttbKey";
            this.ttbKey.Size = new System.Drawing.Size(180, 20);
            this.ttbKey.TabIndex = 8;
            this.ttbKey.Text = "";
            this.ttbKey.Validating += new CancelEventHandler(this.ttbKey_Validating);
            this.ttbKey.TextChanged += new EventHandler(this.ttbKey_TextChanged);
            this.ttbName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.ttbName.Location = new System.Drawing.Point(100, 8);
            this.ttbName.Name = "ttbName";
            this.ttbName.Size = new System.Drawing.Size(180, 20);
            this.ttbName.TabIndex = 0;
            this.ttbName.Text = "";
            this.ttbName.Validating += new CancelEventHandler(this.ttbName_Validating);
            this.ttbName.TextChanged += new EventHandler(this.ttbName_TextChanged);
            this.tbtRegedit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbtRegedit.Location = new System.Drawing.Point(0x88, 8);
            this.tbtRegedit.Name = "tbtRegedit";
            this.tbtRegedit.Size = new System.Drawing.Size(0x96, 0x17);
            this.tbtRegedit.TabIndex = 9;
            this.tbtRegedit.Text = "Launch Regedit";
            this.tbtRegedit.Click += new EventHandler(this.tbtRegedit_Click);
            this.panel1.Controls.Add(this.tlbType);
            this.panel1.Controls.Add(this.tcbType);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 0x23);
            this.panel1.TabIndex = 10;
            this.panel2.Controls.Add(this.tcbRootKey);
            this.panel2.Controls.Add(this.tlbRoot);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0x23);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(300, 0x23);
            this.panel2.TabIndex = 11;
            this.tcbRootKey.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tcbRootKey.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tcbRootKey.Location = new System.Drawing.Point(100, 8);
            this.tcbRootKey.Name = "tcbRootKey";
            this.tcbRootKey.Size = new System.Drawing.Size(0xc4, 0x15);
            this.tcbRootKey.TabIndex = 1;
            this.tcbRootKey.SelectedIndexChanged += new EventHandler(this.tcbRootKey_SelectedIndexChanged);
            this.tlbRoot.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbRoot.Location = new System.Drawing.Point(0, 0);
            this.tlbRoot.Name = "tlbRoot";
            this.tlbRoot.TabIndex = 0;
            this.tlbRoot.Text = "TvpbLabel1";
            this.tlbRoot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.panel3.Controls.Add(this.tlbKey);
            this.panel3.Controls.Add(this.ttbKey);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 70);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(300, 0x23);
            this.panel3.TabIndex = 12;
            this.panel4.Controls.Add(this.tlbName);
            this.panel4.Controls.Add(this.ttbName);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0x69);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(300, 0x23);
            this.panel4.TabIndex = 13;
            this.panel5.Controls.Add(this.tlbValueType);
            this.panel5.Dock = DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 140);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(300, 0x23);
            this.panel5.TabIndex = 14;
            this.tlbValueType.AutoSize = true;
            this.tlbValueType.Dock = DockStyle.Bottom;
            this.tlbValueType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbValueType.Location = new System.Drawing.Point(0, 12);
            this.tlbValueType.Name = "tlbValueType";
            this.tlbValueType.TabIndex = 0;
            this.tlbValueType.Text = "TvpbLabel1";
            this.tlbValueType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.panel6.Controls.Add(this.groupVersion);
            this.panel6.Controls.Add(this.panel8);
            this.panel6.Controls.Add(this.pnlExact);
            this.panel6.Controls.Add(this.panel9);
            this.panel6.Dock = DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 0xaf);
            this.panel6.Name = "panel6";
            this.panel6.DockPadding.Left = 20;
            this.panel6.Size = new System.Drawing.Size(300, 0xc1);
            this.panel6.TabIndex = 15;
            this.groupVersion.Controls.Add(this.levelVersionEditor);
            this.groupVersion.Dock = DockStyle.Fill;
            this.groupVersion.ForeColor = System.Drawing.Color.Black;
            this.groupVersion.Location = new System.Drawing.Point(20, 0x69);
            this.groupVersion.Name = "groupVersion";
            this.groupVersion.Size = new System.Drawing.Size(280, 0x58);
            this.groupVersion.TabIndex = 0x13;
            this.groupVersion.TabStop = false;
            this.groupVersion.Text = "groupVersion";
            this.levelVersionEditor.Dock = DockStyle.Fill;
            this.levelVersionEditor.Location = new System.Drawing.Point(3, 0x10);
            this.levelVersionEditor.Name = "levelVersionEditor";
            this.levelVersionEditor.Size = new System.Drawing.Size(0x112, 0x45);
            this.levelVersionEditor.TabIndex = 0;
            this.levelVersionEditor.Value = "";
            this.levelVersionEditor.ValueLabelText = "Value";
            this.levelVersionEditor.ValueType = "Version";
            this.levelVersionEditor.ValueTypeLabelText = "Type";
            this.levelVersionEditor.ContentChange += new EventHandler(this.levelVersionEditor_ContentChange);
            this.panel8.Controls.Add(this.trbVersion);
            this.panel8.Dock = DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(20, 70);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(280, 0x23);
            this.panel8.TabIndex = 0x11;
            this.pnlExact.Controls.Add(this.tlbExactValue);
            this.pnlExact.Controls.Add(this.ttbValue);
            this.pnlExact.Dock = DockStyle.Top;
            this.pnlExact.DockPadding.Left = 20;
            this.pnlExact.Location = new System.Drawing.Point(20, 0x23);
            this.pnlExact.Name = "pnlExact";
            this.pnlExact.Size = new System.Drawing.Size(280, 0x23);
            this.pnlExact.TabIndex = 0x10;
            this.tlbExactValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlbExactValue.Location = new System.Drawing.Point(0, 0);
            this.tlbExactValue.Name = "tlbExactValue";
            this.tlbExactValue.Size = new System.Drawing.Size(100, 0x23);
            this.tlbExactValue.TabIndex = 0;
            this.tlbExactValue.Text = "TvpbLabel1";
            this.tlbExactValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.panel9.Controls.Add(this.trbExact);
            this.panel9.Dock = DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(20, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(280, 0x23);
            this.panel9.TabIndex = 0x12;
            this.panel10.Controls.Add(this.tbtRegedit);
            this.panel10.Dock = DockStyle.Top;
            this.panel10.Location = new System.Drawing.Point(0, 0x170);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(300, 0x23);
            this.panel10.TabIndex = 0x10;
            base.AutoScroll = true;
            base.Controls.Add(this.panel10);
            base.Controls.Add(this.panel6);
            base.Controls.Add(this.panel5);
            base.Controls.Add(this.panel4);
            base.Controls.Add(this.panel3);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.panel1);
            base.Name = "RegistryKeyValue";
            base.Size = new System.Drawing.Size(300, 0x1a0);
            base.Enter += new EventHandler(this.RegistryKeyValue_Enter);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.groupVersion.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.pnlExact.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// setComponentsTexts must run first, because the root names used for the combo items come
        /// from it.
        /// </summary>
        private void initialize()
        {
            this.setComponentsTexts();
            System.Windows.Forms.ComboBox.ObjectCollection items = this.tcbRootKey.Items;
            object[] objArray = new object[] { this.hklm, this.hkcu, this.hkcc, this.hkcr };
            items.AddRange(objArray);
            // Selects the local machine root by default, so SelectedItem is never null in
            // updateRKVElement.
            this.tcbRootKey.SelectedItem = this.hklm;
            this.adjustComponents();
        }

        private void levelVersionEditor_ContentChange(object sender, EventArgs e)
        {
            this.validateRKV();
            this.contentChange(this, EventArgs.Empty);
        }

        private static void rkv_EventHandler(object sender, EventArgs e)
        {
        }

        private void RegistryKeyValue_Enter(object sender, EventArgs e)
        {
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_RegKeyV.htm";
        }

        private void setComponentsTexts()
        {
            this.tlbKey.Text = this.transTexts["RKV_KEY_TEXT"];
            this.tlbName.Text = this.transTexts["RKV_NAME_TEXT"];
            this.tlbType.Text = this.transTexts["RKV_TYPE_TEXT"];
            this.trbVersion.Text = this.transTexts["RKV_USE_VERSION_TEXT"];
            this.trbExact.Text = this.transTexts["RKV_USE_EXACT_VALUE_TEXT"];
            this.tbtRegedit.Text = this.transTexts["RKV_LAUNCH_REGEDIT_TEXT"];
            this.tlbValueType.Text = this.transTexts["RKV_VALUE_TYPE_TEXT"];
            // These assignments replace texts set a few lines earlier for the same controls. The
            // last assignment is the one that shows.
            this.trbVersion.Text = this.transTexts["RKV_VERSION_COMPARISON_TEXT"];
            this.trbExact.Text = this.transTexts["RKV_EXACT_MATCH_TEXT"];
            this.groupVersion.Text = this.transTexts["RKV_USE_VERSION_TEXT"];
            this.tlbExactValue.Text = this.transTexts["VALUE_TEXT"];
            this.tlbRoot.Text = this.transTexts["RK_ROOT_KEY_TEXT"];
            this.tlbKey.Text = this.transTexts["RK_SUB_KEY_TEXT"];
            this.tlbType.Text = this.transTexts["RKV_KEY_TYPE_TEXT"];
            // The root names come from the untranslated texts because they are also the prefixes
            // stored in and parsed from the key path.
            this.hklm = this.noTransTexts["RK_LOCAL_MACHINE_TEXT"];
            this.hkcu = this.noTransTexts["RK_CURRENT_USER_TEXT"];
            this.hkcc = this.noTransTexts["RK_CURRENT_CONFIG_TEXT"];
            this.hkcr = this.noTransTexts["RK_CLASSES_ROOT_TEXT"];
        }

        /// <summary>
        /// Splits a stored path back into a root combo selection and a subkey. An empty or null key
        /// leaves both controls unchanged.
        /// </summary>
        private void setKey(string key)
        {
            if ((key != null) && (key.Length != 0))
            {
                string[] strArray = new string[] { this.hklm, this.hkcu, this.hkcc, this.hkcr };
                foreach (string str in strArray)
                {
                    // Stops at the first root name that matches, so the order of the array decides
                    // which root is chosen when two names share a prefix. If no root matches, the
                    // combo keeps its earlier selection and the whole path goes into the subkey
                    // box.
                    if (Tools.StartsWith(key, str))
                    {
                        key = key.Substring(str.Length);
                        this.tcbRootKey.SelectedItem = str;
                        break;
                    }
                }
                // Drops one leading backslash left over from the separator between root and
                // subkey.
                if (key.StartsWith("\\"))
                {
                    key = key.Substring(1);
                }
                this.ttbKey.Text = key;
            }
        }

        private void tbtRegedit_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.EnableRaisingEvents = false;
            process.StartInfo.FileName = "regedit";
            process.Start();
        }

        private void tcbRootKey_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.contentChange(this, new EventArgs());
        }

        private void tcbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.contentChange(this, new EventArgs());
            this.validateRKV();
        }

        private void ttbKey_TextChanged(object sender, EventArgs e)
        {
            this.contentChange(this, new EventArgs());
            this.validateRKV();
        }

        private void ttbKey_Validating(object sender, CancelEventArgs e)
        {
            this.validateRKV();
        }

        private void ttbName_TextChanged(object sender, EventArgs e)
        {
            this.contentChange(this, new EventArgs());
            this.validateRKV();
        }

        private void ttbName_Validating(object sender, CancelEventArgs e)
        {
            this.validateRKV();
        }

        private void ttbValue_TextChanged(object sender, EventArgs e)
        {
            this.contentChange(this, new EventArgs());
            this.validateRKV();
        }

        private void ttbValue_Validating(object sender, CancelEventArgs e)
        {
            this.validateRKV();
        }

        private void updateRKVElement()
        {
            // Reads the combo box text as a KeyType name, ignoring case, so "REG_SZ" becomes
            // KeyType.REG_SZ. An empty selection would make Enum.Parse throw.
            this.rkv.Type = (KeyType) Enum.Parse(KeyType.REG_SZ.GetType(), this.tcbType.Text, true);
            // Stores the full path as root name, a backslash, then the subkey, for example root +
            // "\" + "Software\App". setKey splits this form back apart.
            this.rkv.Key = this.tcbRootKey.SelectedItem.ToString() + @"\" + this.ttbKey.Text;
            this.rkv.KeyName = this.ttbName.Text;
            // Only the field for the chosen mode is written. Values left over from the other mode
            // stay on the element.
            if (this.trbExact.Checked)
            {
                this.rkv.KeyValue = this.ttbValue.Text;
            }
            else if (this.levelVersionEditor.ValueType == LevelVersionEditor.LevelType)
            {
                this.rkv.Level = this.levelVersionEditor.Value;
            }
            else
            {
                this.rkv.Version = this.levelVersionEditor.Value;
            }
            // Runs validation after every write so that ControlStatus matches what the caller has
            // just read through Rule.
            this.validateRKV();
        }

        private void updateRKVGui()
        {
            // A null or non-matching rule becomes a new empty element, so later reads of Rule
            // always have an element to write to.
            if (this.rkv == null)
            {
                this.rkv = new _RegistryKeyValueElement();
            }
            this.tcbType.SelectedIndex = this.getTypeIndex(this.rkv.Type);
            this.setKey(this.rkv.Key);
            this.ttbName.Text = this.rkv.KeyName;
            // A non-null KeyValue means exact-match mode. Otherwise version mode is used, and
            // Level is checked before Version. If both are null, the editor keeps its earlier
            // value and type.
            if (this.rkv.KeyValue != null)
            {
                this.trbExact.Checked = true;
                this.ttbValue.Text = this.rkv.KeyValue;
            }
            else
            {
                this.trbVersion.Checked = true;
                if (this.rkv.Level != null)
                {
                    this.levelVersionEditor.Value = this.rkv.Level;
                    this.levelVersionEditor.ValueType = LevelVersionEditor.LevelType;
                }
                else if (this.rkv.Version != null)
                {
                    this.levelVersionEditor.Value = this.rkv.Version;
                    this.levelVersionEditor.ValueType = LevelVersionEditor.VersionType;
                }
            }
            this.validateRKV();
        }

        /// <summary>
        /// Every check runs, even after one has failed, so each field's error mark is set or
        /// cleared on every call. ControlStatusChange is raised only when the overall status
        /// changes.
        /// </summary>
        private void validateRKV()
        {
            Status success = Status.Success;
            if (this.ttbName.Text.Trim().Length == 0)
            {
                success = Status.Error;
                this.errorOut.SetError(this.ttbName, this.transTexts["RKV_NAME_EMPTY_ERROR"]);
            }
            else
            {
                this.errorOut.SetError(this.ttbName, string.Empty);
            }
            if (this.ttbKey.Text.Trim().Length == 0)
            {
                success = Status.Error;
                this.errorOut.SetError(this.ttbKey, this.transTexts["RKV_KEY_EMPTY_ERROR"]);
            }
            else
            {
                this.errorOut.SetError(this.ttbKey, string.Empty);
            }
            // A value is required only in exact mode. In version mode the value mark is cleared.
            if (this.trbExact.Checked && (this.ttbValue.Text.Trim().Length == 0))
            {
                success = Status.Error;
                this.errorOut.SetError(this.ttbValue, this.transTexts["RKV_VALUE_EMPTY_ERROR"]);
            }
            else
            {
                this.errorOut.SetError(this.ttbValue, string.Empty);
            }
            if (this.trbVersion.Checked)
            {
                // Parses case-sensitively and without a fallback, so it holds only while the combo
                // box items match the KeyType names exactly. Only REG_SZ accepts a version or
                // level; the other types get an error on the editor.
                KeyType type = (KeyType) Enum.Parse(typeof(KeyType), this.tcbType.Text, false);
                if ((type == KeyType.REG_BINARY) || (type == KeyType.REG_DWORD))
                {
                    this.levelVersionEditor.SetError(this.errorOut, this.transTexts["RKV_WRONG_VALUE_ERROR"], Status.Error);
                    success = Status.Error;
                }
                else
                {
                    this.levelVersionEditor.QuitError();
                    if (this.trbVersion.Checked && (this.levelVersionEditor.Value.Trim().Length == 0))
                    {
                        string key = (this.levelVersionEditor.ValueType == LevelVersionEditor.LevelType) ? "LEVEL_EMPTY" : "VERSION_EMPTY";
                        success = Status.Error;
                        this.levelVersionEditor.SetError(this.errorOut, this.transTexts[key], Status.Error);
                    }
                    else
                    {
                        this.levelVersionEditor.QuitError();
                    }
                    // Raises ControlStatusChange as soon as the status changes here, so the check
                    // at the end of the method sees no difference and the event is not raised
                    // twice for one call.
                    if (this.status != success)
                    {
                        this.status = success;
                        this.controlStatusChange(this, new EventArgs());
                    }
                }
            }
            else
            {
                this.levelVersionEditor.QuitError();
            }
            if (this.status != success)
            {
                this.status = success;
                this.controlStatusChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both radio buttons report a change when the choice switches. Only the one that became
        /// checked changes the other button and which area is enabled.
        /// </summary>
        private void valueType_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender == this.trbExact) && this.trbExact.Checked)
            {
                this.trbVersion.Checked = false;
                this.groupVersion.Enabled = false;
                this.pnlExact.Enabled = true;
            }
            else if ((sender == this.trbVersion) && this.trbVersion.Checked)
            {
                this.trbExact.Checked = false;
                this.groupVersion.Enabled = true;
                this.pnlExact.Enabled = false;
            }
            this.validateRKV();
            this.contentChange(this, EventArgs.Empty);
        }
    }
}
