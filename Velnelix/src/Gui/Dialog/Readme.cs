/*
 * Shows a package's readme text in a read-only rich text box under a translated masthead, in a
 * fixed-size dialog with no minimize or maximize box whose window title is the package name.
 */
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Log;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;


namespace Velnelix.Gui.Dialog
{
#region Class Readme

 public class Readme : VelnelixDialog
 {
  private Telrevex.Log.ILogger log = Velnelix.Log.LogManager.Logger;
  private Velnelix.Gui.CustomControls.VelnelixRichTextBox ttrbLicense;
  private System.ComponentModel.Container components = null;
  string readme = "";
  string pkgName = "";

  public Readme(string packageName, string readmeText)
  {
   // Both values are stored before InitializeComponent, which copies them into the text box and
   // the window title.
   pkgName = packageName;
   readme = readmeText;
   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();

  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
   if( disposing )
   {
    if (components != null) 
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
   this.ttrbLicense = new VelnelixRichTextBox();
   this.SuspendLayout();
   // 
   // masthead
   // 
   this.masthead.Name = "masthead";
   this.masthead.Size = new System.Drawing.Size(440, 39);
   this.masthead.Title = ResourcesManager.TranslatedStrings.GetString("DIALOG_PACKAGE_README");
   // 
   // ttrbLicense
   // 
   this.ttrbLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
   this.ttrbLicense.Location = new System.Drawing.Point(8, 48);
   this.ttrbLicense.Name = "ttrbLicense";
   this.ttrbLicense.ReadOnly = true;
   this.ttrbLicense.Size = new System.Drawing.Size(416, 424);
   this.ttrbLicense.TabIndex = 4;
   this.ttrbLicense.Text = readme;
   // 
   // Readme
   // 
   this.ClientSize = new System.Drawing.Size(432, 478);
   this.Controls.Add(this.ttrbLicense);
   this.Name = "Readme";
   this.CenterToScreen();
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
   this.MinimizeBox= false;
   this.MaximizeBox = false;
   this.Text = pkgName;
   this.Controls.SetChildIndex(this.ttrbLicense, 0);
   this.Controls.SetChildIndex(this.masthead, 0);
   this.ResumeLayout(false);

  }
  #endregion

 }
 #endregion
}
