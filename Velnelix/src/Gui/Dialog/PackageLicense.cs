/*
 * Displays a licence file, given by path, in a read-only rich text box and turns the user's button
 * choice into a LicenseResponse. The constructor stores the name and path, builds the controls,
 * hides the decision controls when asked, then applies translated texts and calls
 * AdjustComponents. AdjustComponents sizes every control from the menu font and reloads the file
 * into the text box. It also runs on each SizeChanged event, which its own Width and Height
 * assignments can raise. Accept and Decline set ReturnCode and close the form, and the Closed
 * handler maps Decline to DialogResult.No.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Velnelix.Log;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;


namespace Velnelix.Gui.Dialog
{

 #region Class PackageLicense

 /// <summary>
 /// Shows a package licence file and records Accept or Decline; with show false the buttons and
 /// labels are hidden and it becomes a view-only window.
 /// </summary>
 public class PackageLicense : VelnelixDialog
 {
  private Telrevex.Log.ILogger log = Velnelix.Log.LogManager.Logger;
  public enum LicenseResponse{Accept,Decline,None};
  private Velnelix.Gui.CustomControls.VelnelixLabel tlbDescription;
  private Velnelix.Gui.CustomControls.VelnelixLabel tlAction;
  private Velnelix.Gui.CustomControls.VelnelixRichTextBox ttrbLicense;
  private Velnelix.Gui.CustomControls.VelnelixButton tbAccept;
  private Velnelix.Gui.CustomControls.VelnelixButton tbDecline;
  private System.ComponentModel.Container components = null;
  /// <summary>
  /// Holds a file path handed to LoadFile, not the licence text itself.
  /// </summary>
  string license="";
  string pkgName = "";
  /// <summary>
  /// Stays None unless Accept or Decline is clicked, so callers can tell a closed window from a
  /// decision.
  /// </summary>
  private LicenseResponse returnCode = LicenseResponse.None; 
  /// <summary>
  /// Only the null-path branch sets this, and nothing resets it to false.
  /// </summary>
  private bool acceptDisabled;
  /// <summary>
  /// Changed only in the constructor but read on every layout pass, so it must be set before the
  /// first AdjustComponents call.
  /// </summary>
  private bool showComponents = true;

  public PackageLicense(string packageName,string License,bool show)
  {
   pkgName = packageName;
   // InitializeComponent never assigns Text, so the package name set here stays as the title.
   this.Text=pkgName;
   license = License;

   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();
   // Hiding must precede postInitialize, since the layout reads showComponents to size the licence
   // box.
   if(!show)
   {
    showComponents = false;
    tbAccept.Hide();
    tbDecline.Hide();
    tlbDescription.Hide();
    tlAction.Hide();
   }
   postInitialize();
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
   this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
   this.tlAction = new Velnelix.Gui.CustomControls.VelnelixLabel();
   this.ttrbLicense = new Velnelix.Gui.CustomControls.VelnelixRichTextBox();
   this.tbAccept = new Velnelix.Gui.CustomControls.VelnelixButton();
   this.tbDecline = new Velnelix.Gui.CustomControls.VelnelixButton();
   this.SuspendLayout();
   // 
   // masthead
   // 
   this.masthead.Name = "masthead";
   this.masthead.Size = new System.Drawing.Size(440, 39);
   this.masthead.Title =ResourcesManager.GetString("LN_LICENSE_NOTICE");
   // 
   // tlbDescription
   // 
   this.tlbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.tlbDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
   this.tlbDescription.Location = new System.Drawing.Point(8, 40);
   this.tlbDescription.Name = "tlbDescription";
   this.tlbDescription.Size = new System.Drawing.Size(88, 24);
   this.tlbDescription.TabIndex = 2;
   this.tlbDescription.Text = "Package License";
   this.tlbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
   // 
   // tlAction
   // 
   this.tlAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.tlAction.Location = new System.Drawing.Point(8, 72);
   this.tlAction.Name = "tlAction";
   this.tlAction.Size = new System.Drawing.Size(416, 40);
   this.tlAction.TabIndex = 3;
   this.tlAction.Text = "In order to download packages or install packages you must indicate that you acce" +
    "pt the terms of the License Notice below.";
   // 
   // ttrbLicense
   // 
   this.ttrbLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
   this.ttrbLicense.Location = new System.Drawing.Point(8, 120);
   this.ttrbLicense.Name = "ttrbLicense";
   this.ttrbLicense.ReadOnly = true;
   this.ttrbLicense.Size = new System.Drawing.Size(416, 320);
   this.ttrbLicense.TabIndex = 4;
   this.ttrbLicense.Text = "";
   // 
   // tbAccept
   // 
   this.tbAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.tbAccept.Location = new System.Drawing.Point(240, 448);
   this.tbAccept.Name = "tbAccept";
   this.tbAccept.TabIndex = 7;
   this.tbAccept.Text = "Accept";
   this.tbAccept.Click += new System.EventHandler(this.tbAccept_Click);
   // 
   // tbDecline
   // 
   this.tbDecline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
   this.tbDecline.Location = new System.Drawing.Point(328, 448);
   this.tbDecline.Name = "tbDecline";
   this.tbDecline.TabIndex = 8;
   this.tbDecline.Text = "Decline";
   this.tbDecline.Click += new System.EventHandler(this.tbDecline_Click);
   // 
   // PackageLicense
   // 
   this.ClientSize = new System.Drawing.Size(432, 478);
   this.Controls.Add(this.tbDecline);
   this.Controls.Add(this.tbAccept);
   this.Controls.Add(this.ttrbLicense);
   this.Controls.Add(this.tlAction);
   this.Controls.Add(this.tlbDescription);
   this.Location = new System.Drawing.Point(0, 0);
   this.Name = "PackageLicense";
   this.Controls.SetChildIndex(this.tlbDescription, 0);
   this.Controls.SetChildIndex(this.tlAction, 0);
   this.Controls.SetChildIndex(this.ttrbLicense, 0);
   this.Controls.SetChildIndex(this.tbAccept, 0);
   this.Controls.SetChildIndex(this.tbDecline, 0);
   this.Controls.SetChildIndex(this.masthead, 0);
   this.ResumeLayout(false);
   this.CenterToScreen();
   this.MaximizeBox = false;
   this.MinimizeBox = false;
   this.SizeChanged += new EventHandler(AdjustSize);
   this.Closed += new EventHandler(PackageLicense_Closed);
  }
  #endregion

  /// <summary>
  /// Lets a caller check, after showing the dialog, whether Accept was unavailable because no path
  /// was given.
  /// </summary>
  public bool acceptIsDisabled
  {
   get{return acceptDisabled;}
  }

  public LicenseResponse ReturnCode
  {
   get{return returnCode;}
   set{returnCode = value;}
  }

  private void postInitialize()
  {
   // The translated texts replace the designer's English texts, so they must be in place before
   // AdjustComponents measures them.
   tbDecline.Text = ResourcesManager.TranslatedStrings.GetString("LN_DECLINE");
   tbAccept.Text = ResourcesManager.TranslatedStrings.GetString("LN_ACCEPT");
   tlAction.Text = ResourcesManager.TranslatedStrings.GetString("LN_ACTION");
   tlbDescription.Text = ResourcesManager.TranslatedStrings.GetString("LN_PCKAGE_LICENSE");
   AdjustComponents();
  }

  private void AdjustSize(object sender,System.EventArgs args)
  {
   AdjustComponents();
  }

  public void AdjustComponents()
  {
   int h=0,h2=0,w=0;

   // h is the y just below the masthead, h2 a small gap and w the left margin used for every
   // control.
   h = masthead.Location.Y + masthead.Size.Height;
   h2 = 2;
   w = 10;

   this.AutoScrollPosition = new Point(0,0);
   // Window size scales with the menu font; a 9-point font gives 170 + 270 = 440 wide and 200 +
   // 135 = 335 high.
   this.Width = 170+(int)(30*SystemInformation.MenuFont.Size);
   this.Height = 200+(int)(15*SystemInformation.MenuFont.Size);
   tlbDescription.Size = Tools.GetLineSize(tlbDescription.Text,tlbDescription.Font);
   tlbDescription.Location = new System.Drawing.Point(w,h+h2);
   // For example, with the masthead ending at 39 and a 20-pixel description, the description sits
   // at y 41 and this label at 20 + 39 + 8 = 67.
   tlAction.Location = new System.Drawing.Point(w,(tlbDescription.Height+h+h2*4));
   tlAction.Size = Tools.GetOptimumSize(tlAction);
   ttrbLicense.Width = tlAction.Width;
   if(!showComponents)
    ttrbLicense.Height = (this.Height/2)-(this.Height/8);
   else
    ttrbLicense.Height = this.Height/2;
   ttrbLicense.Location = new System.Drawing.Point(w,tlbDescription.Height+tlAction.Height+h+h2);
   ttrbLicense.Font = SystemInformation.MenuFont;

   // Both buttons are measured with the description label's font rather than their own.
   tbAccept.Size = Tools.GetLineSize(tbAccept.Text,tlbDescription.Font);
   tbDecline.Size = Tools.GetLineSize(tbDecline.Text,tlbDescription.Font);
   
   // With a 440-wide, 335-high window and 60x20 buttons, Decline lands at x 440 - 60 - 20 = 360
   // and y 335 - 40 - 20 = 275. Accept lands at x 440 - 120 - 40 - 10 = 270, ending 30 pixels left
   // of Decline.
   tbDecline.Location = new System.Drawing.Point(this.Width-tbDecline.Width-w-10,(this.Height-tbDecline.Height*2-h2*10));
   tbAccept.Location = new System.Drawing.Point(this.Width-tbAccept.Width*2-w*4-10,this.Height-tbAccept.Height*2-h2*10);

   // A null path leaves the text empty, disables Accept and records it in acceptIsDisabled.
   if(license == null)
   {
    log.Warning("Package License - Cannot display a 'null' file.");
    ttrbLicense.Text="";
    tbAccept.Enabled = false;
    acceptDisabled = true;
   }
   else
   {
    try
    {
     // The file is tried as RTF first and, on any other failure, reloaded as plain text; a missing
     // file disables Accept but leaves acceptIsDisabled unchanged.
     ttrbLicense.LoadFile(license,RichTextBoxStreamType.RichText);
    }
    catch(FileNotFoundException e)
    {
     log.Error("Package License - File was not found!",e);
     ttrbLicense.Text="";
     tbAccept.Enabled = false;
    }
    catch(Exception)
    {
     // Any other exception, such as content that is not valid RTF, falls back to a plain-text
     // load.
     log.Warning("Error trying to load <"+license+"> as an RTF file. Loading it as plain text");
     try
     {
      ttrbLicense.LoadFile(license,RichTextBoxStreamType.PlainText);
     }
     catch(FileNotFoundException e)
     {
      log.Error("Package License - File was not found!",e);
      ttrbLicense.Text="";
      tbAccept.Enabled = false;
     }
     catch(Exception)
     {
      // When the plain-text load also fails, Accept is left enabled.
      log.Warning("Error trying to load  license");
     }
    }
   }
   // In view-only mode the text box moves up under the masthead and takes three quarters of the
   // height, replacing the sizing above.
   if(!showComponents)
   {
    ttrbLicense.Location = new Point(10,masthead.Location.Y+masthead.Size.Height+10);
    ttrbLicense.Width = this.Width-25;
    ttrbLicense.Height = this.Height - this.Height/4;
   }
   // Runs on every pass, so resizing the window also recentres it.
   this.CenterToScreen();
  }

  private void tbAccept_Click(object sender, System.EventArgs e)
  {
   // ReturnCode is set before Close so that the Closed handler sees the choice.
   ReturnCode = LicenseResponse.Accept;
   log.Information("Closing Package License Dialog");
   this.Close();
  }

  private void tbDecline_Click(object sender, System.EventArgs e)
  {
   ReturnCode = LicenseResponse.Decline;
   log.Information("Closing Package License Dialog");
   this.Close();
  }

  private void PackageLicense_Closed(object sender,System.EventArgs e)
  {
   // Only a declined licence closes with DialogResult No; callers read ReturnCode for the answer.
   if(ReturnCode == LicenseResponse.Decline)
    this.DialogResult = DialogResult.No;
  }

 }
 #endregion
}
