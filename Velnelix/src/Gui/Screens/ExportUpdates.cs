/*
 * Lets the user choose and check a destination folder for exporting updates, then hands it to the
 * export view. On construction the controls get localized text and a layout computed from the
 * control's current size, and the layout is recomputed on every resize. Browsing or typing fills
 * the folder box, whose text decides whether Next is enabled; Enter in the box acts as Next. Next
 * normalizes the path and checks its form, length, reachability, writability and free space before
 * storing it in the shared model and switching screens. Each rejection clears the box, which
 * disables Next again.
 */
using System;
using System.Windows.Forms;
using Velnelix.DBs;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.UNC.Autenticator;
using Velnelix.Util;
using PlatformTools = Velnelix.Gui.Util.Tools;
using System.IO;
using Velnelix.Nls;

namespace Velnelix.Gui.Screens {
  public partial class ExportUpdates : UserControl, IScreen {
    /// <summary>
    /// Free-space level in bytes (100 * 1024 * 1024 = 104,857,600) below which Next asks the user
    /// before continuing.
    /// </summary>
    private const int LOW_TRASHHOLD = 100 * 1024 * 1024;

    /// <summary>
    /// Resources must be loaded before ArrangeItems, because the line sizes it measures depend on
    /// the label and button texts.
    /// </summary>
    public ExportUpdates() {
      InitializeComponent();
      InitializeResources();
      ArrangeItems();
    }

    private void ArrangeItems() {
      var startY = 40;

      // Stacks the heading and action labels from y = 40 downward, each time advancing startY by
      // the value ArrangeItem returns, so the folder row lands below both.
      startY += PlatformTools.ArrangeItem(lbHeading, startY, 10);
      startY += PlatformTools.ArrangeItem(lbAction, startY, 10);
      lbFolder.Size = PlatformTools.GetLineSize(lbFolder);
      lbFolder.Location = new System.Drawing.Point(5, startY);
      btnBrowse.Size = PlatformTools.GetLineSize(btnBrowse);

      // The Browse button is right-aligned, and both the text box and the bottom buttons are
      // placed relative to its left edge.
      var btnBrowseStart = Width - btnBrowse.Width;
      btnBrowse.Location = new System.Drawing.Point(btnBrowseStart, startY);
      tbFolder.Location = new System.Drawing.Point(lbFolder.Location.X + lbFolder.Width + 5, startY);
      // With Width 600, a 75 px Browse and a 40 px label, btnBrowseStart is 525 and the box runs
      // from x = 50 with width 470, ending 5 px left of Browse. Its height comes from the plain
      // font size.
      tbFolder.Size = new System.Drawing.Size((btnBrowseStart - lbFolder.Width) - 15, (int)ResourcesManager.PlainFont.Size);

      // Button sizes and offsets are set separately for each active language value; the final
      // branch covers every other language.
      if (NlsResources.Instance.ActiveLanguage == "JP") {
        btnCancel.Size = new System.Drawing.Size(80, 28);
        btnNext.Size = new System.Drawing.Size(55, 28);
        btnCancel.Location = new System.Drawing.Point(btnBrowseStart - 20, Height - btnCancel.Height);
        btnNext.Location = new System.Drawing.Point(btnBrowseStart - btnCancel.Width, Height - btnNext.Height);
      } else if (NlsResources.Instance.ActiveLanguage == "CHS") {
        btnCancel.Size = new System.Drawing.Size(65, 28);
        btnNext.Size = new System.Drawing.Size(60, 28);
        btnCancel.Location = new System.Drawing.Point(btnBrowseStart, Height - btnCancel.Height);
        btnNext.Location = new System.Drawing.Point(btnBrowseStart - btnCancel.Width, Height - btnNext.Height);
      } else if (NlsResources.Instance.ActiveLanguage == "DE") {
        btnCancel.Size = new System.Drawing.Size(80, 28);
        btnNext.Size = new System.Drawing.Size(60, 28);
        btnCancel.Location = new System.Drawing.Point(btnBrowseStart + 30, Height - btnCancel.Height);
        btnNext.Location = new System.Drawing.Point(btnBrowseStart - btnCancel.Width + 45, Height - btnNext.Height);
      } else if (NlsResources.Instance.ActiveLanguage == "FR") {
        btnCancel.Size = new System.Drawing.Size(80, 28);
        btnNext.Size = new System.Drawing.Size(75, 28);
        btnCancel.Location = new System.Drawing.Point(btnBrowseStart + 10, Height - btnCancel.Height);
        btnNext.Location = new System.Drawing.Point(btnBrowseStart - btnCancel.Width + 10, Height - btnNext.Height);
      } else {
        btnCancel.Size = new System.Drawing.Size(70, 28);
        btnNext.Size = new System.Drawing.Size(70, 28);
        // With btnBrowseStart 525, Cancel spans 530 to 600 and Next spans 455 to 525, both on the
        // bottom edge.
        btnCancel.Location = new System.Drawing.Point(btnBrowseStart + 5, Height - btnCancel.Height);
        btnNext.Location = new System.Drawing.Point(btnBrowseStart - btnCancel.Width, Height - btnNext.Height);
      }
    }

    private void InitializeResources() {
      pbImage.Image = ResourcesManager.Step1Of3;
      lbHeading.Text = ResourcesManager.GetString("EU_HEADING_TEXT");
      lbAction.Text = ResourcesManager.GetString("EU_ACTION_TEXT");
      lbFolder.Text = ResourcesManager.GetString("EU_FOLDER_TEXT");
      btnBrowse.Text = ResourcesManager.GetString("BROWSE_DOTS_TEXT");
      btnCancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
      btnNext.Text = ResourcesManager.GetString("NEXT_TEXT");
      folderBrowserDialog.Description = ResourcesManager.GetString("EU_BROWSE_TEXT");
    }

    /// <summary>
    /// Identifies this screen to the rest of the GUI through IScreen.
    /// </summary>
    public GuiScreen Screen {
      get { return GuiScreen.ExportUpdates; }
    }

    public UserControl Control {
      get { return this; }
    }

    /// <summary>
    /// Localized on each read, so it follows the current resource strings.
    /// </summary>
    public string Description {
      get { return ResourcesManager.GetString("NP_EXPORT_UPDATES_TEXT"); }
    }

    private void btnBrowse_Click(object sender, System.EventArgs e) {
      // The dialog is owned by the parent form; nothing changes if the user cancels it.
      if (folderBrowserDialog.ShowDialog(FindForm()) == DialogResult.OK) {
        try {
          // Setting the text fires tbFolder_TextChanged, which enables Next for any non-empty
          // path.
          tbFolder.Text = folderBrowserDialog.SelectedPath;
          btnNext.Focus();
        }
        catch {
          VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_INVALID_PATH_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
          tbFolder.Focus();
        }
      }
    }

    /// <summary>
    /// Only emptiness is checked here; the path itself is validated in btnNext_Click.
    /// </summary>
    private void tbFolder_TextChanged(object sender, System.EventArgs e) {
      btnNext.Enabled = tbFolder.Text.Length > 0;
    }

    private void ExportUpdates_SizeChanged(object sender, System.EventArgs e) {
      ArrangeItems();
    }

    /// <summary>
    /// Enter is ignored while Next is disabled, so an empty box cannot trigger the checks.
    /// </summary>
    private void tbFolder_KeyPress(object sender, KeyPressEventArgs e) {
      if (btnNext.Enabled && e.KeyChar == '\r') {
        btnNext.PerformClick();
      }
    }

    private void btnCancel_Click(object sender, System.EventArgs e) {
      GuiController.Instance.ShowSelectSystemsToSearch();
    }

    private void btnNext_Click(object sender, System.EventArgs e) {
      // Normalizes the trailing separator first, so every later check and the stored
      // ExportDirectory use the same form of the path.
      var path = HandleBackslash(tbFolder.Text);

      // A drive or share path, or a rooted one such as /srv/export where there are no drives.
      if (!PlatformTools.ValidDirectory(path) && !Path.IsPathRooted(path)) {
        // Reached only when the path is neither a valid directory nor rooted.
        VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_INVALID_PATH_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        tbFolder.Clear();
        return;
      }

      // Paths over 248 characters are refused outright, before any folder is created.
      if (path.Length > 248) {
        VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_INVALID_PATH_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        tbFolder.Clear();
        return;
      }

      // Network paths are reached and authenticated before any directory is touched.
      if (path.StartsWith(@"\\")) {
        var fail = false;

        if (PlatformTools.CanHostReachable(path)) {
          var authenticator = new UNCAuntenticator
          {
            AppName = "VelnelixEXPORTUPDATE",
            ShowDialog = true,
            ConnectToRepository = false,
          };

          try {
            // Connects to the share root, e.g. \\server\share for \\server\share\out, then creates
            // the full path if it is missing.
            authenticator.Connect(Path.GetPathRoot(path));

            if (!Directory.Exists(path)) {
              Directory.CreateDirectory(path);
            }
          }
          catch (Exception ex) {
            // Missing-folder and access errors get the create-folder message; any other failure
            // falls through to the generic network failure message below.
            if (ex is DirectoryNotFoundException || ex is UnauthorizedAccessException) {
              VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_UNABLE_TO_CREATE_FOLDER_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
              tbFolder.Clear();
              return;
            }

            fail = true;
          }
        }
        else {
          fail = true;
        }

        if (fail) {
          VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("UNC_DIALOG_FAILURE_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
          tbFolder.Clear();
          return;
        }
      }
      else if (!Directory.Exists(path)) {
        // Local folders are created on demand; any failure is reported as unable to create the
        // folder.
        try {
          Directory.CreateDirectory(path);
        }
        catch {
          VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_UNABLE_TO_CREATE_FOLDER_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
          tbFolder.Clear();
          return;
        }
      }

      // Writability is probed by creating and closing an empty file named "$" in the target
      // folder.
      var file = Path.Combine(path, "$");

      try {
        try {
          using (File.CreateText(file)) {
          }
        }
        catch {
          VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_UNABLE_TO_WRITE_CONTENT_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
          tbFolder.Clear();
          return;
        }
      }
      finally {
        // Runs even after the early return in the catch, so the probe file is removed whether or
        // not the write succeeded.
        if (File.Exists(file)) {
          File.Delete(file);
        }
      }

      // Paths over 80 characters only trigger a warning; Cancel is the default button, and Cancel
      // clears the box.
      if (path.Length > 80) {
        var result = VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_FOLDER_PATH_TOO_LONG_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

        if (result == DialogResult.Cancel) {
          tbFolder.Clear();
          return;
        }
      }

      // The last two outputs are not needed; only the free byte count is used.
      long freeSpace, ignore;
      NativeMethods.GetDiskFreeSpaceEx(path, out freeSpace, out ignore, out ignore);

      // The message shows the free bytes with thousands grouping, e.g. 52,428,800 Bytes.
      if (freeSpace < LOW_TRASHHOLD) {
        var result = VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("EU_NOTENOUGHSPACE_TEXT", string.Format("{0:0,0} Bytes", freeSpace)), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

        if (result == DialogResult.Cancel) {
          tbFolder.Clear();
          return;
        }
      }

      // Zero free space also fails the threshold check, so the user first sees the low-space
      // warning and, after choosing OK, this error.
      if (freeSpace == 0) {
        VelnelixMessageBox.ShowMessage(ResourcesManager.TranslatedStrings.GetString("EU_UNABLE_TO_EXPORT_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("MASTHEAD_EXPORT_UPDATES"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        tbFolder.Clear();
        return;
      }

      // Success path: the model gets the normalized path, the view switches to export, and the
      // export entries are cleared.
      GuiController.Instance.Model.ExportDirectory = path;
      GuiController.Instance.CurrentScreen = GuiScreen.ExportView;
      ExportDB.Instance.Entries.Clear();
    }

    /// <summary>
    /// With ':' and '\' as separators: "C:" becomes "C:\", "C:\" stays as it is, and "D:\out\"
    /// becomes "D:\out". Only one trailing separator is removed.
    /// </summary>
    private static string HandleBackslash(string path) {
      if (path.EndsWith(Path.VolumeSeparatorChar.ToString()))
        return path + Path.DirectorySeparatorChar;
      if (path.EndsWith(Path.VolumeSeparatorChar + Path.DirectorySeparatorChar.ToString()))
        return path;
      if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
        return path.Substring(0, path.Length - 1);
      return path;
    }
  }
}
