/*
 * Builds a side navigation pane of link items in two groups, where each leaf item maps to a
 * GuiScreen and carries a Ctrl+letter tooltip. The constructor first runs the designer layout and
 * then initialize, which creates the items, applies translated texts, sizes widths recursively and
 * gives every item one shared height. Clicking a leaf asks the shared GuiController to switch
 * screens, and clicking a parent toggles it open or closed. Selection and expansion state lives in
 * selectedItem and expandedItems, which the items' SelectItem and ExpandItem events update. Up and
 * Down arrows move focus through itemsList in a fixed order, wrapping at both ends.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Telrevex.Nls;
using Telrevex.Log;
using Velnelix.Gui.Util;
using Velnelix.SettingsManager;

namespace Velnelix.Gui
{

    /// <summary>
    /// Summary description for NavigationPane.
    /// </summary>
    public class NavigationPane : System.Windows.Forms.UserControl
    {
        #region Constants

        /// <summary>
        /// Tooltip prefix only; no key handling is done here. For example, "Ctrl" + "+" + "G" gives
        /// the tooltip text "Ctrl+G".
        /// </summary>
        private const string HotKey = "Ctrl";
        private const string HotKeySeparator = "+";

        #endregion

        #region Variables

        /// <summary>
        /// Running maximum of item heights found by adjustItemWidth, starting at 0, then applied to
        /// every item in itemsList so all rows match.
        /// </summary>
        private int itemHeight;
        /// <summary>
        /// Flat list of all ten items set in createItems; its order drives arrow-key navigation and
        /// differs from the on-screen order.
        /// </summary>
        private ArrayList itemsList;
        /// <summary>
        /// Last item that raised SelectItem; null until the first selection.
        /// </summary>
        private NavigationItem selectedItem;
        private NavigationItem niGetNewPackages;
        private NavigationItem niManageRepository;
        private NavigationItem niPackageView;
        private NavigationItem niImportPackages;
        private NavigationItem niExportUpdates;
        private NavigationItem niCreateReport;
        private NavigationItem niScheduleUpdates;
        private NavigationItem niModifySettings;
        private NavigationItem niViewHistory;
        private NavigationItem niHiddenPackageView;
        /// <summary>
        /// Group 1 holds the repository parent and the get-new-packages item; group 2 holds the
        /// options items.
        /// </summary>
        private NavigationItemGroup navigationItemGroup1;
        private NavigationItemGroup navigationItemGroup2;
        private System.ComponentModel.Container components = null;
        private ILogger logger = Velnelix.Log.LogManager.Logger;
        private StringRepository transTexts = ResourcesManager.TranslatedStrings;
        /// <summary>
        /// These three fields are read from singletons at construction; the controller can be
        /// replaced later through the Controller property.
        /// </summary>
        private GuiController controller = GuiController.Instance;

        /// <summary>
        /// Parent items currently expanded, added and removed by item_ExpandItem and pruned by
        /// closeNoParentItems.
        /// </summary>
        private ArrayList expandedItems = new ArrayList();

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run before initialize, because initialize assigns Items and
        /// Title on the groups that InitializeComponent creates.
        /// </summary>
        public NavigationPane()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Programmer's initializations
            //
            initialize();
        }

        #endregion

        #region Destructors

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container; the base class then disposes
            // the child controls.
            if (disposing) 
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.navigationItemGroup1 = new Velnelix.Gui.CustomControls.NavigationItemGroup();
            this.navigationItemGroup2 = new Velnelix.Gui.CustomControls.NavigationItemGroup();
            this.SuspendLayout();
            // 
            // navigationItemGroup1
            // 
            this.navigationItemGroup1.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationItemGroup1.DockPadding.Left = 10;
            this.navigationItemGroup1.Items = new Velnelix.Gui.CustomControls.NavigationItem[0];
            this.navigationItemGroup1.Location = new System.Drawing.Point(0, 0);
            this.navigationItemGroup1.Name = "navigationItemGroup1";
            this.navigationItemGroup1.Size = new System.Drawing.Size(116, 104);
            this.navigationItemGroup1.TabIndex = 1;
            this.navigationItemGroup1.Title = "";
            // 
            // navigationItemGroup2
            // 
            this.navigationItemGroup2.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationItemGroup2.DockPadding.Left = 10;
            this.navigationItemGroup2.DockPadding.Top = 10;
            this.navigationItemGroup2.Items = new Velnelix.Gui.CustomControls.NavigationItem[0];
            this.navigationItemGroup2.Location = new System.Drawing.Point(0, 104);
            this.navigationItemGroup2.Name = "navigationItemGroup2";
            this.navigationItemGroup2.Size = new System.Drawing.Size(116, 300);
            this.navigationItemGroup2.TabIndex = 2;
            this.navigationItemGroup2.Title = "<Options>";

            // 
            // NavigationPane
            // 
            this.AutoScroll = true;
            this.Controls.Add(navigationItemGroup2);
            this.Controls.Add(navigationItemGroup1);
            this.Name = "NavigationPane";
            this.Size = new System.Drawing.Size(116, 450);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties

        /** GuiController */
        public GuiController Controller
        {
            get
            {
                return controller;
            }
            set
            {
                this.controller = value;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for selecting Systems */
        public NavigationItem GetNewPackages
        {
            // Each of these item properties returns an item created in createItems, so they are
            // set as soon as the constructor returns.
            get
            {
                return this.niGetNewPackages;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for manage the repository directory*/
        public NavigationItem ManageRepository
        {
            get
            {
                return this.niManageRepository;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for viewing packages*/
        public NavigationItem PackageView
        {
            get
            {
                return this.niPackageView;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for importing packages*/
        public NavigationItem ImportPackages
        {
            get
            {
                return this.niImportPackages;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for exporting packages*/
        public NavigationItem ExportUpdates
        {
            get
            {
                return this.niExportUpdates;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for Creating Reports*/
        public NavigationItem CreateReport
        {
            get
            {
                return this.niCreateReport;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for scheduling updates*/
        public NavigationItem ScheduleUpdates
        {
            get
            {
                return this.niScheduleUpdates;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for modifying settings*/
        public NavigationItem ModifySettings
        {
            get
            {
                return this.niModifySettings;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for viewing the application history */
        public NavigationItem ViewHistory
        {
            get
            {
                return this.niViewHistory;
            }
        }

        /** this in the NavigationItem that allow to change on the screen for restoring hidden packages */
        public NavigationItem HiddenPackageView
        {
            get
            {
                return this.niHiddenPackageView;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Items must exist and be attached to their parents before adjustItems runs, since sizing
        /// recurses through Items; group heights are adjusted last so they fit the sized items.
        /// </summary>
        private void initialize()
        {
            createItems();
            setComponentsTexts();
            adjustItems();

            // Adjust Group heights
            this.navigationItemGroup1.AdjustComponentHeight();
            this.navigationItemGroup2.AdjustComponentHeight();
        }

        /** Set the NavigationPane texts */
        private void setComponentsTexts()
        {
            // Replaces the "<Options>" placeholder title set by the designer.
            this.navigationItemGroup2.Title = transTexts["NP_OPTIONS_TEXT"];
        }

        private void createItems()
        {
            niGetNewPackages = new Velnelix.Gui.CustomControls.NavigationItem();
            niManageRepository = new Velnelix.Gui.CustomControls.NavigationItem();
            niPackageView = new Velnelix.Gui.CustomControls.NavigationItem();
            niImportPackages = new Velnelix.Gui.CustomControls.NavigationItem();
            niExportUpdates = new Velnelix.Gui.CustomControls.NavigationItem();
            niCreateReport = new Velnelix.Gui.CustomControls.NavigationItem();
            niScheduleUpdates = new Velnelix.Gui.CustomControls.NavigationItem();
            niModifySettings = new Velnelix.Gui.CustomControls.NavigationItem();
            niViewHistory = new Velnelix.Gui.CustomControls.NavigationItem();
            niHiddenPackageView = new Velnelix.Gui.CustomControls.NavigationItem();

            // Position i in this array pairs with position i in the texts array below, so
            // reordering one requires reordering the other; this array also becomes itemsList.
            NavigationItem[] items = new NavigationItem[] {
                                    niGetNewPackages, niManageRepository, niPackageView,
                                    niCreateReport, niImportPackages, niExportUpdates, 
                                    niScheduleUpdates, niHiddenPackageView, niModifySettings, niViewHistory};

            this.itemsList = new ArrayList(items);

            // This local hides the field of the same name and reads the same repository.
            StringRepository transTexts = ResourcesManager.TranslatedStrings;

            string[] texts = new string[]{transTexts["NP_GET_NEW_PACKAGES_TEXT"], transTexts["NP_MANAGE_REPOSITORY_TEXT"], transTexts["NP_PACKAGE_VIEW_TEXT"],
                    transTexts["NP_CREATE_REPORT_TEXT"], transTexts["IMPORT_PACKAGES_TEXT"], 
                    transTexts["NP_EXPORT_UPDATES_TEXT"],transTexts["NP_SCHEDULE_UPDATES_TEXT"], 
                    transTexts["NP_RESTORE_HIDDEN_TEXT"], transTexts["NP_MODIFY_SETTINGS_TEXT"], transTexts["NP_VIEW_DOWNLOAD_HISTORY_TEXT"]};
            // Every item gets its text, a transparent background, and the same four handlers, so
            // all event logic is shared and branches on the sender.
            for (int i = 0; i < items.Length; i++)
            {
                NavigationItem navItem = items[i];
                navItem.LinkText = texts[i];
                navItem.BackColor = Color.Transparent;
                
                navItem.Click += new EventHandler(this.navItem_Click);
                navItem.SelectItem += new EventHandler(this.item_SelectItem);
                navItem.ExpandItem += new EventHandler(this.item_ExpandItem);
                navItem.ArrowPress += new KeyEventHandler(this.item_ArrowPress);
            }
            // niManageRepository gets no Screen or tooltip because it serves only as a parent for
            // four children.
            this.niGetNewPackages.Screen = GuiScreen.SelectSystemsToSearch;
            this.niGetNewPackages.ToolTipText = HotKey + HotKeySeparator+"G";
            this.niPackageView.Screen = GuiScreen.ShowPackages;
            this.niPackageView.ToolTipText = HotKey + HotKeySeparator + "U";
            this.niImportPackages.Screen = GuiScreen.ImportPackages;
            this.niImportPackages.ToolTipText = HotKey + HotKeySeparator + "I";
            this.niExportUpdates.Screen = GuiScreen.ExportUpdates;
            this.niExportUpdates.ToolTipText = HotKey + HotKeySeparator + "X";
            this.niCreateReport.Screen = GuiScreen.CreateReport;
            this.niCreateReport.ToolTipText = HotKey + HotKeySeparator + "R";
            this.niScheduleUpdates.Screen = GuiScreen.ScheduleUpdates;
            this.niScheduleUpdates.ToolTipText = HotKey + HotKeySeparator + "S";
            this.niHiddenPackageView.Screen = GuiScreen.RestoreHidden;
            this.niHiddenPackageView.ToolTipText = HotKey + HotKeySeparator + "H";
            this.niModifySettings.Screen = GuiScreen.ModifySettings;
            this.niModifySettings.ToolTipText = HotKey + HotKeySeparator + "E";
            this.niViewHistory.Screen = GuiScreen.ViewHistory;
            this.niViewHistory.ToolTipText = HotKey + HotKeySeparator + "T";

            // Here is added all children to its parents
            this.niManageRepository.Items = new NavigationItem[] {niExportUpdates, 
                                              niImportPackages,niCreateReport, niPackageView};

            // The group lists only top-level items; the four repository children are reached
            // through niManageRepository.Items.
            navigationItemGroup1.Items = new NavigationItem[] { niManageRepository, niGetNewPackages};
            
            // Starts disabled, so getNextItem skips it during arrow navigation until something
            // enables it.
            niGetNewPackages.Enabled = false;

            // Hide the scheduler on OS versions 5.x or earlier
            if (System.Environment.OSVersion.Version.Major <= 5)
            {
                // Writing the setting on the shared instance means the check below, and the
                // EnabledChanged handler, see HIDE regardless of any stored value.
                SettingsManager.SettingsManager.Instance.SchedulerLock = "HIDE";
            }
            
            // HIDE leaves the schedule item out of group 2 entirely, DISABLE shows it disabled,
            // and any other value shows it enabled; in every case group 2 keeps history, settings
            // and hidden packages.
            if (SettingsManager.SettingsManager.Instance.SchedulerLock.Equals("HIDE")) 
            {
                navigationItemGroup2.Items = new NavigationItem[] {niViewHistory, niModifySettings, niHiddenPackageView};
            }
            else if (SettingsManager.SettingsManager.Instance.SchedulerLock.Equals("DISABLE"))
            {
                this.ScheduleUpdates.Enabled = false;
                // Re-disables the item whenever its Enabled value changes while the lock is
                // DISABLE, so it stays unusable.
                this.ScheduleUpdates.EnabledChanged += new EventHandler(ScheduleUpdates_EnabledChanged);
                navigationItemGroup2.Items = new NavigationItem[] {
                                                      niViewHistory,
                                                      niModifySettings,
                                                      niHiddenPackageView,
                                                      niScheduleUpdates
                                                      };
            }
            else
            {
                navigationItemGroup2.Items = new NavigationItem[] {
                                                      niViewHistory,
                                                      niModifySettings,
                                                      niHiddenPackageView,
                                                      niScheduleUpdates
                                                      };
            }
        }

        /// <summary>
        /// Only top-level items are sized directly; children are reached by recursion. The 10
        /// pixels match the groups' left padding, so with the 116-pixel pane width top-level items
        /// get 106 and repository children get 86.
        /// </summary>
        private void adjustItems()
        {
            NavigationItem[] items = new NavigationItem[] {
                                                             niGetNewPackages, niManageRepository, niScheduleUpdates, 
                                                             niHiddenPackageView, niModifySettings, niViewHistory
                                                         };
            foreach (NavigationItem item in items)
            {
                adjustItemWidth(item, this.Width - 10);
            }

            // All ten items, including a hidden schedule item, receive the tallest height found in
            // the width pass.
            foreach (NavigationItem navItem in this.itemsList)
            {
                navItem.setInitialHeight(this.itemHeight);
            }
        }

        private void adjustItemWidth(NavigationItem item, int width)
        {
            item.AdjustToWidth(width);
            // itemHeight is never reset, so calling this again can only keep or raise the shared
            // height.
            this.itemHeight = item.Height > itemHeight ? item.Height : itemHeight;
            foreach (NavigationItem navItem in item.Items)
            {
                // Each nesting level is 20 pixels narrower than its parent.
                adjustItemWidth(navItem, width - 20);
            }
        }

        /// <summary>
        /// Marks every ancestor of the item as selected, root first, so the branch holding the item
        /// is open.
        /// </summary>
        private void expandParents(NavigationItem item)
        {
            ArrayList parents = new ArrayList();
            fillParentsList(item, parents);

            foreach (NavigationItem navItem in parents)
            {
                navItem.Selected = true;
            }
        }

        /// <summary>
        /// Steps one position at a time, wrapping from the last index to 0 and from 0 to the last,
        /// and returns the first enabled, visible item. At most Count positions are tried. For
        /// example, Up from niGetNewPackages at index 0 lands on niViewHistory at index 9.
        /// </summary>
        private NavigationItem getNextItem(NavigationItem item, bool forward)
        {
            NavigationItem ret = null;
            int current = this.itemsList.IndexOf(item);
            int count = 0;
            do
            {
                current = forward ? current + 1 : current - 1;
                if (current < 0)
                {
                    current = itemsList.Count - 1;
                }
                else if (current == this.itemsList.Count)
                {
                    current = 0;
                }
                ret = (NavigationItem) this.itemsList[current];
                if (ret.Enabled && ret.Visible)
                {
                    // When the item found is the current item's ParentItem, niGetNewPackages is
                    // focused first; the caller then focuses the returned parent.
                    if (object.ReferenceEquals(item.ParentItem, ret))
                    {
                        this.niGetNewPackages.Focus();
                    }
                    return ret;
                }
                count++;
            } while (count < itemsList.Count);
            // If no other item is enabled and visible, the starting item is returned, so the
            // caller simply refocuses it.
            return item;
        }

        /// <summary>
        /// Recurses up through ParentItem, inserting each ancestor at index 0 so the list ends up
        /// ordered from root to direct parent.
        /// </summary>
        private void fillParentsList(NavigationItem item, ArrayList parents)
        {
            if (item.ParentItem != null)
            {
                parents.Insert(0, item.ParentItem);
                fillParentsList(item.ParentItem, parents);
            }
        }
        /// <summary>
        /// Collapses every expanded item that does not contain the given item. Each item is removed
        /// before it is deselected, and i-- keeps the loop on the element that shifted into the
        /// freed slot.
        /// </summary>
        private void closeNoParentItems(NavigationItem item)
        {
            for (int i = 0; i < expandedItems.Count; i++)
            {
                NavigationItem navItem = (NavigationItem) expandedItems[i];
                if (!navItem.ContainsItem(item))
                {
                    expandedItems.Remove(navItem);
                    i--;
                    navItem.Selected = false;
                }
            }
        }


        /// <summary>
        /// For a leaf that is not yet selected, the click switches screens through the controller.
        /// For a parent that does not contain the current selection, the click toggles its
        /// expansion. Clicking a parent that holds the selected item, or an already selected leaf,
        /// does nothing.
        /// </summary>
        private void navItem_Click(object sender, EventArgs e)
        {
            NavigationItem item = (NavigationItem) sender;
            if (!item.Selected && item.Items.Length == 0)
            {
                try
                {
                    // If this setter throws UnavailableScreenException, the next two lines are
                    // skipped, so the item is neither selected nor focused and the previous
                    // selection stays.
                    this.controller.CurrentScreen = item.Screen;
                    ((NavigationItem)sender).Selected = true;
                    ((NavigationItem)sender).Focus();
                }
                catch (UnavailableScreenException ex)
                {
                    // The failure is only logged; the user sees no change.
                    logger.Error("The screen was not changed when the user clicked the item " + item.LinkText, ex);
                }
            }
            else if (item.Items.Length > 0 && !item.ContainsItem(this.selectedItem))
            {
                item.Selected = !item.Selected;
                item.Focus();
            }
        }

        /// <summary>
        /// Deselects the previously selected item if it is a different one, records the new one,
        /// opens its ancestors and collapses unrelated branches.
        /// </summary>
        private void item_SelectItem(object sender, EventArgs e)
        {
            NavigationItem item = (NavigationItem) sender;
            if (this.selectedItem != null &&  ! this.selectedItem.Equals(item))
            {
                this.selectedItem.Selected = false;
            }
            this.selectedItem = item;
            expandParents(item);
            closeNoParentItems(item);
        }

        /// <summary>
        /// When an item becomes selected (expanded), other expanded items are collapsed unless they
        /// are the item itself, contain it, or contain the current selection; then the item is
        /// recorded as expanded.
        /// </summary>
        private void item_ExpandItem(object sender, EventArgs e)
        {
            NavigationItem item = (NavigationItem)sender;
            if (item.Selected)
            {
                for (int i = 0; i < expandedItems.Count; i++)
                {
                    NavigationItem navItem = (NavigationItem)expandedItems[i];
                    if (!navItem.Equals(item) && !navItem.ContainsItem(item) && !navItem.ContainsItem(this.selectedItem))
                    {
                        expandedItems.Remove(navItem);
                        // Steps back so the element that moved into index i after the removal is
                        // still checked.
                        i--;
                        navItem.Selected = false;
                    }
                }
                expandedItems.Add(item);
            }
            else
            {
                // ArrayList.Remove drops only the first matching entry.
                if (expandedItems.Contains(item))
                {
                    expandedItems.Remove(item);
                }
            }
        }

        private void ScheduleUpdates_EnabledChanged(object sender, EventArgs e)
        {
            // The lock value is re-read on each change, so this has no effect once the lock holds
            // another value.
            if (SettingsManager.SettingsManager.Instance.SchedulerLock.Equals("DISABLE"))
            {
                this.ScheduleUpdates.Enabled = false;
            }
        }

        /// <summary>
        /// Up moves backward and Down moves forward through itemsList; all other keys are ignored.
        /// </summary>
        private void item_ArrowPress(object sender, KeyEventArgs e)
        {
            NavigationItem item = (NavigationItem)sender;
            if (e.KeyCode == Keys.Up)
            {
                item = getNextItem(item, false);
                if (item != null)
                {
                    item.Focus();
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                item = getNextItem(item, true);
                if (item != null)
                {
                    item.Focus();
                }
            }
        }

        #endregion
    }
}
