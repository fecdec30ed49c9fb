/*
 * Edits a list of per-language INF install entries, each holding an INF file path, a manufacturer
 * and device descriptions. Setting InfCmd fills the language data list's ListView, and reading it
 * rebuilds fresh INFCmdElement objects from the list items. The entry fields (file chooser,
 * manufacturer box and device description box) feed the add and update handlers, and the extract
 * dialog can fill them from an INF file. Device descriptions are kept in the list as one
 * comma-joined string and split again when read back. validate marks the editor as an error while
 * the list is empty and raises ControlStatusChange only when the status actually changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.Log;
using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Control=System.Windows.Forms.Control;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls {
  /// <summary>
  /// Editor to fill the list of elements of InfInstallCmd element 
  /// in a XmlPackageInfoElement object
  /// </summary>
  public partial class InfCmdEditor : UserControl, IXmlPackageProjectControl {
    #region Constructores

    /// <summary>
    /// Initializes the InfCmd editor component.
    /// </summary>
    public InfCmdEditor() {
      // InitializeComponent has to run first, because initialize sets texts on the controls it
      // creates and measures them.
      InitializeComponent();
      initialize();
    }

    #endregion Constructores

    #region Destructores

    /// <summary>
    /// Releases all resources used by the component.
    /// </summary>
    /// <param name="disposing">Indicates whether to destroys managed
    /// resources or not</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Destructores

    #region Eventos

    /// <summary>
    /// Event fired when the content of editor change.
    /// </summary>
    public event EventHandler ContentChange =
      new EventHandler(InfCmdEditor_ContentChange);

    /// <summary>
    /// Event fired when the status of editor change.
    /// </summary>
    public event EventHandler ControlStatusChange =
      new EventHandler(InfCmdEditor_ControlStatusChange);

    #endregion Eventos

    #region Propiedades

    /// <summary>
    /// Gets error status of editor.
    /// </summary>
    public Status ControlStatus {
      // Only validate refreshes this, and it runs after InfCmd is set and after an item is added,
      // updated or removed. Before any of those, the value is the enum's default.
      get { return status; }
    }

    /// <summary>
    /// Gets o sets InfCmd editor content.
    /// </summary>
    public INFCmdElement[] InfCmd {
      get {
        // The array is rebuilt from the list on every read. Elements skipped while loading, or
        // properties other than the four shown, are not carried over from the assigned array.
        updateInfCmdElement();
        return infCmd;
      }
      set {
        // Null is accepted here. updateInfCmdGui turns it into an empty array and then runs
        // validate.
        infCmd = value;
        updateInfCmdGui();
      }
    }

    /// <summary>
    /// Gets preferred size for InfCmd editor.
    /// </summary>
    public Size OptimumSize {
      get {
        // The size is recomputed on each read, so it reflects any height changes made by
        // adjustComponents.
        calculateOptimumSize();
        return optimumSize;
      }
    }

    /// <summary>
    /// Gets or sets default language
    /// </summary>
    public Language Default {
      get { return languageDataList.Default; }
      set { languageDataList.Default = value; }
    }

    #endregion Propiedades

    #region Metodos Privados

    /// <summary>
    /// Initializes the new instance
    /// </summary>
    private void initialize() {
      // Texts are set before adjustComponents because widths are measured from the translated
      // strings.
      setComponentsTexts();

      // The column order fixes the SubItems indexes that are read back: 1 is the INF file, 2 the
      // manufacturer and 3 the device descriptions.
      languageDataList.ListView.AddColumnsRange(new ColumnHeader[] {
        lanColumn, infColumn, mfrColumn, devColumn});

      adjustComponents();
    }

    /// <summary>
    /// Sets a text of depending on the language
    /// for its components.
    /// </summary>
    private void setComponentsTexts() {
      emptyErrorText = transText["INFCMD_LIST_EMPTY_ERROR"];

      // The translated description and the *.inf pattern are joined by a pipe to form the file
      // filter.
      fileChooser.Filter = transText["PNPIDDLG_INF_FILES_TEXT"] +
                           "|*.inf";
      lanColumn.Text = transText["LANGUAGE_TEXT"];
      infColumn.Text = transText["INF_FILE_TEXT"];
      mfrColumn.Text = transText["MANUFACTURER_TEXT"];
      devColumn.Text = transText["DEVDESCS_TEXT"];

      tlbCommandLine.Text = transText["INF_FILE_TEXT"];
      tlbDevDescs.Text = transText["DEVDESCS_TEXT"];
      tlbManufacturer.Text = transText["MANUFACTURER_TEXT"];
      tbtExtract.Text = transText["EXTRACT_FROM_INF_TEXT"];
    }

    /// <summary>
    /// Updates graphic interface with INFcmdElemts contene.
    /// </summary>
    private void updateInfCmdGui() {
      if (infCmd == null) {
        infCmd = new INFCmdElement[] {};
      }
      // The list is cleared first, so assigning InfCmd again shows only the new elements.
      languageDataList.ListView.Items.Clear();
      foreach (INFCmdElement element in infCmd) {
        string infFile = element.INFfile;
        // Elements with a null or empty INFfile get only a warning and no list row, so the next
        // InfCmd read drops them.
        if (infFile != null && infFile.Length > 0) {
          ListViewItem item = new ListViewItem();

          // The row text is the language's display name. Tag keeps the Language value, which
          // updateInfCmdElement later casts back.
          string language = (string) Tools.LanguagesTexts[element.Id];
          // The descriptions are joined into one cell, for example {"A","B"} becomes "A,B".
          string devDesc = toDevDescsString(element.DeviceDesc);
          item.Text = language;
          item.SubItems.Add(infFile);
          item.SubItems.Add(element.MFG);
          item.SubItems.Add(devDesc);
          item.Tag = element.Id;

          // If one element fails to add, it is logged and the loop continues with the rest.
          try {
            languageDataList.AddItem(item);
          } catch (Exception e) {
            logger.Error("The next INFCmd could not be added to the " +
              "list: " + element.ToString(), e);
          }
        }
        else {
          logger.Warning("The next INFCmd could not be added to the " +
            "list (The element has not an INF file " + "specified): " + element.ToString());
        }
      }
      validate();
    }

    /// <summary>
    /// Updates INFcmdElemts content with graphic interface contene.
    /// </summary>
    private void updateInfCmdElement() {
      // The array always has exactly one element per list row, built in row order.
      infCmd = new INFCmdElement[languageDataList.Count];

      for (int i = 0; i < languageDataList.Count; i++) {
        ListViewItem item = languageDataList.Items[i];
        INFCmdElement element = new INFCmdElement();

        element.INFfile = item.SubItems[1].Text;
        element.MFG = item.SubItems[2].Text;
        // The comma-joined cell is split back, so "A,B" becomes {"A","B"}. An empty cell yields a
        // one-element array holding an empty string.
        element.DeviceDesc = toADevDescsArray(item.SubItems[3].Text);
        element.Id = (Language) item.Tag;

        infCmd[i] = element;
      }
    }

    /// <summary>
    /// Gets the contents of an inf file from a editor component to validate
    /// it and if it's correct to add it to the editor list.
    /// </summary>
    private string[] getDataToAdd() {
      string[] infData = new string[] {
                                      fileChooser.FileName,
                                      ttbManufacturer.Text,
                                      getDevDescList()
                                      };

      foreach (string value in infData) {
        if (value.Length == 0) {
          return null;
        }
      }
      return infData;
    }

    /// <summary>
    /// Gets the devDescs from a rich field component.
    /// </summary>
    private string getDevDescList() {
      // Each line is trimmed, blank lines are dropped and the rest are joined with commas. For
      // example, " A ", "" and "B" give "A,B".
      string devListResult = "";
      foreach (string devDesc in trtbDevDescs.Lines) {
        string trimed = devDesc.Trim();
        if (trimed.Length > 0) {
          devListResult += (devListResult.Length > 0 ? "," : "") + trimed;
        }
      }
      return devListResult;
    }

    /// <summary>
    /// Gets an array of devDescList
    /// </summary>
    /// <param name="list">List of devDesc separedted by comma</param>
    private string[] toADevDescsArray(string list) {
      return list.Split(',');

    }

    /// <summary>
    /// Gets a string with elements of devdesc separated by comma
    /// </summary>
    /// <param name="devDescs">Array of devdesc</param>
    private string toDevDescsString(string[] devDescs) {
      // Joins with commas and no spaces. For example, {"X","Y","Z"} gives "X,Y,Z", and an empty
      // array gives "".
      string listElements = "";
      foreach (string element in devDescs) {
        listElements += (listElements.Length > 0 ? "," : "") + element;
      }
      return listElements;
    }

    /// <summary>
    /// Clears the inf editor
    /// </summary>
    private void clearData() {
      // This resets only the entry fields after an add, update or cancel. List rows are untouched.
      ttbManufacturer.Text = string.Empty;
      fileChooser.FilePath = string.Empty;
      trtbDevDescs.Text = string.Empty;
    }

    /// <summary>
    /// Validates the editor content
    /// </summary>
    private void validate() {
      // The old status is kept so that ControlStatusChange fires only on a real transition, such
      // as from Success to Error.
      Status oldStatus = status;
      status = Status.Success;

      // An empty list is the only error condition checked. It shows the translated empty-list text
      // through the shared error provider.
      if (languageDataList.Count == 0) {
        languageDataList.SetError(errorOut, emptyErrorText);
        status = Status.Error;
      }
      else {
        languageDataList.QuitError();
      }

      if (oldStatus != status) {
        ControlStatusChange(this, new EventArgs());
      }
    }

    /// <summary>
    /// Updates the control properties
    /// </summary>
    private void updateControlsStatus() {
      tbtExtract.Enabled = fileChooser.FilePath.Length > 0;
    }

    /// <summary>
    /// Adjusts the componentes of inf editor formulary to fit in.
    /// </summary>
    private void adjustComponents() {
      Size tempSize = Size.Empty;
      // The command-line label's font is used to measure every label and the button text.
      Font actualFont = tlbCommandLine.Font;

      tempSize = ResourcesManager.GetLineSize(tlbCommandLine.Text,
        actualFont);
      // Labels only ever grow. For example, a 150-wide label whose text measures 180 becomes 180
      // wide, and the file chooser moves to its new right edge.
      if (tempSize.Width > tlbCommandLine.Width) {
        tlbCommandLine.Width = tempSize.Width;
        fileChooser.Location = new Point(
          ResourcesManager.GetRightPosition(tlbCommandLine), 0);
      }

      tempSize = ResourcesManager.GetLineSize(tlbManufacturer.Text,
        actualFont);
      if (tempSize.Width > tlbManufacturer.Width) {
        tlbManufacturer.Width = tempSize.Width;
        ttbManufacturer.Location = new Point(
          ResourcesManager.GetRightPosition(tlbManufacturer), 0);
      }

      // The description label can wrap, so its optimum size is measured and the whole panel is
      // made one pixel taller than that height.
      tempSize = ResourcesManager.GetOptimumSize(tlbDevDescs);
      if (tempSize.Height > tlbDevDescs.Height) {
        tlbDevDescs.Parent.Height = tempSize.Height + 1;
      }

      tempSize = ResourcesManager.GetLineSize(tbtExtract.Text, actualFont);
      // The button's right edge stays fixed while it resizes to its text. With Left 352, Width 80
      // and text 100 wide, Left becomes 352 - (100 - 80) = 332, and the right edge stays at 432.
      int extractLocation = tbtExtract.Left - (tempSize.Width - tbtExtract.Width);
      tbtExtract.Location = new Point(extractLocation, 0);
      tbtExtract.Width = tempSize.Width;

      // Centering runs last, after the widths, locations and panel heights above have changed.
      ResourcesManager.CenterOnParent(fileChooser);
      ResourcesManager.CenterOnParent(ttbManufacturer);
      ResourcesManager.CenterOnParent(trtbDevDescs);
      ResourcesManager.CenterOnParent(tbtExtract);

      // Controls[0] is MivozaPanel3, the first control added to MivozaPanel1.
      MivozaPanel1.Height = ResourcesManager.GetBottomPosition(MivozaPanel1.Controls[0]);
    }
    
    private void calculateOptimumSize() {
      int height = 0;
      height += pnlCmdLine.Height;
      height += pnlDevDescs.Height;
      height += pnlManufacturer.Width;

      int width = 0;
      // Width comes only from MivozaPanel2, which is docked across the full width of the control.
      width += MivozaPanel2.Width;

      // The list adds its minimum height rather than its current height.
      height += languageDataList.MinimumHeight;
      optimumSize = new Size(width, height);
    }

    #endregion Metodos Privados

    #region Event Handlers

    /// <summary>
    /// This no-op static handler is the initial subscriber, so raising ContentChange directly does
    /// not hit a null delegate. The same applies to the status handler below.
    /// </summary>
    private static void InfCmdEditor_ContentChange(object sender, EventArgs e) {
    }

    private static void InfCmdEditor_ControlStatusChange(object sender,
      EventArgs e) {
    }

    private void languageDataList_DefaultLanguageChange(object sender,
      EventArgs e) {
      // A change of default language counts as a content change, even though no row changes.
      ContentChange(sender, e);
    }

    private void tbtExtract_Click(object sender, System.EventArgs e) {
      InfDevDescsDialog dialog = new InfDevDescsDialog();
      // The dialog reads the INF file at the chosen path. Only on OK does it copy the manufacturer
      // and descriptions into the entry fields, not into the list.
      dialog.InfFile = fileChooser.FilePath;

      try {
        dialog.extractInformation();
        dialog.ShowDialog();

        if (dialog.DialogResult == DialogResult.OK) {
          ttbManufacturer.Text = dialog.Manufacturer;
          trtbDevDescs.Lines = dialog.DevDescs;
        }
      }
      catch(ArgumentException ex)
      {
		// An ArgumentException from reading the file is shown to the user and logged. The entry
		// fields keep their previous values.
		VelnelixMessageBox.ShowMessage(ex.Message, transText["DEVDESCS_INF_ERROR"], transText["DEVDESCS_INF_ERROR"],
		                           MessageBoxButtons.OK, MessageBoxIcon.Error);
        logger.Error("The INF file could not be openend", ex);
      }
      
      // The dialog is disposed after both the normal path and the ArgumentException path.
      dialog.Dispose();
    }

    private void fileChooser_ContentChange(object sender, EventArgs e) {
      // Extract is possible only once a file path is set.
      tbtExtract.Enabled = fileChooser.FilePath.Length > 0;
    }

    private void languageDataList_ClickAdd(object sender, EventArgs e) {

      string path = fileChooser.FilePath.Trim();
      string manufacturer = ttbManufacturer.Text.Trim();
      string devDescList = getDevDescList().Trim();

      // All three trimmed fields must be non-empty. Otherwise the click silently does nothing and
      // the fields stay as typed.
      if(path.Length > 0 && manufacturer.Length > 0 && devDescList.Length > 0) {

        ListViewItem item = new ListViewItem();
        Language language = languageDataList.SelectedLanguage;
        string infLanguage = (string)Tools.LanguagesTexts[language];

        item.Text = infLanguage;
        item.SubItems.Add(path);
        item.SubItems.Add(manufacturer);
        item.SubItems.Add(devDescList);
        item.Tag = language;

        try {
          // Clearing, validating and raising ContentChange happen only if AddItem succeeds. On
          // failure, the typed data stays in the fields.
          languageDataList.AddItem(item);
          clearData();
          validate();
          ContentChange(sender, e);
        } catch (Exception ex) {
          logger.Error("Could not be insert the inf file info (" +
            infLanguage + " - " + path + " - " + manufacturer + " - " +
            devDescList + ")", ex);
        }

      }
    }

    private void languageDataList_ClickUpdate(object sender, EventArgs e) {
      string path = fileChooser.FilePath.Trim();
      string manufacturer = ttbManufacturer.Text.Trim();
      string devDescList = getDevDescList().Trim();

      if(path.Length > 0 && manufacturer.Length > 0 && devDescList.Length > 0) {
        // The selected row is edited in place rather than replaced, so its position in the list is
        // kept.
        ListViewItem item = languageDataList.SelectedItem;
      
        Language language = languageDataList.SelectedLanguage;
        string infLanguage = (string)Tools.LanguagesTexts[language];

        item.Text = infLanguage;
        item.SubItems[1].Text = path;
        item.SubItems[2].Text = manufacturer;
        item.SubItems[3].Text = devDescList;
        item.Tag = language;
        // StopUpdating ends the update mode that UpdateStarts began, before the fields are
        // cleared.
        languageDataList.StopUpdating();
        clearData();
        validate();
        ContentChange(sender, e);
      }
    }

    private void languageDataList_ClickCancel(object sender, EventArgs e) {
      // Cancel leaves the list unchanged and only empties the entry fields.
      clearData();
    }

    private void languageDataList_UpdateStarts(object sender, EventArgs e) {
      ListViewItem item = languageDataList.SelectedItem;

      if(item != null) {
        fileChooser.FilePath = item.SubItems[1].Text;
        ttbManufacturer.Text = item.SubItems[2].Text;
        // The comma-joined cell becomes one description per line, so "A,B" shows as two lines. A
        // later update joins them again.
        trtbDevDescs.Lines = toADevDescsArray(item.SubItems[3].Text);
      }

    }

    private void languageDataList_ItemRemoved(object sender,
      DataList.ItemRemovedEventArgs e) {
      ContentChange(sender, e);
      // Removing the last row makes validate switch the status to Error and show the empty-list
      // message.
      validate();
    }

    #endregion Event Handlers
  }
}
