/*
 * Shows, for each system configuration (triplet), the updates missing from the local repository
 * and lets the user tick which ones to export. The constructor loads the source map, fills the
 * triplet combo in sorted order and gives every triplet an empty result list. Selecting a triplet
 * rebuilds the list view from source: updates sharing a Name form one row whose Tag maps Version
 * to update, rows with several versions get a version combo, and rows already in result are
 * checked again. Row checks, the select-all box and version combos edit result[currentTriplet],
 * while the flags sachecked, listchecked and inserting stop these handlers from reacting to each
 * other's programmatic changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Version = Velnelix.Beans.Version;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Velnelix.Nls;

namespace Velnelix.Gui.Screens
{
    /// <summary>
    /// This class is used to show all the missing updates per triplet
    /// and lets the user choose the ones that will be exported.
    /// </summary>
    public class ExportView : UserControl, IScreen
    {
        #region Constant Fields
        /// <summary>
        /// Used both to render triplets into the combo text and to parse that text back in
        /// lbTriplets_SelectedIndexChanged, so both sides must use the same value.
        /// </summary>
        const string TRIPLET_DELIMETER = "-";
        #endregion

        #region Fields
        /// <summary>
        /// The currently selected triplet.
        /// </summary>
        private Triplet currentTriplet;

        /// <summary>
        /// The different versions (items) of the current row.
        /// </summary>
        Dictionary<ListViewItem, ComboBox> comboDic;

        /// <summary>
        /// The source Triplet - TinyUpdate objects
        /// </summary>
        Dictionary<Triplet, List<TinyUpdate>> source;

        /// <summary>
        /// The result Triplet - updates that will be exported
        /// </summary>
        Dictionary<Triplet, List<TinyUpdate>> result;

        /// <summary>
        /// Determine if the state of the checkbox changed via user click.
        /// </summary>
        bool sachecked = false;

        /// <summary>
        /// Determine if the state of the list changed via user/programm click.
        /// </summary>
        bool listchecked = false;

        /// <summary>
        /// Determine if the list is being update.
        /// </summary>
        bool inserting = false;
        #endregion

        #region Constructor
        /// <summary>
        /// A public constructor!
        /// </summary>
        public ExportView()
        {
            InitializeComponent();
            InitializeResources();
            // InitializeResult iterates source, so it must run after InitializeTripletUpdates; the
            // later SelectedIndex = 0 raises lbTriplets_SelectedIndexChanged, which needs source,
            // result and transTexts to exist.
            InitializeTripletUpdates();
            InitializeResult();

            // check for success
            if (cbTriplets.Items.Count > 0)
            {
                // you always have something to select
                cbTriplets.SelectedIndex = 0;
            }
            else
            {
                // disable select all button when you do not have anything to select
                cbSelectAll.Enabled = false;
            }
        }

        /// <summary>
        /// Checks if the search list is empty. If so, shows an error message.
        /// The user is led back to the SelectSystemsToSearch.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportView_VisibleChanged(object sender, EventArgs e)
        {
            // With no triplets the constructor has already disabled select all; showing the screen
            // then only warns and sends the user back.
            if (Visible && cbTriplets.Items.Count == 0)
            {
                VelnelixMessageBox.ShowMessage(
                    ResourcesManager.GetString("EV_NO_TRIPLET_TEXT"),
                    ResourcesManager.ProductNameText,
                    ResourcesManager.GetString("MASTHEAD_EXPORT_VIEW"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                GuiController.Instance.CurrentScreen = GuiScreen.SelectSystemsToSearch;
            }
        }

        /// <summary>
        /// Arranges the views according to the window size.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so Load subscribers already see the final button and combo
            // positions.
            ArrangeItems();
            base.OnLoad(e);
        }
        #endregion

        #region Initializers
        /// <summary>
        /// Sets the localized texts, fonts and column widths of the screen.
        /// </summary>
        private void InitializeResources()
        {
            pbImage.Image = ResourcesManager.Step2Of3;
            lbHeading.Text = ResourcesManager.GetString("EV_HEADING_TEXT");
            cbSelectAll.Text = ResourcesManager.GetString("PKL_SELECT_ALL");
            clTitle.Text = ResourcesManager.GetString("TABLE_TITLE_TEXT");
            clID.Text = ResourcesManager.GetString("TABLE_NAME_TEXT");
            clSeverity.Text = ResourcesManager.GetString("TABLE_SEVERITY_TEXT");
            clVersion.Text = ResourcesManager.GetString("TABLE_VERSION_TEXT");
            btnFinish.Text = ResourcesManager.GetString("EXPORT_TEXT");
            btnCancel.Text = ResourcesManager.GetString("CANCEL_TEXT");
            lb_triplet.Text = ResourcesManager.GetString("EV_SELECTCONFIG_TEXT");
            cbTriplets.Font = ResourcesManager.PlainFont;
            lbCounter.Font = ResourcesManager.PlainFont;
            // These widths replace the designer widths; column index 3 is the cell where version
            // combos are hosted.
            lvView.Columns[0].Width = 460;
            lvView.Columns[1].Width = 80;
            lvView.Columns[2].Width = 100;
            lvView.Columns[3].Width = 220;
        }

        /// <summary>
        /// Load all the missing classes by triplet. This information will be the
        /// source of the export function.
        /// </summary>
        private void InitializeTripletUpdates()
        {
            // Later lookups in source and result find a key only if the Triplet parsed back from
            // the combo text is equal to the stored key.
            source = LocalRepository.Instance.GetTripletTinyUpdates();
            List<Triplet> tripletLIst = new List<Triplet>(source.Keys);
            TripletComparer comparer = new TripletComparer();
            // The sort order fixes the combo order; index 0 becomes currentTriplet below, matching
            // the SelectedIndex = 0 set in the constructor.
            tripletLIst.Sort(comparer);
            foreach (Triplet t in tripletLIst)
            {
                // Inserting at Items.Count appends, keeping the sorted order.
                cbTriplets.Items.Insert(cbTriplets.Items.Count, t.ToFullString(TRIPLET_DELIMETER));
            }

            if (tripletLIst.Count > 0)
            {
                currentTriplet = tripletLIst[0];
            }
        }

        /// <summary>
        /// Load all the missing classes by triplet. This information will be the
        /// result of the user interaction for the export function.
        /// </summary>
        private void InitializeResult()
        {
            // Every source triplet gets an empty list, so result[currentTriplet] is found for any
            // triplet chosen in the combo.
            result = new Dictionary<Triplet, List<TinyUpdate>>();
            foreach (Triplet t in source.Keys)
            {
                result.Add(t, new List<TinyUpdate>());
            }
        }

        /// <summary>
        /// Sets the text of the counter on screen
        /// </summary>
        private void SetCounterText()
        {
            // When both MTM and OS are null the counter text is left unchanged.
            if (currentTriplet.MTM != null || currentTriplet.OS != null)
            {
                // This local shadows the source field and holds the selected updates of the
                // current triplet, not its available ones.
                List<TinyUpdate> source = result[currentTriplet];
                long size = 0;
                foreach (TinyUpdate t in source)
                {
                    // Example: two selected updates of 1000 and 2500 bytes give size 3500 and the
                    // plural text with "2" and Tools.GetBytesSize(3500).
                    size += t.Size;
                }

                if (source.Count == 0)
                {
                    lbCounter.Text = ResourcesManager.GetString("EV_COUNTER_ZERO_TEXT");
                }
                else if (source.Count == 1)
                    lbCounter.Text = ResourcesManager.GetString("EV_COUNTER_ONE_TEXT", Tools.GetBytesSize(size));
                else
                {
                    lbCounter.Text = ResourcesManager.GetString("EV_COUNTER_PL_TEXT", source.Count.ToString(), Tools.GetBytesSize(size));
                }
            }
        }

        /// <summary>
        /// Determines if at least one triplet has missing updates.
        /// </summary>
        /// <returns></returns>
        private bool IsAnyUpdateSelected()
        {
            // Looks at all triplets, not just the current one, so export stays enabled while any
            // triplet still has a selection.
            foreach (List<TinyUpdate> list in result.Values)
            {
                if (list.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Properties
        /// <summary>
        /// The Screen enumeration value for this UserControl.
        /// </summary>
        public GuiScreen Screen
        {
            get { return GuiScreen.ExportView; }
        }

        /// <summary>
        /// The Control of this UserControl.  This is used to add the
        /// UserControl to the GuiController's Parent control.
        /// </summary>
        public UserControl Control
        {
            get { return this; }
        }

        /// <summary>
        /// A description of the UserControl, used by the GuiController.
        /// </summary>
        public string Description
        {
            get { return ResourcesManager.GetString("MASTHEAD_EXPORT_VIEW"); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Fills the list with the updates of the newly selected triplet,
        /// adds a version combobox to rows with several versions and
        /// restores the checks of updates already chosen for this triplet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbTriplets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds currentTriplet from the displayed text using the same delimiter that built
            // it.
            Triplet.TryParse(cbTriplets.SelectedItem.ToString(), TRIPLET_DELIMETER, out currentTriplet);

            // Hosted combos are bound to row indices, so they are cleared together with the rows
            // they sit on.
            lvView.ClearAllControls();
            lvView.Items.Clear();
            // This raises cbSelectAll_CheckedChanged only if the box was checked; by then the list
            // is empty, so no row is toggled.
            cbSelectAll.Checked = false;

            lvView.BeginUpdate();
            // Maps an update Name to its row: the first update with a name creates the row, and
            // later ones only add versions to it.
            Dictionary<string, ListViewItem> dic = new Dictionary<string, ListViewItem>();
            comboDic = new Dictionary<ListViewItem, ComboBox>();
            foreach (TinyUpdate update in source[currentTriplet])
            {
                if (!dic.ContainsKey(update.Name))
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Text = update.Title;
                    lvi.SubItems.Add(update.Id);
                    // Only these three severities add a severity cell.
                    switch (update.Severity)
                    {
                        case SeverityType.Critical: lvi.SubItems.Add(transTexts["TABLE_CRITICAL_TEXT"]); break;
                        case SeverityType.Recommended: lvi.SubItems.Add(transTexts["TABLE_RECOMMENDED_TEXT"]); break;
                        case SeverityType.Optional: lvi.SubItems.Add(transTexts["TABLE_OPTIONAL_TEXT"]); break;
                    }
                    lvi.SubItems.Add(update.Version.ToString());
                    // The row Tag holds all versions of this name; the check and combo handlers
                    // read the updates from it.
                    Dictionary<Version, TinyUpdate> itemDic = new Dictionary<Version, TinyUpdate>();
                    if (!itemDic.ContainsKey(update.Version))
                        itemDic.Add(update.Version, update);
                    lvi.Tag = itemDic;
                    // The flag makes lvView_ItemChecked ignore any check event raised while the
                    // row is added.
                    inserting = true;
                    lvView.Items.Add(lvi);
                    inserting = false;
                    dic.Add(update.Name, lvi);
                }
                else
                {
                    // A later update with a name already seen adds its version to that row instead
                    // of creating a new one.
                    ListViewItem lvi = dic[update.Name];
                    Dictionary<Version, TinyUpdate> versionDic = lvi.Tag as Dictionary<Version, TinyUpdate>;
                    if (!versionDic.ContainsKey(update.Version))
                        versionDic.Add(update.Version, update);
                    // A new combo is built each time another version appears; the older one is
                    // disposed below, so only the last, holding every version, remains. Example:
                    // three versions build two combos and dispose the first.
                    ComboBox cb = lvView.CreateComboBox(lvi.Index, 3);
                    cb.Tag = lvi;
                    cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
                    List<Version> versions = new List<Version>(versionDic.Keys);
                    ReverseVersionComparer comparer = new ReverseVersionComparer();
                    // The default choice at index 0 is the first version in ReverseVersionComparer
                    // order.
                    versions.Sort(comparer);
                    cb.Items.AddRange(versions.ToArray());
                    // This fires cb_SelectedIndexChanged, but the new row is not checked yet, so
                    // result is not touched.
                    cb.SelectedIndex = 0;
                    if (comboDic.ContainsKey(lvi))
                    {
                        comboDic[lvi].Dispose();
                        comboDic.Remove(lvi);
                    }
                    comboDic.Add(lvi, cb);
                }
            }
            // Combos are placed only after the loop, once per row, in column 3.
            foreach (KeyValuePair<ListViewItem, ComboBox> kv in comboDic)
            {
                lvView.AddControlToCell(kv.Value, kv.Key.Index, 3);
            }
            // Sets the ImageSize height to the height of the first hosted combo.
            if (lvView.ArrControls.Count > 0)
                lvView.ImageSize = new Size(16, (lvView.ArrControls[0] as ComboBox).Height);
            // check out any update inside result (this happens when we reload the other config)
            foreach (ListViewItem lvi in lvView.Items)
            {
                // Re-checks rows whose name is already in result, which happens when returning to
                // a triplet chosen before.
                List<TinyUpdate> upds = new List<TinyUpdate>((lvi.Tag as Dictionary<Version, TinyUpdate>).Values);
                // each list has only same ones, so we can go to first one.
                string name = upds[0].Name;
                // At most one entry per name is expected in result, so the first match decides the
                // version.
                foreach (TinyUpdate u in result[currentTriplet])
                {
                    if (u.Name == name)
                    {
                        // Setting the version first leaves the row unchecked, so
                        // cb_SelectedIndexChanged does nothing; checking afterwards runs
                        // lvView_ItemChecked, whose Contains test stops a duplicate entry.
                        if (comboDic.ContainsKey(lvi))
                            comboDic[lvi].SelectedItem = u.Version;
                        lvi.Checked = true;
                        break;
                    }
                }
            }

            // BeginUpdate does not suppress the check events above, so the counter may already
            // have been updated; this call covers triplets with no checked rows.
            SetCounterText();
            lvView.EndUpdate();
        }

        /// <summary>
        /// Handles the version change action in the combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            ListViewItem item = cb.Tag as ListViewItem;
            bool rowChecked = item.Checked;
            // On an unchecked row a version change does not touch result; the chosen version is
            // read when the row gets checked.
            if (rowChecked)
            {
                string version = cb.SelectedItem.ToString();
                List<TinyUpdate> itemUpdatesToCheck = new List<TinyUpdate>((item.Tag as Dictionary<Version, TinyUpdate>).Values);
                List<TinyUpdate> res = result[currentTriplet];
                List<TinyUpdate> deleteFromRes = new List<TinyUpdate>();
                // the first item in the list should be the one with the same name (thats our item id)
                string beginName = itemUpdatesToCheck[0].Name;
                // Builds a new list that keeps every entry of another name, dropping any version
                // of this row, then adds the newly chosen version. Example: result A v1, B v2;
                // switching row B to v3 gives A v1, B v3.
                foreach (TinyUpdate tiu in res)
                {
                    if (tiu.Name != beginName)
                        deleteFromRes.Add(tiu);
                }
                foreach (TinyUpdate tiu in itemUpdatesToCheck)
                {
                    // Versions are compared by their string form against the combo item text.
                    if (tiu.Version.ToString() == version)
                        if (!deleteFromRes.Contains(tiu))
                            deleteFromRes.Add(tiu);
                }
                // Replaces the list object held for the current triplet rather than editing it in
                // place.
                result[currentTriplet] = deleteFromRes;
                SetCounterText();
            }
        }

        /// <summary>
        /// Handles the change of the checkbox for selecting all.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // While set, lvView_ItemChecked skips its counter and select-all updates during the
            // loops below; this handler updates them once at the end.
            sachecked = true;
            // listchecked is set when lvView_ItemChecked changes the box to mirror the rows; then
            // rows must not be toggled. Example: unchecking one row sets the box false, and
            // without this guard every row would be unchecked.
            if (!listchecked)
            {
                if (cbSelectAll.Checked)
                {
                    foreach (ListViewItem item in lvView.Items)
                    {
                        item.Checked = true;
                    }
                }
                else
                {
                    foreach (ListViewItem item in lvView.Items)
                    {
                        item.Checked = false;
                    }
                }
            }
            SetCounterText();
            btnFinish.Enabled = IsAnyUpdateSelected();
            sachecked = false;
        }

        /// <summary>
        /// Selects/Deselects updates from element list of current triplet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Marks that any select-all change made below comes from the list.
            listchecked = true;
            // Checks raised while rows are added in lbTriplets_SelectedIndexChanged are ignored.
            if (!inserting)
            {
                ListViewItem item = e.Item;
                bool check = item.Checked;
                ComboBox cb = null;
                // Single-version rows have no combo entry; the indexer then throws, the exception
                // is swallowed and cb stays null.
                try
                {
                    cb = comboDic[item];
                }
                catch { }
                // get all available updates based on this row only
                List<TinyUpdate> itemUpdatesToCheck = new List<TinyUpdate>((item.Tag as Dictionary<Version, TinyUpdate>).Values);
                List<TinyUpdate> res = result[currentTriplet];
                if (cb != null)
                {
                    // Only the update whose version text equals the combo selection is added or
                    // removed.
                    string version = cb.SelectedItem.ToString();
                    if (check)
                    {
                        foreach (TinyUpdate tiu in itemUpdatesToCheck)
                        {
                            if (tiu.Version.ToString() == version)
                            {
                                if (!res.Contains(tiu))
                                {
                                    res.Add(tiu);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (TinyUpdate tiu in itemUpdatesToCheck)
                        {
                            if (tiu.Version.ToString() == version)
                            {
                                if (res.Contains(tiu))
                                {
                                    res.Remove(tiu);
                                }
                            }
                        }

                    }
                }
                else
                {
                    // when the dictionary only holds one item, its likely that there is noo comboBox
                    TinyUpdate tiu = itemUpdatesToCheck[0];
                    // A row without a combo uses the first value of its version map.
                    if (check && !res.Contains(tiu))
                        res.Add(tiu);
                    else if (!check && res.Contains(tiu))
                        res.Remove(tiu);
                }
                // set text on screen 
                if (!sachecked)
                {
                    // Skipped while cbSelectAll_CheckedChanged drives the checks, since it updates
                    // once after its loop.
                    SetCounterText();
                    btnFinish.Enabled = IsAnyUpdateSelected();
                    // The select-all box ends checked only when every row is checked.
                    bool select_all = true;
                    foreach (ListViewItem li in lvView.Items)
                    {
                        if (!li.Checked)
                        {
                            select_all = false;
                            break;
                        }
                    }
                    // Fires cbSelectAll_CheckedChanged only if the value differs; listchecked
                    // keeps that handler from toggling rows.
                    cbSelectAll.Checked = select_all;
                }
            }
            listchecked = false;
        }

        /// <summary>
        /// Handles the export button and exports the current updates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Only triplets with at least one chosen update are passed on; each value is the same
            // list object held in result.
            Dictionary<Triplet, List<TinyUpdate>> dic = new Dictionary<Triplet, List<TinyUpdate>>();
            foreach (Triplet t in result.Keys)
            {
                if (result[t].Count != 0)
                    dic.Add(t, result[t]);
            }

            // GuiController receives only the non-empty triplet lists built above.
            GuiController.Instance.ExportUpdates(dic);
        }

        /// <summary>
        /// Handles the cancel button that redirects the user to the seatch systems screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_cancel_Click(object sender, EventArgs e)
        {
            // Go to search screen without exporting anything
            GuiController.Instance.ShowSelectSystemsToSearch();
        }

        /// <summary>
        /// Registered on SizeChanged but does no layout; items are arranged only in OnLoad.
        /// </summary>
        private void ExportView_SizeChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Field initializers run before the constructor body, so the severity texts are ready when
        /// the first triplet is selected there.
        /// </summary>
        private readonly Telrevex.Nls.StringRepository transTexts = ResourcesManager.TranslatedStrings;

        /// <summary>
        /// Arranges the items on screen (event raised by this gui)
        /// </summary>
        private void ArrangeItems()
        {
            // Places the heading 10 pixels below the image; the value Tools.ArrangeItem returns is
            // added to the running Y.
            int currentY = pbImage.Height + 10;
            currentY = currentY + Tools.ArrangeItem(lbHeading, currentY, 0);
            // EN, CHS, JP, DE and FR get fixed button sizes; any other language measures the
            // button text.
            if (NlsResources.Instance.ActiveLanguage == "EN" ||
                NlsResources.Instance.ActiveLanguage == "CHS")
            {
                btnFinish.Size = new Size(69, 28);
                btnCancel.Size = new Size(71, 28);
            }
            else if (NlsResources.Instance.ActiveLanguage == "JP" ||
                NlsResources.Instance.ActiveLanguage == "DE" ||
                NlsResources.Instance.ActiveLanguage == "FR")
            {
                btnFinish.Size = new Size(85, 28);
                btnCancel.Size = new Size(80, 28);
            }
            else
            {
                btnFinish.Size = Tools.GetLineSize(btnFinish);
                btnCancel.Size = Tools.GetLineSize(btnCancel);
            }
            // Right-aligns the buttons with a 10 pixel gap. Example: Width 600 with EN sizes 69
            // and 71 gives x = 450, finish at 450 and cancel at 529, ending at 600.
            int x = Width - btnCancel.Width - btnFinish.Width - 10;
            // Both buttons sit on the bottom edge of the control.
            currentY = Height - btnCancel.Height;
            btnFinish.Location = new Point(x, currentY);
            btnCancel.Location = new Point(x + btnFinish.Width + 10, currentY);

            lb_triplet.Size = Tools.GetOptimumSize(lb_triplet);
            // The triplet combo starts right after the measured label text, on the same Y.
            cbTriplets.Location = new Point(lb_triplet.Location.X + Tools.GetLineSize(lb_triplet.Text, lb_triplet.Font).Width, lb_triplet.Location.Y);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; child controls are left to
            // base.Dispose.
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportView));
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lbCounter = new System.Windows.Forms.Label();
            this.lb_triplet = new System.Windows.Forms.Label();
            this.btnCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.btnFinish = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.cbSelectAll = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
            this.cbTriplets = new Velnelix.Gui.CustomControls.VelnelixComboBox();
            this.lvView = new Velnelix.Gui.CustomControls.VelnelixListViewEx();
            this.clTitle = new System.Windows.Forms.ColumnHeader();
            this.clID = new System.Windows.Forms.ColumnHeader();
            this.clSeverity = new System.Windows.Forms.ColumnHeader();
            this.clVersion = new System.Windows.Forms.ColumnHeader();
            this.lbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(150, 30);
            this.pbImage.TabIndex = 0;
            this.pbImage.TabStop = false;
            // 
            // lbCounter
            // 
            this.lbCounter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lbCounter.Location = new System.Drawing.Point(185, 110);
            this.lbCounter.MaximumSize = new System.Drawing.Size(410, 20);
            this.lbCounter.MinimumSize = new System.Drawing.Size(410, 20);
            this.lbCounter.Name = "lbCounter";
            this.lbCounter.Size = new System.Drawing.Size(410, 20);
            this.lbCounter.TabIndex = 3;
            this.lbCounter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lb_triplet
            // 
            this.lb_triplet.AutoSize = true;
            this.lb_triplet.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lb_triplet.Location = new System.Drawing.Point(5, 79);
            this.lb_triplet.Name = "lb_triplet";
            this.lb_triplet.Size = new System.Drawing.Size(159, 15);
            this.lb_triplet.TabIndex = 10;
            this.lb_triplet.Text = "Select System Configuration:";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnCancel.Location = new System.Drawing.Point(503, 415);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.bt_cancel_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.Enabled = false;
            this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFinish.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnFinish.Location = new System.Drawing.Point(411, 415);
            this.btnFinish.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(89, 23);
            this.btnFinish.TabIndex = 4;
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbSelectAll.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.cbSelectAll.Location = new System.Drawing.Point(4, 110);
            this.cbSelectAll.MaximumSize = new System.Drawing.Size(180, 20);
            this.cbSelectAll.MinimumSize = new System.Drawing.Size(180, 20);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(180, 20);
            this.cbSelectAll.TabIndex = 2;
            this.cbSelectAll.Text = "Select All";
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.CheckedChanged += new System.EventHandler(this.cbSelectAll_CheckedChanged);
            // 
            // cbTriplets
            // 
            this.cbTriplets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriplets.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.cbTriplets.Location = new System.Drawing.Point(222, 76);
            this.cbTriplets.Name = "cbTriplets";
            this.cbTriplets.Size = new System.Drawing.Size(319, 23);
            this.cbTriplets.TabIndex = 1;
            this.cbTriplets.SelectedIndexChanged += new System.EventHandler(this.lbTriplets_SelectedIndexChanged);
            // 
            // lvView
            // 
            this.lvView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvView.ArrControls = ((System.Collections.ArrayList)(resources.GetObject("lvView.ArrControls")));
            this.lvView.CheckBoxes = true;
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clTitle,
            this.clID,
            this.clSeverity,
            this.clVersion});
            this.lvView.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lvView.FullRowSelect = true;
            this.lvView.GridLines = true;
            this.lvView.ImageSize = new System.Drawing.Size(1, 16);
            this.lvView.Location = new System.Drawing.Point(0, 133);
            this.lvView.Margin = new System.Windows.Forms.Padding(0);
            this.lvView.MultiSelect = false;
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(595, 281);
            this.lvView.SorterEnable = true;
            this.lvView.TabIndex = 3;
            this.lvView.UseCompatibleStateImageBehavior = false;
            this.lvView.View = System.Windows.Forms.View.Details;
            this.lvView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvView_ItemChecked);
            // 
            // clTitle
            // 
            this.clTitle.Text = "";
            this.clTitle.Width = 200;
            // 
            // clID
            // 
            this.clID.Text = "";
            this.clID.Width = 70;
            // 
            // clSeverity
            // 
            this.clSeverity.Text = "";
            this.clSeverity.Width = 80;
            // 
            // clVersion
            // 
            this.clVersion.Text = "";
            this.clVersion.Width = 80;
            // 
            // lbHeading
            // 
            this.lbHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbHeading.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.lbHeading.Location = new System.Drawing.Point(5, 33);
            this.lbHeading.Name = "lbHeading";
            this.lbHeading.Size = new System.Drawing.Size(590, 30);
            this.lbHeading.TabIndex = 10;
            // 
            // ExportView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lb_triplet);
            this.Controls.Add(this.lbCounter);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.cbTriplets);
            this.Controls.Add(this.lvView);
            this.Controls.Add(this.lbHeading);
            this.Controls.Add(this.pbImage);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.Name = "ExportView";
            this.Size = new System.Drawing.Size(600, 450);
            this.VisibleChanged += new System.EventHandler(this.ExportView_VisibleChanged);
            this.SizeChanged += new System.EventHandler(this.ExportView_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Controls created in InitializeComponent; lvView is the list view that hosts the per-row
        /// version combos.
        /// </summary>
        private PictureBox pbImage;
        private VelnelixLabel lbHeading;
        private VelnelixButton btnFinish;
        private Label lbCounter;
        private VelnelixCheckBox cbSelectAll;
        private VelnelixListViewEx lvView;
        private ColumnHeader clTitle;
        private ColumnHeader clID;
        private ColumnHeader clSeverity;
        private ColumnHeader clVersion;
        private VelnelixComboBox cbTriplets;
        private Label lb_triplet;
        private VelnelixButton btnCancel;
        #endregion
    }
}
