/*
 * Shows a small fixed dialog that asks the user for one value, with a translated prompt and
 * buttons sized to fit their translated text. OK stays disabled until the text box holds something
 * other than whitespace. Clicking OK passes the entered text to Tools.SaveMTMs as a one-element
 * array. The same save also runs each time Tools raises SaveValues, from the moment the dialog is
 * built until it is disposed, when the handler is removed.
 */
using System;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Telrevex.Nls;
using Velnelix.Mivoza.Gui.Util;
using System.Drawing;
using System.ComponentModel;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
  /// <summary>
  /// Summary description for NewValueDialog.
  /// </summary>
  public class NewValueDialog : System.Windows.Forms.Form
  {
    #region fields
    /// <summary>
    /// The texts to be translated and loaded from resource
    /// (Translations file - see below).
    /// </summary>
    private StringRepository transTexts = Resources.TranslatedTexts;
    private VelnelixLabel tlbMtm;
    private VelnelixButton tbtOk;
    private VelnelixTextBox ttbMtm;
    private VelnelixButton tbtCancel;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    #endregion
    private System.ComponentModel.Container components = null;

    public NewValueDialog()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // initialize must follow InitializeComponent, because it sets texts and sizes on the
      // controls that method creates.
      initialize();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // Removes the handler added in initialize, so Tools no longer calls into a disposed
        // dialog; a new delegate for the same target and method matches the registered one.
        Tools.SaveValues -= new SaveValues(this.saveSupportedSystems);
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlbMtm = new VelnelixLabel();
      this.ttbMtm = new Velnelix.Gui.CustomControls.VelnelixTextBox();
      this.tbtOk = new VelnelixButton();
      this.tbtCancel = new VelnelixButton();
      this.SuspendLayout();
      // 
      // tlbMtm
      // 
      this.tlbMtm.ForeColor = System.Drawing.SystemColors.ControlText;
      this.tlbMtm.Location = new System.Drawing.Point(8, 8);
      this.tlbMtm.Name = "tlbMtm";
      this.tlbMtm.Size = new System.Drawing.Size(360, 23);
      this.tlbMtm.TabIndex = 0;
      this.tlbMtm.Text = "label1";
      this.tlbMtm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ttbMtm
      // 
      this.ttbMtm.Location = new System.Drawing.Point(8, 32);
      this.ttbMtm.Name = "ttbMtm";
      this.ttbMtm.Size = new System.Drawing.Size(360, 20);
      this.ttbMtm.TabIndex = 1;
      this.ttbMtm.Text = "";
      this.ttbMtm.TextChanged += new System.EventHandler(this.ttbMtm_TextChanged);
      // 
      // tbtOk
      // 
      this.tbtOk.Enabled = false;
      this.tbtOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.tbtOk.Location = new System.Drawing.Point(208, 64);
      this.tbtOk.Name = "tbtOk";
      this.tbtOk.TabIndex = 2;
      this.tbtOk.Text = "button1";
      this.tbtOk.Click += new System.EventHandler(this.tbtOk_Click);
      // 
      // tbtCancel
      // 
      this.tbtCancel.Location = new System.Drawing.Point(288, 64);
      this.tbtCancel.Name = "tbtCancel";
      this.tbtCancel.TabIndex = 3;
      this.tbtCancel.Text = "button2";
      this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
      // 
      // NewValueDialog
      // 
      this.BackColor = System.Drawing.SystemColors.Window;
      this.ClientSize = new System.Drawing.Size(372, 94);
      this.Controls.Add(this.tbtCancel);
      this.Controls.Add(this.tbtOk);
      this.Controls.Add(this.ttbMtm);
      this.Controls.Add(this.tlbMtm);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewValueDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Mivoza";
      this.ResumeLayout(false);

    }
    #endregion

    #region public properties
    public String MTM
    {
      // Returns the raw, untrimmed text, so it can be empty or whitespace-only, for example after
      // Cancel.
      get { return this.ttbMtm.Text; }
    }

    #endregion

    #region methods
    private void initialize()
    {
      this.Icon = ResourcesManager.AppIcon;
      this.CenterToParent();

      setComponentsTexts();

      // The text box value is saved whenever Tools raises SaveValues until the dialog is disposed, not only when OK is clicked.
      Tools.SaveValues += new SaveValues(this.saveSupportedSystems);
      // This runs after setComponentsTexts because button widths are measured from the translated
      // texts.
      adjustComponents();
    }

    private void setComponentsTexts()
    {
      this.Text = transTexts["SS_NEWDLG_TEXT"];
      this.tlbMtm.Text = transTexts["SS_ENTER_VALUE_TEXT"];
      this.tbtOk.Text = transTexts["OK_TEXT"];
      this.tbtCancel.Text = transTexts["CANCEL_TEXT"];
    }

    private void adjustComponents()
    {
      this.tbtCancel.Width = ResourcesManager.GetLineSize(this.tbtCancel.Text, this.tbtCancel.Font).Width;
      this.tbtOk.Width = ResourcesManager.GetLineSize(this.tbtOk.Text, this.tbtOk.Font).Width;
      // Post adjustment: tbtOk and tbtCancel depend on data so they are changed according to widths.
      this.tbtCancel.Location = new System.Drawing.Point(this.Width - this.tbtCancel.Width - 5, this.tbtCancel.Top);
      // Example: form width 380 and Cancel width 75 put Cancel at left 300; with OK width 75, OK
      // lands at 300 - 75 - 10 = 215.
      this.tbtOk.Location = new System.Drawing.Point(this.tbtCancel.Left - this.tbtOk.Width - 10, this.tbtOk.Top);
    }

    private void saveSupportedSystems()
    {
      String mtm = this.ttbMtm.Text;

      // Unlike the OK button check, the text is not trimmed, so whitespace-only text is still
      // saved when SaveValues fires.
      if (mtm.Length > 0)
      {
        String[] mtms =  { mtm };
        Tools.SaveMTMs(mtms);
      }
    }
    #endregion

    #region event handlers
    private void tbtOk_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      saveSupportedSystems();
      this.Close();
    }

    private void tbtCancel_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    private void ttbMtm_TextChanged(object sender, System.EventArgs e)
    {
      // Trimming keeps OK disabled for whitespace-only input, so the button path never saves such
      // text.
      this.tbtOk.Enabled = this.ttbMtm.Text.Trim().Length > 0;
    }
    #endregion
  }
}
