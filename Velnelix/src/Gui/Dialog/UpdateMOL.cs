/*
 * Lists the triplets of an Update in a two-column details list view, one row per triplet with its
 * system text and its OS, closed by a single OK button. Rows are added in the constructor, but the
 * column headers are added only when the form loads, sized from the form width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;
using Velnelix.Beans;
using Velnelix.Log;

namespace Velnelix.Gui.Dialog
{
 public class UpdateMOL : VelnelixDialog
 {
  private Telrevex.Log.ILogger log = Velnelix.Log.LogManager.Logger;
  private System.Windows.Forms.Button btOK;
  private Velnelix.Gui.CustomControls.VelnelixListView lvInfo;
  private System.ComponentModel.Container components = null;
  private Velnelix.Beans.Update update;

  public UpdateMOL(Velnelix.Beans.Update update)
  {
   //
   // Required for Windows Form Designer support
   //
   InitializeComponent();
   // update must be set before FillView, which reads its Triplets; InitializeComponent runs first
   // so lvInfo exists.
   this.update = update;
   FillView();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
   if( disposing )
   {
    if( components != null)
     components.Dispose();
   }
   base.Dispose (disposing);
  }

  #region Windows Form Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.btOK = new System.Windows.Forms.Button();
   this.lvInfo = new VelnelixListView();
   this.SuspendLayout();
   this.masthead.Name = "masthead";
   this.masthead.Size = new System.Drawing.Size(386, 39);
   this.masthead.Title = ResourcesManager.TranslatedStrings.GetString("NP_PACKAGE_VIEW_TEXT");
   this.btOK.Location = new System.Drawing.Point(144, 240);
   this.btOK.Name = "btOK";
   this.btOK.TabIndex = 1;
   this.btOK.Text = ResourcesManager.TranslatedStrings.GetString("OK_TEXT");
   this.btOK.Click += new System.EventHandler(this.btOK_Click);
   this.lvInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    | System.Windows.Forms.AnchorStyles.Left) 
    | System.Windows.Forms.AnchorStyles.Right)));
   this.lvInfo.FullRowSelect = true;
   this.lvInfo.GridLines = true;
   this.lvInfo.Location = new System.Drawing.Point(32, 56);
   this.lvInfo.Name = "lvInfo";
   this.lvInfo.Size = new System.Drawing.Size(312, 168);
   this.lvInfo.SorterEnable = true;
   this.lvInfo.TabIndex = 2;
   this.lvInfo.View = System.Windows.Forms.View.Details;
   this.lvInfo.CheckBoxes = false;
   this.AutoScaleBaseSize = new System.Drawing.Size(6, 16);
   this.ClientSize = new System.Drawing.Size(378, 273);
   this.Controls.Add(this.lvInfo);
   this.Controls.Add(this.btOK);
   this.Location = new System.Drawing.Point(0, 0);
   this.Name = "UpdateMOL";
   this.StartPosition = FormStartPosition.CenterScreen;
   this.Load += new System.EventHandler(this.UpdateMOL_Load);
   this.Controls.SetChildIndex(this.btOK, 0);
   this.Controls.SetChildIndex(this.lvInfo, 0);
   this.Controls.SetChildIndex(this.masthead, 0);
   this.ResumeLayout(false);

  }
  #endregion

  private void FillView()
  {
   foreach(Triplet t in update.Triplets)
   {
    ListViewItem item = new ListViewItem();
    item.Text = t.ToSystem();
    item.SubItems.Add(t.OS);
    lvInfo.Items.Add(item);
   }
  }

  #region Event Handlers

  private void btOK_Click(object sender, System.EventArgs e)
  {
   this.Close();
  }

  private void UpdateMOL_Load(object sender, System.EventArgs e)
  {
   // Columns are sized from the form width at load, half for the system and a third for the OS, so
   // a width of 390 gives 195 and 130.
   lvInfo.Columns.Add(ResourcesManager.TranslatedStrings.GetString("ASTS_SYSTEM"), this.Width/2, HorizontalAlignment.Left);
   lvInfo.Columns.Add(ResourcesManager.TranslatedStrings.GetString("OPERATING_SYSTEM_TEXT"), this.Width/3, HorizontalAlignment.Left);
  }
  #endregion
 }
}
