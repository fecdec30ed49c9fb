using System.ComponentModel;
using System.Drawing;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;
using System.Windows.Forms;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
      partial class InfCmdEditor
      {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          this.pnlManufacturer = new System.Windows.Forms.Panel();
          this.tbtExtract = new Velnelix.Gui.CustomControls.VelnelixButton();
          this.ttbManufacturer = new Velnelix.Gui.CustomControls.VelnelixTextBox();
          this.tlbManufacturer = new Velnelix.Gui.CustomControls.VelnelixLabel();
          this.pnlDevDescs = new System.Windows.Forms.Panel();
          this.trtbDevDescs = new Velnelix.Gui.CustomControls.VelnelixRichTextBox();
          this.tlbDevDescs = new Velnelix.Gui.CustomControls.VelnelixLabel();
          this.pnlCmdLine = new System.Windows.Forms.Panel();
          this.fileChooser = new FileChooser();
          this.tlbCommandLine = new Velnelix.Gui.CustomControls.VelnelixLabel();
          this.languageDataList = new LanguageDataList();
          this.MivozaPanel1 = new System.Windows.Forms.Panel();
          this.MivozaPanel2 = new System.Windows.Forms.Panel();
          this.MivozaPanel3 = new System.Windows.Forms.Panel();
          this.pnlManufacturer.SuspendLayout();
          this.pnlDevDescs.SuspendLayout();
          this.pnlCmdLine.SuspendLayout();
          this.MivozaPanel1.SuspendLayout();
          this.MivozaPanel2.SuspendLayout();
          this.MivozaPanel3.SuspendLayout();
          this.SuspendLayout();
          // 
          // pnlManufacturer
          // 
          this.pnlManufacturer.Controls.Add(this.ttbManufacturer);
          this.pnlManufacturer.Controls.Add(this.tlbManufacturer);
          this.pnlManufacturer.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlManufacturer.Location = new System.Drawing.Point(0, 30);
          this.pnlManufacturer.Name = "pnlManufacturer";
          this.pnlManufacturer.Size = new System.Drawing.Size(440, 35);
          this.pnlManufacturer.TabIndex = 2;
          // 
          // tbtExtract
          // 
          this.tbtExtract.Anchor = System.Windows.Forms.AnchorStyles.Right;
          this.tbtExtract.Enabled = false;
          this.tbtExtract.Location = new System.Drawing.Point(352, 5);
          this.tbtExtract.Name = "tbtExtract";
          this.tbtExtract.Size = new System.Drawing.Size(80, 25);
          this.tbtExtract.TabIndex = 2;
          this.tbtExtract.Text = "Extract from INF file";
          this.tbtExtract.Click += new System.EventHandler(this.tbtExtract_Click);
          // 
          // ttbManufacturer
          // 
          this.ttbManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
          this.ttbManufacturer.Location = new System.Drawing.Point(160, 7);
          this.ttbManufacturer.Name = "ttbManufacturer";
          this.ttbManufacturer.Size = new System.Drawing.Size(272, 20);
          this.ttbManufacturer.TabIndex = 1;
          this.ttbManufacturer.Text = "";
          // 
          // tlbManufacturer
          // 
          this.tlbManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                      | System.Windows.Forms.AnchorStyles.Left)));
          this.tlbManufacturer.ForeColor = System.Drawing.SystemColors.ControlText;
          this.tlbManufacturer.Location = new System.Drawing.Point(0, 0);
          this.tlbManufacturer.Name = "tlbManufacturer";
          this.tlbManufacturer.Size = new System.Drawing.Size(150, 34);
          this.tlbManufacturer.TabIndex = 0;
          this.tlbManufacturer.Text = "Manufacturer";
          this.tlbManufacturer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // pnlDevDescs
          // 
          this.pnlDevDescs.Controls.Add(this.trtbDevDescs);
          this.pnlDevDescs.Controls.Add(this.tlbDevDescs);
          this.pnlDevDescs.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlDevDescs.Location = new System.Drawing.Point(0, 65);
          this.pnlDevDescs.Name = "pnlDevDescs";
          this.pnlDevDescs.Size = new System.Drawing.Size(440, 60);
          this.pnlDevDescs.TabIndex = 3;
          // 
          // trtbDevDescs
          // 
          this.trtbDevDescs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                      | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          this.trtbDevDescs.ForeColor = System.Drawing.SystemColors.WindowText;
          this.trtbDevDescs.Location = new System.Drawing.Point(160, 5);
          this.trtbDevDescs.Name = "trtbDevDescs";
          this.trtbDevDescs.Size = new System.Drawing.Size(272, 49);
          this.trtbDevDescs.TabIndex = 1;
          this.trtbDevDescs.Text = "";
          // 
          // tlbDevDescs
          // 
          this.tlbDevDescs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                      | System.Windows.Forms.AnchorStyles.Left)));
          this.tlbDevDescs.ForeColor = System.Drawing.SystemColors.ControlText;
          this.tlbDevDescs.Location = new System.Drawing.Point(0, 0);
          this.tlbDevDescs.Name = "tlbDevDescs";
          this.tlbDevDescs.Size = new System.Drawing.Size(150, 50);
          this.tlbDevDescs.TabIndex = 0;
          this.tlbDevDescs.Text = "Device descriptions ";
          this.tlbDevDescs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // pnlCmdLine
          // 
          this.pnlCmdLine.Controls.Add(this.fileChooser);
          this.pnlCmdLine.Controls.Add(this.tlbCommandLine);
          this.pnlCmdLine.Dock = System.Windows.Forms.DockStyle.Top;
          this.pnlCmdLine.Location = new System.Drawing.Point(0, 0);
          this.pnlCmdLine.Name = "pnlCmdLine";
          this.pnlCmdLine.Size = new System.Drawing.Size(440, 30);
          this.pnlCmdLine.TabIndex = 1;
          // 
          // fileChooser
          // 
          this.fileChooser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
          this.fileChooser.FilePath = "";
          this.fileChooser.Filter = "";
          this.fileChooser.Location = new System.Drawing.Point(155, 0);
          this.fileChooser.Name = "fileChooser";
          this.fileChooser.Size = new System.Drawing.Size(277, 33);
          this.fileChooser.TabIndex = 1;
          this.fileChooser.ContentChange += new System.EventHandler(this.fileChooser_ContentChange);
          // 
          // tlbCommandLine
          // 
          this.tlbCommandLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                      | System.Windows.Forms.AnchorStyles.Left)));
          this.tlbCommandLine.ForeColor = System.Drawing.SystemColors.ControlText;
          this.tlbCommandLine.Location = new System.Drawing.Point(0, 0);
          this.tlbCommandLine.Name = "tlbCommandLine";
          this.tlbCommandLine.Size = new System.Drawing.Size(150, 34);
          this.tlbCommandLine.TabIndex = 0;
          this.tlbCommandLine.Text = "INF file";
          this.tlbCommandLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // LanguageDataList
          // 
          this.languageDataList.Default = ((Telrevex.XmlPackageProcessor.Language)(0));
          this.languageDataList.Dock = System.Windows.Forms.DockStyle.Fill;
          this.languageDataList.Location = new System.Drawing.Point(0, 0);
          this.languageDataList.Name = "languageDataList";
          this.languageDataList.Size = new System.Drawing.Size(440, 184);
          this.languageDataList.TabIndex = 4;
          this.languageDataList.Updatable = true;
          this.languageDataList.UpdateStarts += new System.EventHandler(this.languageDataList_UpdateStarts);
          this.languageDataList.ClickAdd += new System.EventHandler(this.languageDataList_ClickAdd);
          this.languageDataList.ClickUpdate += new System.EventHandler(this.languageDataList_ClickUpdate);
          this.languageDataList.ClickCancel += new System.EventHandler(this.languageDataList_ClickCancel);
          this.languageDataList.ItemRemoved += new DataList.ItemRemovedEventHandler(this.languageDataList_ItemRemoved);
          this.languageDataList.DefaultLanguageChange += new System.EventHandler(this.languageDataList_DefaultLanguageChange);
          // 
          // MivozaPanel1
          // 
          this.MivozaPanel1.Controls.Add(this.MivozaPanel3);
          this.MivozaPanel1.Controls.Add(this.MivozaPanel2);
          this.MivozaPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
          this.MivozaPanel1.Location = new System.Drawing.Point(0, 125);
          this.MivozaPanel1.Name = "MivozaPanel1";
          this.MivozaPanel1.Size = new System.Drawing.Size(440, 219);
          this.MivozaPanel1.TabIndex = 5;
          // 
          // MivozaPanel2
          // 
          this.MivozaPanel2.Controls.Add(this.tbtExtract);
          this.MivozaPanel2.Dock = System.Windows.Forms.DockStyle.Top;
          this.MivozaPanel2.Location = new System.Drawing.Point(0, 0);
          this.MivozaPanel2.Name = "MivozaPanel2";
          this.MivozaPanel2.Size = new System.Drawing.Size(440, 35);
          this.MivozaPanel2.TabIndex = 5;
          // 
          // MivozaPanel3
          // 
          this.MivozaPanel3.Controls.Add(this.languageDataList);
          this.MivozaPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
          this.MivozaPanel3.Location = new System.Drawing.Point(0, 35);
          this.MivozaPanel3.Name = "MivozaPanel3";
          this.MivozaPanel3.Size = new System.Drawing.Size(440, 184);
          this.MivozaPanel3.TabIndex = 6;
          // 
          // InfCmdEditor
          // 
          this.Controls.Add(this.MivozaPanel1);
          this.Controls.Add(this.pnlDevDescs);
          this.Controls.Add(this.pnlManufacturer);
          this.Controls.Add(this.pnlCmdLine);
          this.Name = "InfCmdEditor";
          this.Size = new System.Drawing.Size(440, 344);
          this.pnlManufacturer.ResumeLayout(false);
          this.pnlDevDescs.ResumeLayout(false);
          this.pnlCmdLine.ResumeLayout(false);
          this.MivozaPanel1.ResumeLayout(false);
          this.MivozaPanel2.ResumeLayout(false);
          this.MivozaPanel3.ResumeLayout(false);
          this.ResumeLayout(false);

        }

        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        private VelnelixButton tbtExtract;
        private ColumnHeader lanColumn = new ColumnHeader();
        private ColumnHeader infColumn = new ColumnHeader();
        private ColumnHeader mfrColumn = new ColumnHeader();
        private ColumnHeader devColumn = new ColumnHeader();
        private VelnelixRichTextBox trtbDevDescs;
        private VelnelixLabel tlbDevDescs;
        private Telrevex.Log.ILogger logger = Velnelix.Log.LogManager.Logger;
        private Telrevex.Nls.StringRepository transText = Resources.TranslatedTexts;
        private System.Windows.Forms.ErrorProvider errorOut = Resources.ErrorOut;
        private System.Windows.Forms.ErrorProvider warningOut = Resources.WarningOut;
        private string emptyErrorText;
        private Status status;
        private LanguageDataList languageDataList;
        private FileChooser fileChooser;
        private Size optimumSize = new Size(440, 344);
        private Telrevex.XmlPackageProcessor.INFCmdElement[] infCmd = null;
        private VelnelixTextBox ttbManufacturer;
        private Panel pnlManufacturer;
        private Panel pnlDevDescs;
        private VelnelixLabel tlbManufacturer;
        private Panel pnlCmdLine;
        private VelnelixLabel tlbCommandLine;
        private Panel MivozaPanel1;
        private Panel MivozaPanel2;
        private Panel MivozaPanel3;
    }
}
