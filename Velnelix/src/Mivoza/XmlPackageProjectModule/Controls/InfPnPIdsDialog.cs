/*
 * Runs a modal dialog where the user picks an INF file, browses its manufacturers and their device
 * descriptions, and moves hardware IDs from a source list into a destination list that the caller
 * reads back through PnPIds. Pressing the extract button runs extractInfo, which checks the file
 * and builds the parser, then fills the manufacturer combo. Choosing a manufacturer fills the
 * device combo through changeDevDescs, and choosing a device fills the source list through
 * changePnPIds. The Add and Remove buttons call moveItems. The button and list handlers then call
 * updateControlsStatus, which recomputes which controls are enabled from the parser and the list
 * contents. The constructor sets the translated texts before adjustComponents runs, because the
 * layout widens labels, buttons and the form to fit those strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using Telrevex.Log;
using Telrevex.Nls;
using Telrevex.Util;
using Velnelix.Gui.Messages;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.Util.InfParser;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	public class InfPnPIdsDialog : Form
	{

		#region private members

		/// <summary>
		/// Assigned only through Logger. extractInfo calls it without a null check, so it has to be
		/// set before the user can trigger an extraction that fails.
		/// </summary>
		private ILogger logger;

		/// <summary>
		/// Stays null until extractInfo first constructs a parser, and updateControlsStatus enables
		/// the INF information panel only once it is non-null. It is assigned before Parse runs, so
		/// a parse exception still leaves it set.
		/// </summary>
		private Velnelix.Mivoza.Util.InfParser.InfParser parser;
		private System.Windows.Forms.Panel pnlInfFile;
		private FileChooser fileChooser;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbInfFile;
		private System.Windows.Forms.Panel pnlInfInfo;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtOk;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtCancel;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbManufacturer;
		private System.Windows.Forms.Panel pnlManufacturer;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbManufacturer;
		private System.Windows.Forms.Panel pnlDevDescs;
		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbDevDescs;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbDevDescs;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbDestDevDescs;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbSrcPnPIds;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtRemoveAll;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtRemove;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtAddAll;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtAdd;
		private System.Windows.Forms.ListBox tlsbDestPnPIds;
		private System.Windows.Forms.ListBox tlsbSrcPnPIds;
		private Velnelix.Gui.CustomControls.VelnelixButton tbtExtract;
		private System.Windows.Forms.Panel MivozaPanel1;
		private System.Windows.Forms.Panel MivozaPanel2;
		private System.Windows.Forms.Panel MivozaPanel3;
		private System.Windows.Forms.Panel MivozaPanel4;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		#endregion private members

		public InfPnPIdsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Has to follow InitializeComponent, because it sets fonts, texts and sizes on the
			// controls created there.
			initialize();			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so this check is what keeps the
				// call from throwing.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Wow64 WinApi

        // Declare the Wow64Disable function.
        [DllImport("Kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);
 
        //Declare the Wow64Revert function.
        [DllImport("Kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

		#endregion Wow64 WinApi
        
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlInfFile = new System.Windows.Forms.Panel();
			this.fileChooser = new FileChooser();
			this.tlbInfFile = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.pnlInfInfo = new System.Windows.Forms.Panel();
			this.MivozaPanel4 = new System.Windows.Forms.Panel();
			this.tlbDestDevDescs = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tlbSrcPnPIds = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tbtRemoveAll = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtRemove = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtAddAll = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtAdd = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tlsbDestPnPIds = new System.Windows.Forms.ListBox();
			this.tlsbSrcPnPIds = new System.Windows.Forms.ListBox();
			this.pnlDevDescs = new System.Windows.Forms.Panel();
			this.tcbDevDescs = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbDevDescs = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.pnlManufacturer = new System.Windows.Forms.Panel();
			this.tcbManufacturer = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tlbManufacturer = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tbtExtract = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtOk = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tbtCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.MivozaPanel1 = new System.Windows.Forms.Panel();
			this.MivozaPanel2 = new System.Windows.Forms.Panel();
			this.MivozaPanel3 = new System.Windows.Forms.Panel();
			this.pnlInfFile.SuspendLayout();
			this.pnlInfInfo.SuspendLayout();
			this.MivozaPanel4.SuspendLayout();
			this.pnlDevDescs.SuspendLayout();
			this.pnlManufacturer.SuspendLayout();
			this.MivozaPanel1.SuspendLayout();
			this.MivozaPanel2.SuspendLayout();
			this.MivozaPanel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInfFile
			// 
			this.pnlInfFile.Controls.Add(this.fileChooser);
			this.pnlInfFile.Controls.Add(this.tlbInfFile);
			this.pnlInfFile.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlInfFile.Location = new System.Drawing.Point(0, 0);
			this.pnlInfFile.Name = "pnlInfFile";
			this.pnlInfFile.Size = new System.Drawing.Size(442, 35);
			this.pnlInfFile.TabIndex = 2;
			// 
			// fileChooser
			// 
			this.fileChooser.Anchor = (System.Windows.Forms.AnchorStyles.Right);
			this.fileChooser.FilePath = "";
			this.fileChooser.Filter = "";
			this.fileChooser.Location = new System.Drawing.Point(150, 1);
			this.fileChooser.Name = "fileChooser";
			this.fileChooser.Size = new System.Drawing.Size(282, 33);
			this.fileChooser.TabIndex = 1;
			this.fileChooser.ContentChange += new System.EventHandler(this.fileChooser_ContentChange);
			// 
			// tlbInfFile
			// 
			this.tlbInfFile.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tlbInfFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbInfFile.Location = new System.Drawing.Point(0, 0);
			this.tlbInfFile.Name = "tlbInfFile";
			this.tlbInfFile.Size = new System.Drawing.Size(150, 34);
			this.tlbInfFile.TabIndex = 0;
			this.tlbInfFile.Text = "INF file";
			this.tlbInfFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlInfInfo
			// 
			this.pnlInfInfo.Controls.Add(this.MivozaPanel4);
			this.pnlInfInfo.Controls.Add(this.pnlDevDescs);
			this.pnlInfInfo.Controls.Add(this.pnlManufacturer);
			this.pnlInfInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlInfInfo.Location = new System.Drawing.Point(0, 0);
			this.pnlInfInfo.Name = "pnlInfInfo";
			this.pnlInfInfo.Size = new System.Drawing.Size(442, 282);
			this.pnlInfInfo.TabIndex = 3;
			// 
			// MivozaPanel4
			// 
			this.MivozaPanel4.Controls.Add(this.tlbDestDevDescs);
			this.MivozaPanel4.Controls.Add(this.tlbSrcPnPIds);
			this.MivozaPanel4.Controls.Add(this.tbtRemoveAll);
			this.MivozaPanel4.Controls.Add(this.tbtRemove);
			this.MivozaPanel4.Controls.Add(this.tbtAddAll);
			this.MivozaPanel4.Controls.Add(this.tbtAdd);
			this.MivozaPanel4.Controls.Add(this.tlsbDestPnPIds);
			this.MivozaPanel4.Controls.Add(this.tlsbSrcPnPIds);
			this.MivozaPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MivozaPanel4.Location = new System.Drawing.Point(0, 65);
			this.MivozaPanel4.Name = "MivozaPanel4";
			this.MivozaPanel4.Size = new System.Drawing.Size(442, 217);
			this.MivozaPanel4.TabIndex = 19;
			// 
			// tlbDestDevDescs
			// 
			this.tlbDestDevDescs.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbDestDevDescs.Location = new System.Drawing.Point(280, 8);
			this.tlbDestDevDescs.Name = "tlbDestDevDescs";
			this.tlbDestDevDescs.Size = new System.Drawing.Size(150, 27);
			this.tlbDestDevDescs.TabIndex = 18;
			this.tlbDestDevDescs.Text = "Plug and Play Ids added";
			this.tlbDestDevDescs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tlbSrcPnPIds
			// 
			this.tlbSrcPnPIds.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbSrcPnPIds.Location = new System.Drawing.Point(8, 8);
			this.tlbSrcPnPIds.Name = "tlbSrcPnPIds";
			this.tlbSrcPnPIds.Size = new System.Drawing.Size(150, 27);
			this.tlbSrcPnPIds.TabIndex = 17;
			this.tlbSrcPnPIds.Text = "Plug and Play Ids descriptions for ";
			this.tlbSrcPnPIds.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbtRemoveAll
			// 
			this.tbtRemoveAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tbtRemoveAll.Location = new System.Drawing.Point(176, 144);
			this.tbtRemoveAll.Name = "tbtRemoveAll";
			this.tbtRemoveAll.Size = new System.Drawing.Size(80, 23);
			this.tbtRemoveAll.TabIndex = 16;
			this.tbtRemoveAll.Text = "Remove all";
			this.tbtRemoveAll.Click += new System.EventHandler(this.tbtRemoveAll_Click);
			// 
			// tbtRemove
			// 
			this.tbtRemove.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tbtRemove.Location = new System.Drawing.Point(176, 112);
			this.tbtRemove.Name = "tbtRemove";
			this.tbtRemove.Size = new System.Drawing.Size(80, 23);
			this.tbtRemove.TabIndex = 15;
			this.tbtRemove.Text = "Remove";
			this.tbtRemove.Click += new System.EventHandler(this.tbtRemove_Click);
			// 
			// tbtAddAll
			// 
			this.tbtAddAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tbtAddAll.Location = new System.Drawing.Point(176, 80);
			this.tbtAddAll.Name = "tbtAddAll";
			this.tbtAddAll.Size = new System.Drawing.Size(80, 23);
			this.tbtAddAll.TabIndex = 14;
			this.tbtAddAll.Text = "Add all";
			this.tbtAddAll.Click += new System.EventHandler(this.tbtAddAll_Click);
			// 
			// tbtAdd
			// 
			this.tbtAdd.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tbtAdd.Location = new System.Drawing.Point(176, 48);
			this.tbtAdd.Name = "tbtAdd";
			this.tbtAdd.Size = new System.Drawing.Size(80, 23);
			this.tbtAdd.TabIndex = 13;
			this.tbtAdd.Text = "Add";
			this.tbtAdd.Click += new System.EventHandler(this.tbtAdd_Click);
			// 
			// tlsbDestPnPIds
			// 
			this.tlsbDestPnPIds.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tlsbDestPnPIds.HorizontalScrollbar = true;
			this.tlsbDestPnPIds.Location = new System.Drawing.Point(280, 40);
			this.tlsbDestPnPIds.Name = "tlsbDestPnPIds";
			this.tlsbDestPnPIds.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.tlsbDestPnPIds.Size = new System.Drawing.Size(150, 134);
			this.tlsbDestPnPIds.TabIndex = 12;
			this.tlsbDestPnPIds.SelectedIndexChanged += new System.EventHandler(this.tlsbDestPnPIds_SelectedIndexChanged);
			// 
			// tlsbSrcPnPIds
			// 
			this.tlsbSrcPnPIds.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tlsbSrcPnPIds.HorizontalScrollbar = true;
			this.tlsbSrcPnPIds.Location = new System.Drawing.Point(8, 40);
			this.tlsbSrcPnPIds.Name = "tlsbSrcPnPIds";
			this.tlsbSrcPnPIds.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.tlsbSrcPnPIds.Size = new System.Drawing.Size(150, 134);
			this.tlsbSrcPnPIds.TabIndex = 11;
			this.tlsbSrcPnPIds.SelectedIndexChanged += new System.EventHandler(this.tlsbSrcPnPIds_SelectedIndexChanged);
			// 
			// pnlDevDescs
			// 
			this.pnlDevDescs.Controls.Add(this.tcbDevDescs);
			this.pnlDevDescs.Controls.Add(this.tlbDevDescs);
			this.pnlDevDescs.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDevDescs.Location = new System.Drawing.Point(0, 35);
			this.pnlDevDescs.Name = "pnlDevDescs";
			this.pnlDevDescs.Size = new System.Drawing.Size(442, 30);
			this.pnlDevDescs.TabIndex = 4;
			// 
			// tcbDevDescs
			// 
			this.tcbDevDescs.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tcbDevDescs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbDevDescs.Location = new System.Drawing.Point(150, 6);
			this.tcbDevDescs.MaxDropDownItems = 10;
			this.tcbDevDescs.Name = "tcbDevDescs";
			this.tcbDevDescs.Size = new System.Drawing.Size(290, 37);
			this.tcbDevDescs.TabIndex = 1;
			this.tcbDevDescs.SelectedIndexChanged += new System.EventHandler(this.tcbDevDescs_SelectedIndexChanged);
			// 
			// tlbDevDescs
			// 
			this.tlbDevDescs.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tlbDevDescs.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbDevDescs.Location = new System.Drawing.Point(0, 0);
			this.tlbDevDescs.Name = "tlbDevDescs";
			this.tlbDevDescs.Size = new System.Drawing.Size(150, 35);
			this.tlbDevDescs.TabIndex = 0;
			this.tlbDevDescs.Text = "Device descriptions";
			this.tlbDevDescs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlManufacturer
			// 
			this.pnlManufacturer.Controls.Add(this.tcbManufacturer);
			this.pnlManufacturer.Controls.Add(this.tlbManufacturer);
			this.pnlManufacturer.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlManufacturer.Location = new System.Drawing.Point(0, 0);
			this.pnlManufacturer.Name = "pnlManufacturer";
			this.pnlManufacturer.Size = new System.Drawing.Size(442, 35);
			this.pnlManufacturer.TabIndex = 3;
			// 
			// tcbManufacturer
			// 
			this.tcbManufacturer.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tcbManufacturer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbManufacturer.Location = new System.Drawing.Point(150, 7);
			this.tcbManufacturer.Name = "tcbManufacturer";
			this.tcbManufacturer.Size = new System.Drawing.Size(290, 37);
			this.tcbManufacturer.TabIndex = 1;
			this.tcbManufacturer.SelectedIndexChanged += new System.EventHandler(this.tcbManufacturer_SelectedIndexChanged);
			// 
			// tlbManufacturer
			// 
			this.tlbManufacturer.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.tlbManufacturer.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbManufacturer.Location = new System.Drawing.Point(0, 0);
			this.tlbManufacturer.Name = "tlbManufacturer";
			this.tlbManufacturer.Size = new System.Drawing.Size(150, 35);
			this.tlbManufacturer.TabIndex = 0;
			this.tlbManufacturer.Text = "Manufacturer";
			this.tlbManufacturer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbtExtract
			// 
			this.tbtExtract.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right);
			this.tbtExtract.Location = new System.Drawing.Point(328, 7);
			this.tbtExtract.Name = "tbtExtract";
			this.tbtExtract.Size = new System.Drawing.Size(104, 23);
			this.tbtExtract.TabIndex = 2;
			this.tbtExtract.Text = "View information";
			this.tbtExtract.Click += new System.EventHandler(this.tbtExtract_Click);
			// 
			// tbtOk
			// 
			this.tbtOk.Location = new System.Drawing.Point(272, 8);
			this.tbtOk.Name = "tbtOk";
			this.tbtOk.TabIndex = 4;
			this.tbtOk.Text = "Ok";
			this.tbtOk.Click += new System.EventHandler(this.tbtOk_Click);
			// 
			// tbtCancel
			// 
			this.tbtCancel.Location = new System.Drawing.Point(360, 8);
			this.tbtCancel.Name = "tbtCancel";
			this.tbtCancel.TabIndex = 5;
			this.tbtCancel.Text = "Cancel";
			this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
			// 
			// MivozaPanel1
			// 
			this.MivozaPanel1.Controls.Add(this.tbtExtract);
			this.MivozaPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.MivozaPanel1.Location = new System.Drawing.Point(0, 35);
			this.MivozaPanel1.Name = "MivozaPanel1";
			this.MivozaPanel1.Size = new System.Drawing.Size(442, 35);
			this.MivozaPanel1.TabIndex = 6;
			// 
			// MivozaPanel2
			// 
			this.MivozaPanel2.Controls.Add(this.pnlInfInfo);
			this.MivozaPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MivozaPanel2.Location = new System.Drawing.Point(0, 70);
			this.MivozaPanel2.Name = "MivozaPanel2";
			this.MivozaPanel2.Size = new System.Drawing.Size(442, 282);
			this.MivozaPanel2.TabIndex = 7;
			// 
			// MivozaPanel3
			// 
			this.MivozaPanel3.Controls.Add(this.tbtCancel);
			this.MivozaPanel3.Controls.Add(this.tbtOk);
			this.MivozaPanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.MivozaPanel3.Location = new System.Drawing.Point(0, 317);
			this.MivozaPanel3.Name = "MivozaPanel3";
			this.MivozaPanel3.Size = new System.Drawing.Size(442, 35);
			this.MivozaPanel3.TabIndex = 8;
			// 
			// InfPnPIdsDialog
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(442, 352);
			this.Controls.Add(this.MivozaPanel3);
			this.Controls.Add(this.MivozaPanel2);
			this.Controls.Add(this.MivozaPanel1);
			this.Controls.Add(this.pnlInfFile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfPnPIdsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mivoza";
			this.pnlInfFile.ResumeLayout(false);
			this.pnlInfInfo.ResumeLayout(false);
			this.MivozaPanel4.ResumeLayout(false);
			this.pnlDevDescs.ResumeLayout(false);
			this.pnlManufacturer.ResumeLayout(false);
			this.MivozaPanel1.ResumeLayout(false);
			this.MivozaPanel2.ResumeLayout(false);
			this.MivozaPanel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public Telrevex.Log.ILogger Logger
		{
			get { return this.logger; }
			set { this.logger = value; }
		}

		/// <summary>
		/// Reads and writes the file chooser's path directly, so a value set here is what
		/// extractInfo validates.
		/// </summary>
		public string InfFile 
		{ 
			get { return this.fileChooser.FilePath; }
			set { this.fileChooser.FilePath = value; }
		}

		/// <summary>
		/// Copies the destination list in display order, using each item's ToString. The array is
		/// empty when nothing was added; after OK it has at least one entry, because OK is enabled
		/// only when the list is non-empty.
		/// </summary>
		public string[] PnPIds
		{
			get 
			{ 
				string[] pnpIds = new string[this.tlsbDestPnPIds.Items.Count];
				int i = 0;
				foreach (object pnpId in this.tlsbDestPnPIds.Items)
					pnpIds[i++] = pnpId.ToString();
				return pnpIds; 
			}
		}
  
		#endregion Windows Form Designer generated code

		#region methods

		/// <summary>
		/// Field initializers run before the constructor body, so the translations are ready when
		/// initialize reads them.
		/// </summary>
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;

		//--- initialization

		private void initialize()
		{
            this.Icon = ResourcesManager.AppIcon;
			
            this.tcbManufacturer.Font = ResourcesManager.NormalFont;
			
			this.tcbDevDescs.Font = ResourcesManager.NormalFont;

			this.tlsbDestPnPIds.Font = ResourcesManager.NormalFont;
			
			this.tlsbSrcPnPIds.Font = ResourcesManager.NormalFont;

			// Uses the standard dialog filter form "description|pattern", so only .inf files are
			// listed.
			this.fileChooser.Filter = this.transTexts["PNPIDDLG_INF_FILES_TEXT"] + "|*.inf";

			// Texts must be in place before adjustComponents measures them. Otherwise the layout
			// would size the controls for the designer's English strings.
			setComponentsTexts();

			this.updateControlsStatus();
			
			this.adjustComponents();
		}

		private void setComponentsTexts()
		{
			this.Text = this.transTexts["PNPIDDLG_TITLE_TEXT"];

			this.tlbInfFile.Text = this.transTexts["PNPIDDLG_INF_FILE_TEXT"];

			this.tbtExtract.Text = this.transTexts["PNPIDDLG_VIEW_INFO_TEXT"];

			this.tlbManufacturer.Text = this.transTexts["MANUFACTURER_TEXT"];
			
			this.tlbDevDescs.Text = this.transTexts["DEVDESCS_TEXT"];
			
			// Escapes ampersands so that a "&" in the translated text is shown on the label, not
			// taken as an access-key marker.
			this.tlbDestDevDescs.Text = this.fixText(this.transTexts["PNPIDDLG_PNPIDS_ADDED_TEXT"]);
			// Stays empty until changePnPIds names the selected device.
			this.tlbSrcPnPIds.Text = "";

			this.tbtAdd.Text = this.transTexts["ADD_TEXT"];
			this.tbtAddAll.Text = this.transTexts["PNPIDDLG_ADD_ALL_TEXT"];
			this.tbtRemove.Text = this.transTexts["REMOVE_TEXT"];
			this.tbtRemoveAll.Text = this.transTexts["PNPIDDLG_REMOVE_ALL_TEXT"];

			this.tbtOk.Text = this.transTexts["OK_TEXT"];
			this.tbtCancel.Text = this.transTexts["CANCEL_TEXT"];
		}

		private void adjustComponents()
		{
			Size desiredSize = System.Drawing.Size.Empty;
			// Every label row is measured with this one font, and the list boxes take it too so
			// that they match.
			Font f = this.tlbManufacturer.Font;

            // buttons and listboxes must have the same font
            this.tlsbDestPnPIds.Font = f;
            this.tlsbSrcPnPIds.Font = f;

			int spacer10 = this.tbtCancel.Left;
			int spacer20 = ResourcesManager.GetRightPosition(this.tbtOk);
			// This is the horizontal gap between the source list's right edge and the Add button.
			// The same gap is reused later to space the destination list and the OK and Cancel
			// buttons.
			int spacer15 = this.tbtAdd.Left - ResourcesManager.GetRightPosition(this.tlsbSrcPnPIds);

			int shift = 0;

			// fix button sizes						
			this.adjustControlWidth(this.tbtOk);
			this.adjustControlWidth(this.tbtCancel);
			this.adjustControlWidth(this.tbtAdd);
			this.adjustControlWidth(this.tbtAddAll);
			this.adjustControlWidth(this.tbtRemove);
			this.adjustControlWidth(this.tbtRemoveAll);
			this.adjustControlWidth(this.tbtExtract);

			// adjust first row
			desiredSize = ResourcesManager.GetLineSize(this.tlbInfFile.Text, f);
			// Widens a label that is too narrow and takes the same width from the chooser. For
			// example, a label that needs 180 px but is 150 px gives a shift of 30: the chooser
			// shrinks by 30 and moves to x = 180.
			if (desiredSize.Width > this.tlbInfFile.Width)
			{
				shift = desiredSize.Width - this.tlbInfFile.Width;
				this.tlbInfFile.Width = desiredSize.Width;
				this.fileChooser.Width -= shift;
				this.fileChooser.Location = new Point(desiredSize.Width, 0);
			}
			ResourcesManager.CenterOnParent(this.fileChooser);

			// Puts the extract button 10 px in from the form's right edge before it is centered in
			// its panel.
			this.tbtExtract.Location = new Point(this.Width - 10 - this.tbtExtract.Width, 0);
			ResourcesManager.CenterOnParent(this.tbtExtract);

			// adjust second row
			desiredSize = ResourcesManager.GetLineSize(this.tlbManufacturer.Text, f);
			if(desiredSize.Width > this.tlbManufacturer.Width)
			{
				shift = desiredSize.Width - this.tlbManufacturer.Width;
				this.tlbManufacturer.Width = desiredSize.Width;
				this.tcbManufacturer.Width -= shift;
				this.tcbManufacturer.Location = new Point(desiredSize.Width, 0);
			}
			ResourcesManager.CenterOnParent(this.tlbManufacturer);
            
			// adjust third row
			desiredSize = ResourcesManager.GetLineSize(this.tlbDevDescs.Text, f);
			if (desiredSize.Width > this.tlbDevDescs.Width)
			{
				shift = desiredSize.Width - this.tlbDevDescs.Width;
				this.tlbDevDescs.Width = desiredSize.Width;
				this.tcbDevDescs.Width -= shift;
				this.tcbDevDescs.Location = new Point(desiredSize.Width, 0);
			}
			ResourcesManager.CenterOnParent(this.tlbDevDescs);

			// adjust buttons from PnP Ids section
			int maxButtonWidth = this.getMaxButtonWidth();
			this.tbtAdd.Width = maxButtonWidth;
			this.tbtAddAll.Width = maxButtonWidth;
			this.tbtRemove.Width = maxButtonWidth;
			this.tbtRemoveAll.Width = maxButtonWidth;

			// adjust ListBoxes in PnP Ids section and form's size
			shift = ResourcesManager.GetRightPosition(this.tbtAdd) - this.tlsbDestPnPIds.Left;
			if (shift > 0)
			{				
				this.tlsbDestPnPIds.Location = new Point(ResourcesManager.GetRightPosition(this.tbtAdd) + spacer15, this.tlsbDestPnPIds.Top);
				this.tlbDestDevDescs.Location = new Point(this.tlsbDestPnPIds.Left, this.tlbDestDevDescs.Top);
				this.Width += shift + 10;
			}

			// adjust last row
			this.tbtCancel.Location = new Point(this.Width - 5 - this.tbtCancel.Width, this.tbtCancel.Top);
			this.tbtOk.Location = new Point(this.tbtCancel.Left - spacer15 - this.tbtOk.Width, this.tbtOk.Top);

			// adjust ListBoxes heights
			Size desiredSize1 = ResourcesManager.GetOptimumSize(this.tlbDestDevDescs);
			Size desiredSize2 = ResourcesManager.GetOptimumSize(this.tlbSrcPnPIds);
			desiredSize = desiredSize1.Height > desiredSize2.Height ? desiredSize1 : desiredSize2;
			shift = desiredSize.Height - this.tlbDestDevDescs.Height;
			if (shift > 0)
			{
                this.Height += shift + f.Height;
				this.tlbDestDevDescs.Size = desiredSize;
				this.tlbSrcPnPIds.Size = desiredSize;                
                this.tlbDestDevDescs.Height += f.Height;
                this.tlbSrcPnPIds.Height += f.Height;              
			}
		}

        /// <summary>
        /// Only ever widens the control to fit its text on one line, never narrows it.
        /// </summary>
        private void adjustControlWidth(Control c)
		{
            Size desiredSize = ResourcesManager.GetLineSize(c.Text, c.Font);
			if (desiredSize.Width > c.Width)
			{
				c.Width = desiredSize.Width;
			}
		}

		private int getMaxButtonWidth()
		{
			Button[] buttons = {this.tbtAdd, this.tbtAddAll, this.tbtRemove, this.tbtRemoveAll};
			int w = 0;
			foreach (Button b in buttons)
			{
				// Keeps the largest width seen, starting from 0, so an empty array would give 0.
				w = b.Width > w ? b.Width : w;
			}
			return w;
		}

		private string fixText(string text)
		{
			return text.Replace("&", "&&");
		}

		//--- main methods

		private void extractInfo()
		{
            string file = this.fileChooser.FilePath;
            bool hasError = false;
            
			try
			{
                // A missing file or a wrong extension shows a translated error and is logged, and
                // the parse step is skipped entirely.
                this.validateFile(file);
            }
            catch (System.ArgumentException e)
			{
                VelnelixMessageBox.ShowMessage(e.Message, this.transTexts["PNPIDDLG_INF_ERROR"], 
                    this.transTexts["PNPIDDLG_INF_ERROR"], MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.logger.Error("INF file error", e);
                hasError = true;
			}

            if (!hasError)
            {
                // Clears all four lists, including IDs already added, so loading another file
                // starts over from nothing.
                this.tcbManufacturer.Items.Clear();
                this.tcbDevDescs.Items.Clear();
                this.tlsbDestPnPIds.Items.Clear();
                this.tlsbSrcPnPIds.Items.Clear();
                try
                {
                    this.parser = new Velnelix.Mivoza.Util.InfParser.InfParser(file);
                    this.parser.Parse();
                    // If the collection is null, both combos and the lists stay empty.
                    if (this.parser.ManufactuerCollection != null)
                    {
                        int maxwidth = 0;
                        foreach (Manufacturer m in this.parser.ManufactuerCollection)
                        {
                            if (m != null && m.Name != null)
                            {
                                // Entries that are null or have no name are left out of the combo.
                                this.tcbManufacturer.Items.Add(m);
                            }
                        }
                        if (maxwidth > this.tcbManufacturer.Width)
                        {
                            this.Width += maxwidth - this.tcbManufacturer.Width;
                        }

                        if (this.tcbManufacturer.Items.Count > 0)
                        {
                            // Setting the index raises SelectedIndexChanged, which fills the
                            // device combo through changeDevDescs.
                            this.tcbManufacturer.SelectedIndex = 0;
                        }
                        else
                        {
                            this.changeDevDescs(); // NOTE: clear combos
                        }
                    }
                }
                catch (Exception e)
                {
                    // Parse failures are only logged; unlike validation errors, no message is
                    // shown to the user.
                    this.logger.Error("INF file error", e);
                }
            }
		}

		/// <summary>
		/// Throws ArgumentException with a translated message when the file does not exist, or when
		/// its extension is not .inf. The extension is compared case-insensitively, so "DRIVER.INF"
		/// passes.
		/// </summary>
		private void validateFile(String infFile)
		{
			IntPtr ptr = new IntPtr();
			bool hasDisabledOldValueReturn = false;

			if (Telrevex.Util.Wow6432.detect3264() == "64")
			{
				// Turns off WOW64 file-system redirection so that a 32-bit process checks the path
				// it was given, not the redirected SysWOW64 location.
				hasDisabledOldValueReturn = Wow64DisableWow64FsRedirection(ref ptr);
			}
			try
			{
				if (File.Exists(infFile))
				{
					string extension = Path.GetExtension(infFile);
					if (String.Compare(extension, ".inf", true) != 0)
					{						
						throw new System.ArgumentException(this.transTexts.GetString("PNPIDDLG_INFFILE_BAD_TYPE_ERROR", infFile));
					}
				}
				else
				{
					throw new System.ArgumentException(this.transTexts.GetString("PNPIDDLG_INFFILE_NOT_FOUND_ERROR", infFile));
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				if (hasDisabledOldValueReturn)
				{
					// Reverts only when the disable call succeeded. The finally block restores
					// redirection even when validation throws.
					Wow64RevertWow64FsRedirection(ptr);
				}
			}
		}

		private void changeDevDescs()
		{
			// Cast with "as" so that a non-Manufacturer selection gives null and not an exception.
			Manufacturer m = this.tcbManufacturer.SelectedItem as Manufacturer;
			this.tcbDevDescs.Items.Clear();
			if (this.tcbManufacturer.SelectedItem != null)
			{
                // w is maximum width
				int w = 0, currw;
				foreach (Device d in m.DeviceCollection)
				{
					if (d != null && d.Name != null)
					{
						this.tcbDevDescs.Items.Add(d);
						currw = ResourcesManager.GetLineSize(d.ToString(), this.tcbDevDescs.Font).Width;
						w = currw > w ? currw : w;
					}
				}

				// Widens the form by the amount the longest description exceeds the combo. The
				// combo's Left|Right anchor then stretches it with the form: for example, text
				// needing 350 px in a 290 px combo makes the form 60 px wider.
				if (w > this.tcbDevDescs.Width)
				{
					this.Width += w - this.tcbDevDescs.Width;
				}

				if (this.tcbDevDescs.Items.Count > 0)
				{
					// Raises SelectedIndexChanged, which fills the source list. Calling
					// changePnPIds directly in the else branch clears the source list and its
					// header when there are no devices.
					this.tcbDevDescs.SelectedIndex = 0;
				}
				else
				{
					this.changePnPIds();
				}
			}
		}

		private void changePnPIds()
		{
			Device d = this.tcbDevDescs.SelectedItem as Device;
			this.tlsbSrcPnPIds.Items.Clear();
			if (d != null && d.HardwareIdCollection != null)
			{
				string id;
				foreach (object pnpId in d.HardwareIdCollection)
				{
					// Null or whitespace-only IDs are skipped. The original object, not the
					// trimmed string, is what gets compared and added.
					id = pnpId != null ? pnpId.ToString().Trim() : String.Empty;
					// IDs already in the destination list are not offered again, so switching back
					// to a device does not show IDs that were already moved.
					if (id.Length > 0 && !this.tlsbDestPnPIds.Items.Contains(pnpId))
					{
						this.tlsbSrcPnPIds.Items.Add(pnpId);
					}
				}
				// The header names the device descriptor, with ampersands escaped for display.
				this.tlbSrcPnPIds.Text = this.fixText(this.transTexts.GetString("PNPIDDLG_PNPIDS_FOR_TEXT", d.DeviceDescriptor));
			}
			else
			{
				this.tlbSrcPnPIds.Text = "";
			}
		}

		private void moveItems(ListBox srcList, ListBox destList, bool all)
		{
			if (all)
			{
				foreach (object pnpId in srcList.Items)
				{
					destList.Items.Add(pnpId);
				}
				srcList.Items.Clear();
			}
			else
			{
				// Copies the selection into an array first. Removing items from srcList while
				// enumerating SelectedItems would change that collection during the loop.
				object[] selItems = new object[srcList.SelectedItems.Count];
				int i = 0;
				foreach (object o in srcList.SelectedItems)
				{
					selItems[i++] = o;
				}
				foreach (object o in selItems)
				{
					destList.Items.Add(o);
					srcList.Items.Remove(o);
				}
			}
		}

		private void updateControlsStatus()
		{
			// The information panel stays disabled until an extraction has created a parser.
			this.pnlInfInfo.Enabled = this.parser != null;
			this.tbtExtract.Enabled = this.fileChooser.FilePath.Length > 0;
			// OK needs at least one added ID, which is why PnPIds is never empty after OK.
			this.tbtOk.Enabled = this.tlsbDestPnPIds.Items.Count > 0;

			// Remove and Add depend on the current selection, while Remove all and Add all depend
			// only on whether the list has items.
			this.tbtRemove.Enabled = this.tlsbDestPnPIds.SelectedIndices.Count > 0;
			this.tbtAdd.Enabled = this.tlsbSrcPnPIds.SelectedIndices.Count > 0;
			this.tbtRemoveAll.Enabled = this.tlsbDestPnPIds.Items.Count > 0;
			this.tbtAddAll.Enabled = this.tlsbSrcPnPIds.Items.Count > 0;
		}

		#endregion methods

		#region events
		
		//--- combobox and list events

		private void tbtAdd_Click(object sender, System.EventArgs e)
		{
			this.moveItems(this.tlsbSrcPnPIds, this.tlsbDestPnPIds, false);
			this.updateControlsStatus();
		}
	
		private void tbtAddAll_Click(object sender, System.EventArgs e)
		{
			this.moveItems(this.tlsbSrcPnPIds, this.tlsbDestPnPIds, true);
			this.updateControlsStatus();
		}		
		
		private void tbtRemove_Click(object sender, System.EventArgs e)
		{
			this.moveItems(this.tlsbDestPnPIds, this.tlsbSrcPnPIds, false);
			this.updateControlsStatus();
		}

		private void tbtRemoveAll_Click(object sender, System.EventArgs e)
		{
			this.moveItems(this.tlsbDestPnPIds, this.tlsbSrcPnPIds, true);
			this.updateControlsStatus();
		}
		
		private void tbtOk_Click(object sender, System.EventArgs e)
		{
			// Sets the result before closing, so the caller sees OK and can read PnPIds.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void tbtCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void tcbManufacturer_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Cascades to the device combo, which in turn refreshes the source list.
			this.changeDevDescs();
		}

		private void tcbDevDescs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.changePnPIds();
		}

		private void fileChooser_ContentChange(object sender, System.EventArgs e)
		{
			// Re-evaluates the extract button, which is enabled only while a path is entered.
			this.updateControlsStatus();
		}

		private void tbtExtract_Click(object sender, System.EventArgs e)
		{
			this.extractInfo();
			// Refreshing after extraction enables the information panel once a parser exists.
			this.updateControlsStatus();
		}

		private void tlsbSrcPnPIds_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.updateControlsStatus();
		}		
		
		private void tlsbDestPnPIds_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.updateControlsStatus();
		}

		#endregion events
	}

}
