/*
 * Asks the user what to do about a previously found version of the packages named in the
 * constructor string, and holds the answer in Action and ApplyAll after the dialog closes. The
 * constructor stores that text, builds the controls, then postInitialize fills in the translated
 * captions and calls adjustComponents, which stacks the controls and resizes the form; each later
 * size change runs that layout again. The radio buttons set Action, the check box mirrors into
 * ApplyAll, and OK, Cancel and the Closed handler share okCancelClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Gui;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Velnelix.SettingsManager;
using Velnelix.Beans;
using Telrevex.Nls;
using Telrevex.Log;
namespace Velnelix.Gui.Dialog
{
 public class PreviousVersionFoundForDelete : VelnelixDialog
 {
  /// <summary>
  /// None is the default value of the action field, so Action reads None until a handler changes
  /// it.
  /// </summary>
  public enum PreviousVersionDeleteAction{None,Current,AllFuture}
  private Velnelix.SettingsManager.SettingsManager sm = Velnelix.SettingsManager.SettingsManager.Instance;
  private Telrevex.Log.ILogger log = Velnelix.Log.LogManager.Logger;
  private PreviousVersionDeleteAction action;
  private string packages = "";
  private VelnelixButton tbtOK;
  private VelnelixButton tbtCancel;
  private VelnelixLabel ttbDescription;
  private VelnelixCheckBox tcbApplyAll;
  private bool applyAll;
  private bool okCancelClicked;
  private VelnelixRadioButton trbCurrent;
  private VelnelixRadioButton trbAllFuture;
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.Container components = null;

  public PreviousVersionFoundForDelete(string pack)
  {
   log.Information("Initializing Previous Version Found Dialog");
   log.Information("Previous Version Found Description received: "+pack);
   // Stored before postInitialize runs, because postInitialize formats it into the description
   // text.
   packages = pack;
   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();
   postInitialize();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
   if(disposing)
   {
    if (components != null) 
    {
     components.Dispose();
    }
   }
   base.Dispose(disposing);
  }

  #region Windows Form Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.tbtOK = new VelnelixButton();
   this.tbtCancel = new VelnelixButton();
   this.trbCurrent = new VelnelixRadioButton();
   this.trbAllFuture = new VelnelixRadioButton();
   this.tcbApplyAll = new VelnelixCheckBox();
   this.ttbDescription = new VelnelixLabel();
   this.SuspendLayout();
   // 
   // masthead
   // 
   this.masthead.Name = "masthead";
   this.masthead.Size = new System.Drawing.Size(440, 39);
   this.masthead.Title = ResourcesManager.TranslatedStrings.GetString("DIALOG_PREVIOUS_VERSION_FOUND_FOR_DELETE");
   // 
   // tbtOK
   // 
   this.tbtOK.Location = new System.Drawing.Point(144, 208);
   this.tbtOK.Name = "tbtOK";
   this.tbtOK.Size = new System.Drawing.Size(56, 23);
   this.tbtOK.TabIndex = 6;
   this.tbtOK.Text = "OK";
   this.tbtOK.Click += new System.EventHandler(this.tbtOK_Click);
   // 
   // tbtCancel
   // 
   this.tbtCancel.Location = new System.Drawing.Point(216, 208);
   this.tbtCancel.Name = "tbtCancel";
   this.tbtCancel.Size = new System.Drawing.Size(56, 23);
   this.tbtCancel.TabIndex = 6;
   this.tbtCancel.Text = "Cancel";
   this.tbtCancel.Click += new System.EventHandler(this.tbtCancel_Click);
   this.Closed += new EventHandler(close_Click);
   // 
   // trbCurrent
   // 
   this.trbCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.trbCurrent.Location = new System.Drawing.Point(80, 104);
   this.trbCurrent.Name = "trbCurrent";
   this.trbCurrent.Size = new System.Drawing.Size(336, 24);
   this.trbCurrent.TabIndex = 7;
   this.trbCurrent.CheckedChanged += new EventHandler(trbCurrent_CheckedChanged);
   // 
   // trbAllFuture
   // 
   this.trbAllFuture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.trbAllFuture.Location = new System.Drawing.Point(80, 128);
   this.trbAllFuture.Name = "trbAllFuture";
   this.trbAllFuture.Size = new System.Drawing.Size(336, 24);
   this.trbAllFuture.TabIndex = 8;
   this.trbAllFuture.CheckedChanged += new EventHandler(trbAllFuture_CheckedChanged);
   // 
   // tcbApplyAll
   // 
   this.tcbApplyAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.tcbApplyAll.Location = new System.Drawing.Point(80, 168);
   this.tcbApplyAll.Name = "tcbApplyAll";
   this.tcbApplyAll.Size = new System.Drawing.Size(344, 30);
   this.tcbApplyAll.TabIndex = 7;
   this.tcbApplyAll.CheckedChanged += new EventHandler(tcbApplyAll_CheckedChanged);
   // 
   // ttbDescription
   // 
   this.ttbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
   this.ttbDescription.Location = new System.Drawing.Point(64, 48);
   this.ttbDescription.Name = "ttbDescription";
   this.ttbDescription.Size = new System.Drawing.Size(352, 48);
   this.ttbDescription.TabIndex = 7;
   this.AutoScroll = true;
   // 
   // PreviousVersionFoundForDelete
   // 
   this.ClientSize = new System.Drawing.Size(432, 265);
   this.Controls.Add(this.tbtCancel);
   this.Controls.Add(this.ttbDescription);
   this.Controls.Add(this.tbtOK);
   this.Controls.Add(this.trbCurrent);
   this.Controls.Add(this.trbAllFuture);
   this.Controls.Add(this.tcbApplyAll);
   this.Name = "PreviousVersionFoundForDelete";
   this.Controls.SetChildIndex(this.tcbApplyAll, 0);
   this.Controls.SetChildIndex(this.trbAllFuture, 0);
   this.Controls.SetChildIndex(this.trbCurrent, 0);
   this.Controls.SetChildIndex(this.tbtOK, 0);
   this.Controls.SetChildIndex(this.ttbDescription, 0);
   this.Controls.SetChildIndex(this.masthead, 0);
   this.Controls.SetChildIndex(this.tbtCancel, 0);
   this.CenterToScreen();
   this.ResumeLayout(false);
   this.SizeChanged += new EventHandler(PreviousVersionFoundForDelete_SizeChanged);
  }
  #endregion

  public PreviousVersionDeleteAction Action
  {
   get{return action;}
   set{action = value;}
  }

  public bool ApplyAll
  {
   get{return applyAll;}
   set{applyAll = value;}
  }

  private void postInitialize()
  {
   log.Information("Portinitialize Previous Version Found Dialog");
   tbtOK.Text = ResourcesManager.TranslatedStrings.GetString("OK_TEXT");
   tbtCancel.Text = ResourcesManager.TranslatedStrings.GetString("CANCEL_TEXT");
   // The packages string is passed as a format argument to the PVF_DESC translated string.
   ttbDescription.Text = ResourcesManager.TranslatedStrings.GetString("PVF_DESC",packages);
   trbCurrent.Text = ResourcesManager.TranslatedStrings.GetString("PVFD_CURRENT");
   trbAllFuture.Text = ResourcesManager.TranslatedStrings.GetString("PVFD_ALLFUTURE");
   tcbApplyAll.Text = ResourcesManager.TranslatedStrings.GetString("PVF_TO_ALL_PACKAGES");
   trbCurrent.Select();
   trbCurrent.AutoCheck = true;
   adjustComponents();
  }

  /// <summary>
  /// Stacks the controls top to bottom, each placed offset pixels below the previous bottom edge
  /// and sized by Tools.GetOptimumSize, while X positions stay as InitializeComponent set them; a
  /// masthead at Y 0 that is 39 high puts the description at Y 42.
  /// </summary>
  private void adjustComponents()
  {
   int w=0,h=0;

   int offset = 3;
   int between = 5;

   ttbDescription.Size = Tools.GetOptimumSize(ttbDescription);
   h = masthead.Location.Y+masthead.Size.Height+offset;
   ttbDescription.Location = new System.Drawing.Point(ttbDescription.Location.X,h);

   h = ttbDescription.Location.Y+ttbDescription.Size.Height+offset;
   trbCurrent.Size = Tools.GetOptimumSize(trbCurrent);
   trbCurrent.Location = new System.Drawing.Point(trbCurrent.Location.X,h);

   h = trbCurrent.Location.Y+trbCurrent.Size.Height+offset;
   trbAllFuture.Size = Tools.GetOptimumSize(trbAllFuture);
   trbAllFuture.Location = new System.Drawing.Point(trbAllFuture.Location.X,h);

   h = trbAllFuture.Location.Y+trbAllFuture.Size.Height+offset;
   tcbApplyAll.Size = Tools.GetOptimumSize(tcbApplyAll);
   tcbApplyAll.Location = new System.Drawing.Point(tcbApplyAll.Location.X,h);

   h = tcbApplyAll.Location.Y+tcbApplyAll.Size.Height+offset;

   // The buttons sit either side of half the form width, a gap of between on each side: with width
   // 440 and OK 40 wide, OK starts at 220-40-5 = 175 and Cancel at 225.
   w = this.Size.Width/2;
   tbtOK.Size = Tools.GetLineSize(tbtOK.Text,tbtOK.Font);
   tbtOK.Location = new System.Drawing.Point(w-tbtOK.Size.Width-between,h);
   tbtCancel.Size = Tools.GetLineSize(tbtCancel.Text,tbtCancel.Font);
   tbtCancel.Location = new System.Drawing.Point(w+between,h);
   h = tbtOK.Location.Y + tbtOK.Size.Height;

   // A new 1x1 label is added at the center below the buttons each time this method runs.
   Label t = new Label();
   t.Size = new Size(1,1);
   t.Location = new Point(w,h);
   Controls.Add(t);

   // The new height is the button bottom plus one more button height plus 9, and the width is
   // kept; setting Size raises SizeChanged, which calls this method again if the size changed.
   h += tbtOK.Size.Height+offset*3;
   w=Width;
   this.Size = new System.Drawing.Size(w,h);

  }


  private void tbtOK_Click(object sender, System.EventArgs e)
  {
   log.Information("Closing Previous Version Found For Delete Dialog");
   // okCancelClicked is set before Close, so the Closed handler keeps the chosen Action.
   okCancelClicked = true;
   this.Close();
  }

  private void trbCurrent_CheckedChanged(object sender, System.EventArgs e)
  {
   // CheckedChanged fires on both check and uncheck, and this handler sets Current either way
   // without reading Checked.
   Action = PreviousVersionDeleteAction.Current;
  }

  private void trbAllFuture_CheckedChanged(object sender, System.EventArgs e)
  {
   Action = PreviousVersionDeleteAction.AllFuture;
  }

  private void tcbApplyAll_CheckedChanged(object sender, System.EventArgs e)
  {
   if(tcbApplyAll.Checked == true)
    ApplyAll = true;
   else
    ApplyAll = false;
  }

  private void tbtCancel_Click(object sender, System.EventArgs e)
  {
   // Cancel reports None whatever radio button is checked.
   Action = PreviousVersionDeleteAction.None;
   log.Information("Closing Previous Version Found For Delete Dialog");
   okCancelClicked = true;
   this.Close();
  }

  private void close_Click(object sender, System.EventArgs e)
  {
   // A close by any path other than OK or Cancel resets Action to None; after OK the radio choice
   // stands.
   if(!okCancelClicked)Action = PreviousVersionDeleteAction.None;
  }


  private void PreviousVersionFoundForDelete_SizeChanged(object sender, System.EventArgs e)
  {
   adjustComponents();
  }

 }
}
