/*
 * Implements a WinForms panel that lists updates as ImportReviewUpdate rows under a title label,
 * sized to fit its content. The constructor must run InitializeComponent, then AdjustComponent,
 * then UseUpdates in that order. AdjustComponent creates updatelist and the empty label and
 * shrinks Height to the title. UseUpdates then adds one row per update and grows Height row by
 * row. Pressing a row's review button removes that row, shrinks the control, and raises the
 * caller's review handler. The properties report on whatever rows remain.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls {
  public class ImportReviewGrid : Panel {
    private VelnelixLabel title;
    private Panel updatepanel;
    private global::System.Collections.ArrayList updatelist;
    private Update[] updatedetails, updatestodownload;
    private VelnelixLabel empty;
    private int ylocation;
    private EventHandler reviewhandler, readmeaction, licenseaction;

    private ILogger logger = Velnelix.Log.LogManager.Logger;

    /// <summary>
    /// eh must hold at least three handlers: index 0 runs after a row is removed, index 1 is the
    /// readme action and index 2 is the license action for every row.
    /// </summary>
    public ImportReviewGrid(Update[] upd, EventHandler[] eh) {
      logger.Information("Creating ImportReviewGrid");

      updatedetails = upd;
      reviewhandler = eh[0];
      readmeaction = eh[1];
      licenseaction = eh[2];

      InitializeComponent();
      AdjustComponent();
      UseUpdates();
    }
    private void InitializeComponent() {
      this.updatepanel = new Panel();
      this.title = new VelnelixLabel();
      this.SuspendLayout();
      // 
      // updatepanel
      // 
      this.updatepanel.Dock = DockStyle.Fill;
      this.updatepanel.Location = new Point(0, 23);
      this.updatepanel.Name = "updatepanel";
      this.updatepanel.Size = new Size(400, 87);
      this.updatepanel.TabIndex = 1;
      // 
      // title
      // 
      this.title.BackColor = SystemColors.ControlLight;
      this.title.Dock = DockStyle.Top;
      this.title.Location = new System.Drawing.Point(0, 0);
      this.title.Name = "title";
      this.title.Size = new System.Drawing.Size(400, 23);
      this.title.TabIndex = 0;
      this.title.Text = "Type Of Updates";
      this.title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ReviewGrid
      // 
      this.Controls.Add(this.updatepanel);
      this.Controls.Add(this.title);
      this.Name = "ReviewGrid";
      this.Size = new Size(400, 500);

      this.ResumeLayout(false);
    }
    #region Properties
    /// <summary>
    /// Builds a new array on each call from the rows still in updatelist, so rows removed by review
    /// are left out; an empty list gives an empty array.
    /// </summary>
    public Update[] UpdatesToDownload {
      get {
        updatestodownload = new Update[updatelist.Count];
        int i = 0;
        foreach (ImportReviewUpdate u in updatelist) {
          updatestodownload[i++] = u.UpdateDetails;
        }
        return updatestodownload;
      }
    }
    public int UpdatesCount {
      get { return updatelist.Count; }
    }
    /// <summary>
    /// Sums the disk space needed by the remaining rows' packages; returns 0 when no rows are left.
    /// </summary>
    public long UpdatesSize {
      get {
        long space = 0;
        foreach (ImportReviewUpdate u in updatelist) {
          space += u.UpdateDetails.Package.DiskSpaceNeeded.Space;
        }
        return space;
      }
    }
    /// <summary>
    /// Title of this control
    /// </summary>
    public override string Text {
      get { return title.Text; }
      set { title.Text = value; }
    }
    #endregion
    #region Private
    /// <summary>
    /// All plumbing related to this controls components lives here
    /// </summary>
    private void AdjustComponent() {
      logger.Information("Adjusting Review Grid");

      empty = new VelnelixLabel();
      empty.Location = new Point(21, 10);
      empty.Name = "NoneSelected";
      empty.AutoSize = true;
      empty.Text = ResourcesManager.GetString("NO_SELECTIONS_TEXT");
      updatelist = new global::System.Collections.ArrayList();
      // Adjust look
      title.Font = ResourcesManager.BoldFont;
      // The height is the font size plus 10 pixels of padding, truncated; for example, a 9.5pt
      // bold font gives 19. Height is then reset to just the title so that the rows added later
      // can grow it.
      title.Height = 10 + (int)title.Font.Size;
      this.Height = title.Height;

      BackColor = SystemColors.Window;
    }

    /// <summary>
    /// Arrange all Controls in this Panel
    /// </summary>
    public void ArrangeItems() {
      // Recomputes layout from scratch. With no rows, the height matches AddEmpty's 20 + label
      // height. With rows of 40 and 60, they sit at y 0 and 40, and Height becomes 100 + title
      // height.
      ylocation = 0;
      if (updatelist.Count == 0) {
        ylocation = 20 + empty.Height;
      } else {
        foreach (ImportReviewUpdate d in updatelist) {
          d.Location = new Point(0, ylocation);
          d.Width = updatepanel.Width;
          ylocation += d.Height;
        }
      }

      this.Height = ylocation + title.Height; // Add height of title
    }
    /// <summary>
    /// Change TabOrder so it goes from first to last non hidden
    /// </summary> 
    private void SetTabOrder() {
      // Indexes are assigned in reverse list order. With three rows, the first gets 2, the second
      // 1 and the third 0.
      int tabOrderValue = updatelist.Count;
      int index = 1;
      foreach (ImportReviewUpdate u in updatelist) {
        u.TabIndex = (tabOrderValue - index++);
      }
    }
    /// <summary>
    /// Gets the update from info, creates a new Update and 
    /// puts once into the Control
    /// </summary>
    private void UseUpdates() {
      foreach (Update u in updatedetails) {
        ImportReviewUpdate imru = new ImportReviewUpdate(u);
        imru.SetReviewAction(new EventHandler(ReviewButtonPressed));
        imru.SetDetailsAction(readmeaction);
        imru.SetLicenseAction(licenseaction);

        AddUpdate(imru);
      }
      if (updatelist.Count == 0) { // Empty List may cause de Scroll control to be out of bounds
        AddEmpty();
      }
      SetTabOrder();
    }
    /// <summary>
    /// Forcing this to be Top Anchored/Docked (while not needed) plus
    /// re-sizing the control and declaiming some variables
    /// </summary>
    /// <param name="u"></param>
    private void AddUpdate(ImportReviewUpdate u) {
      // Each row is docked to the top of updatepanel, and the control's Height grows by the row's
      // height so the parent can size or scroll to it.
      u.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      u.Dock = DockStyle.Top;
      ylocation += u.Height;
      updatepanel.Controls.Add(u);
      updatelist.Add(u);
      this.Height += u.Height;
    }
    /// <summary>
    /// Adding the No Updates Available display
    /// </summary>
    private void AddEmpty() {
      updatepanel.Controls.Add(empty);
      this.Height += (20 + empty.Height);
      empty.Invalidate();
    }
    #endregion
    #region CallBacks
    private void ReviewButtonPressed(object sender, EventArgs args) {
      // Assumes the sender is a VelnelixButton whose grandparent is the row; any other sender
      // makes the cast throw.
      ImportReviewUpdate imru = (ImportReviewUpdate)((VelnelixButton)sender).Parent.Parent;
      updatepanel.Controls.Remove(imru);
      updatelist.Remove(imru);

      // Both the inner panel and this control shrink by the removed row's height. Removing the
      // last row brings back the empty label.
      updatepanel.Height -= imru.Height;
      this.Height -= imru.Height;
      if (updatelist.Count == 0) {
        AddEmpty();
      }
      // Control.Invoke runs the review handler on this control's UI thread with this grid as
      // sender, after the row is already gone.
      this.Invoke(reviewhandler);
    }
    #endregion
  }
}
