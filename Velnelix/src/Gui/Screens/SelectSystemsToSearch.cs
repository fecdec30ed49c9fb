/*
 * Lets the user choose which of the systems held by GuiController to search, then moves on to the
 * repository query with the checked ones. Each list row carries its Triplet in Tag. FillTable
 * rebuilds the rows from GuiController.Instance.Systems and re-checks any Triplet remembered in
 * alSelectTriplet. Add and Remove change that shared array through GuiController and then refill
 * the table. Meanwhile listView_ItemCheck keeps a running count of checks, which drives the Next
 * button and the Select all box. adjustComponets recomputes the layout on construction and on
 * every size change, with a guard against re-entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using Velnelix.Beans;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Velnelix.SettingsManager;

using Telrevex.Log;
using Telrevex.Nls;


namespace Velnelix.Gui.Screens
{
   public class SelectSystemsToSearch : UserControl,IScreen
   {
       private ILogger log = LogManager.Logger;
       private string[] searchCriteria = new string[4];
       /// <summary>
       /// Triplets the user has checked, kept across FillTable rebuilds so a refill restores their
       /// checks. Only listView_ItemCheck adds or removes entries.
       /// </summary>
       private List<Triplet> alSelectTriplet = new List<Triplet>();
       public SelectSystemsToSearch()
       {
           log.Information("Initiliaze SelectSystemsToSearch Screen");
           InitializeComponent();
           // Runs after InitializeComponent because it sets fonts, texts and sizes on the controls
           // created there, then lays them out and fills the list.
           postInitialize();
       }

       /// <summary>
       /// Clean up any resources being used.
       /// </summary>
       protected override void Dispose(bool disposing)
       {
           if (disposing && (components != null))
           {
               components.Dispose();
           }
           base.Dispose(disposing);
       }

       #region Component Designer generated code
       private void InitializeComponent()
       {
           this.main = new System.Windows.Forms.Panel();
           this.pbStepsImage = new System.Windows.Forms.PictureBox();
           this.tlbHelpText = new Velnelix.Gui.CustomControls.VelnelixLabel();
           this.tckbSelectAll = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
           this.tbtRemove = new Velnelix.Gui.CustomControls.VelnelixButton();
           this.tbtAdd = new Velnelix.Gui.CustomControls.VelnelixButton();
           this.tbtNext = new Velnelix.Gui.CustomControls.VelnelixButton();
           this.listView = new Velnelix.Gui.CustomControls.VelnelixListView();
           this.columnHeader = new System.Windows.Forms.ColumnHeader();
           this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
           this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
           this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
           this.main.SuspendLayout();
           this.SuspendLayout();

           this.main.Anchor = (((System.Windows.Forms.AnchorStyles.Top 
               | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)); 
            this.main.Controls.Add(this.pbStepsImage);
            this.main.Controls.Add(this.tlbHelpText);
            this.main.Controls.Add(this.tckbSelectAll);
            this.main.Controls.Add(this.listView);
            this.main.Controls.Add(this.tbtRemove);
            this.main.Controls.Add(this.tbtAdd);
            this.main.Controls.Add(this.tbtNext);
            
            this.main.Location = new System.Drawing.Point(0, 0);
            this.main.Name = "main";
            this.main.Size = new System.Drawing.Size(505, 392);

            this.pbStepsImage.Location = new System.Drawing.Point(0, 0);
            this.pbStepsImage.Name = "pbStepsImage";

            this.pbStepsImage.Size = new System.Drawing.Size(256, 45);
            this.pbStepsImage.TabStop = false;

            // tlbHelpText
            this.tlbHelpText.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                                       | System.Windows.Forms.AnchorStyles.Right);
            this.tlbHelpText.Location = new System.Drawing.Point(0, 48);
            this.tlbHelpText.Name = "tlbHelpText";

            this.tlbHelpText.Size = new System.Drawing.Size(496, 80);

            // tckbSelectAll
            this.tckbSelectAll.Location = new System.Drawing.Point(0, 136);
            this.tckbSelectAll.Name = "tckbSelectAll";
            this.tckbSelectAll.Size = new System.Drawing.Size(86, 16);
            this.tckbSelectAll.TabIndex = 0;
            this.tckbSelectAll.Text = "Select all";
            this.tckbSelectAll.Click += new EventHandler(tckbSelectAll_Click);

            // listView1
            this.listView.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
               | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));  
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader,
                this.columnHeader1,
                this.columnHeader2});
            this.listView.Location = new System.Drawing.Point(0, 24);
            this.listView.Name = "listView1";
            this.listView.Size = new System.Drawing.Size(400, 196);
            this.listView.TabIndex = 1;          
            this.listView.ItemCheck += new ItemCheckEventHandler(listView_ItemCheck);
            
            // columnHeader
            this.columnHeader.Text = "";
            this.columnHeader.Width = 20;

            // columnHeader1
            this.columnHeader1.Text = ResourcesManager.TranslatedStrings.GetString("ASTS_SYSTEM");
            this.columnHeader1.Width = 115;

            // columnHeader2
            this.columnHeader2.Text = ResourcesManager.TranslatedStrings.GetString("OPERATING_SYSTEM_TEXT");
            this.columnHeader2.Width = 161;

            // columnHeader3
            this.columnHeader3.Text = ResourcesManager.TranslatedStrings.GetString("LANGUAGE");
            this.columnHeader3.Width = 161;

            // tbtRemove
            this.tbtRemove.Location = new System.Drawing.Point(96, 370);
            this.tbtRemove.Name = "tbtRemove";
            this.tbtRemove.TabIndex = 3;
            this.tbtRemove.Text = "Remove";
            this.tbtRemove.Click += new EventHandler(tbtRemove_Click);

            // tbtAdd
            this.tbtAdd.Location = new System.Drawing.Point(0, 370);
            this.tbtAdd.Name = "tbtAdd";
            this.tbtAdd.TabIndex = 2;
            this.tbtAdd.Text = "Add";
            this.tbtAdd.Click += new EventHandler(tbtAdd_Click);

            // tbtNext
            this.tbtNext.Location = new System.Drawing.Point(416, 370);
            this.tbtNext.Name = "tbtNext";
            this.tbtNext.TabIndex = 4;
            this.tbtNext.Text = "Next";
            this.tbtNext.Enabled = false;
            this.tbtNext.Click += new EventHandler(tbtNext_Click);

            this.AutoScroll = true;
            this.CausesValidation = false;
            this.Controls.Add(this.main);
            this.Name = "SelectSystemsToSearch";
            this.Size = new System.Drawing.Size(505, 400);
            this.SizeChanged += new EventHandler(SelectSystemsToSearch_SizeChanged);

           this.main.ResumeLayout(false);
           this.ResumeLayout(false);
       }

       private System.Windows.Forms.PictureBox pbStepsImage;
       private System.Windows.Forms.Panel main;
       private Velnelix.Gui.CustomControls.VelnelixLabel tlbHelpText;
       private Velnelix.Gui.CustomControls.VelnelixCheckBox tckbSelectAll;
       private Velnelix.Gui.CustomControls.VelnelixButton tbtAdd;
       private Velnelix.Gui.CustomControls.VelnelixButton tbtRemove;
       private Velnelix.Gui.CustomControls.VelnelixButton tbtNext;
       public Velnelix.Gui.CustomControls.VelnelixListView listView;
       private System.Windows.Forms.ColumnHeader columnHeader;
       private System.Windows.Forms.ColumnHeader columnHeader1;
       private System.Windows.Forms.ColumnHeader columnHeader2;
       private System.Windows.Forms.ColumnHeader columnHeader3;
       private System.ComponentModel.Container components = null;
        #endregion


        #region Event Handlers


      
        /// <summary>
        /// Follows the box's state after the click: if the box is checked, every row is checked; if
        /// it is unchecked, every row is cleared.
        /// </summary>
        void tckbSelectAll_Click(object sender, EventArgs e)
        {
            if (tckbSelectAll.Checked)
            {
                log.Information("SelectAll at SelectSystemsToSearch");
                this.listView.CheckAll();
            }
            else
            {
                log.Information("UnSelectAll at SelectSystemsToSearch");
                this.listView.UncheckAll();
            }
        }

        #endregion

        #region IScreen - Implementation

        /// <summary>
        /// Screen Identifier
        /// Belirlenen sınıfı tanımak için kullanılan Type
        /// </summary>
        public GuiScreen Screen { get { return GuiScreen.SelectSystemsToSearch; } }

        /// <summary>
        /// Screen is a control of Screen implements IScreen but it is Useless
        /// Sadece IScreen implementasyonu yapan Screen sınıfı UserControl’dur. Ama kullanımı gereksiz!
        /// </summary>
        public UserControl Control { get { return this; } }
        /// <summary>
        /// Description used for breadCrumb
        /// Kullanıca bulunduğu ekranın ne olduğu mesajı
        /// </summary>
        public String Description { get { return ResourcesManager.TranslatedStrings.GetString("NP_GET_NEW_PACKAGES_TEXT"); } }

        #endregion


        #region Load and Translate GUI strings

        private void postInitialize()
        {
            log.Information("Postinitiliaze SelectSystemsToSearch Screen");
            this.tlbHelpText.Font = ResourcesManager.PlainFont;
            this.tckbSelectAll.Font = ResourcesManager.PlainFont;
            this.tbtAdd.Font = ResourcesManager.PlainFont;
            this.tbtRemove.Font = ResourcesManager.PlainFont;
            this.tbtNext.Font = ResourcesManager.PlainFont;
            this.tbtAdd.Text = ResourcesManager.TranslatedStrings.GetString("ADD_TEXT");
            this.tbtRemove.Text = ResourcesManager.TranslatedStrings.GetString("REMOVE_TEXT");
            this.tbtNext.Text = ResourcesManager.TranslatedStrings.GetString("NEXT_TEXT");
            this.tckbSelectAll.Text = ResourcesManager.TranslatedStrings.GetString("SSTS_SELECT_ALL");
            this.tlbHelpText.Text = ResourcesManager.TranslatedStrings.GetString("SSTS_STEP_DESC") + "\n\n" +
                ResourcesManager.TranslatedStrings.GetString("SSTS_ACTION_DESC");

            //Size of the buttons
            this.tckbSelectAll.Size = Tools.GetLineSize(tckbSelectAll);
            // Buttons are sized before adjustComponets runs, because the layout places Remove from
            // the width of Add and places Next from its own width and height.
            this.tbtAdd.Size = Tools.GetLineSize(tbtAdd);
            this.tbtRemove.Size = Tools.GetLineSize(tbtRemove);
            this.tbtNext.Size = Tools.GetLineSize(tbtNext);

            //Arrange Components
            this.adjustComponets();

            //Fill Table
            this.FillTable();

            //Step Icon
            this.pbStepsImage.Image = ResourcesManager.Step1Of3;
            // Sorts by column 1, the system column, after FillTable has added the rows.
            this.listView.SortByColumn(1);
        }

        #region Variables

        /// <summary>
        /// Set while adjustComponets runs. Changing this.Size inside that method raises
        /// SizeChanged, which calls adjustComponets again; this flag makes the nested call skip the
        /// layout.
        /// </summary>
        private bool resizing;
        /// <summary>
        /// Running count of checked rows. listView_ItemCheck adjusts it, and Add and Remove reset
        /// it to CheckedItems.Count. It drives the Next button and the Select all box.
        /// </summary>
        private int number;

        #endregion
        /// <summary>
        /// this method is used to adjust the components
        /// </summary>

        private void adjustComponets()
        {
            if (!resizing)
            {
                resizing = true;
           
                int widthX = 0;
                int heightY = 0;
                
                // A control larger than 557 by 438 that has a parent is shrunk to the parent's
                // size minus 40 in each dimension. This assignment raises SizeChanged, which the
                // resizing flag absorbs.
                if ((this.Size.Width > 557) && (this.Size.Height > 438) && (this.Parent != null))
                this.Size = new Size(this.Parent.Size.Width - 40, this.Parent.Size.Height - 40);
                
                this.main.Size = this.Size;

                log.Information("Adjusting Components");

                // main has just been made as tall as the control, so the Next position computed
                // below is measured from the control's bottom.
                this.main.Size = new Size(this.Width, this.main.Height);

                //pbStepsImage
                heightY = pbStepsImage.Height + pbStepsImage.Location.Y;

                // Items are stacked top to bottom in this order: step image, help text (with the
                // gap handled by ArrangeItem), Select all box, then the list. heightY tracks the
                // next free Y.
                heightY += Tools.ArrangeItem(tlbHelpText, heightY, 5);
                this.tckbSelectAll.Location = new System.Drawing.Point(this.tckbSelectAll.Location.X, heightY);
                heightY = this.tckbSelectAll.Height + this.tckbSelectAll.Location.Y;
                // The list gets a provisional height here. The preHeight correction below adjusts
                // it so the button row ends 5 px above the control's bottom.
                this.listView.Size = new Size(this.Width-16, this.Height - 50);
                this.listView.Location = new System.Drawing.Point(this.listView.Location.X, heightY);
                heightY = this.listView.Height + this.listView.Location.Y+5;
                // The three text columns share the list width minus the check column and 5 px.
                // With a 489 px list that is (489 - 20 - 5) / 3 = 154 each, because integer
                // division drops the remainder.
                this.columnHeader1.Width = (this.listView.Width - this.columnHeader.Width-5) / 3;
                this.columnHeader2.Width = columnHeader1.Width;
                this.columnHeader3.Width = columnHeader1.Width;

                //Last Line components
                tbtAdd.Location = new System.Drawing.Point(this.tbtAdd.Location.X, heightY);
                // Remove sits 10 px right of Add, on the same row.
                widthX = this.tbtAdd.Location.X + this.tbtAdd.Width + 10;
                tbtRemove.Location = new System.Drawing.Point(widthX, heightY);

                // Next is placed 20 px from main's right edge and 5 px above main's bottom.
                widthX = this.main.Width - this.tbtNext.Width - 20;
                heightY = this.main.Height - this.tbtNext.Height - 5;
                this.tbtNext.Location = new System.Drawing.Point(widthX, heightY);

                // main now ends 5 px below the Add row, so preHeight is how far that row must move
                // for main to end at the control's bottom.
                this.main.Size = new Size(this.Width, tbtAdd.Location.Y +tbtAdd.Height+5);

                int preHeight = this.Height - this.main.Height;
                // Example: a 400 px high control, a list at Y 190 with height 350, and 23 px high
                // buttons put Add at 545, make main 573 high and give preHeight -173. The list
                // then shrinks to 177 and all three buttons move to 372, ending at 395, 5 px above
                // the bottom. Next joins the Add row here, replacing its earlier Y.
                if (preHeight != 0)
                {
                    this.listView.Height = this.listView.Height + preHeight;
                    int AddPlaceY = tbtAdd.Location.Y + preHeight;
                    tbtAdd.Location = new System.Drawing.Point(this.tbtAdd.Location.X, AddPlaceY);
                    tbtRemove.Location = new System.Drawing.Point(this.tbtRemove.Location.X, AddPlaceY);
                    tbtNext.Location = new System.Drawing.Point(this.tbtNext.Location.X, AddPlaceY);
             
                }
                // main is restored to the control's full height after its height was used as a
                // measure.
                this.main.Height = this.Height;
                this.ResumeLayout(false);
                log.Information("Adjusted Components successfully");

                resizing = false;
            }
            // Set on every call, including calls that the resizing guard skips.
            this.listView.NonSortableItems = new int[] { 1 };        
        }

        //Fill Table
        private void FillTable()
        {
            // Rows are rebuilt from scratch each time, so checks on the old rows survive only
            // through alSelectTriplet.
            this.listView.Items.Clear();
            // With no systems, Remove and Select all are disabled, their box is cleared and the
            // list stays empty.
            if (GuiController.Instance.Systems.Length != 0)
            {
                tbtRemove.Enabled = true;
                tckbSelectAll.Enabled = true;
                tckbSelectAll.Checked = false;
                Triplet[] systems = GuiController.Instance.Systems;
                ListViewItem[] listItems = new ListViewItem[systems.Length];

                for (int systemCount = 0; systemCount < systems.Length; systemCount++)
                {
                    ListViewItem item = new ListViewItem();
                    // A row starts checked if its Triplet was checked before the rebuild. Contains
                    // compares using the Triplet's Equals.
                    if (alSelectTriplet.Contains(systems[systemCount]))
                        item.Checked = true;
                    item.Tag = systems[systemCount];
                    // The first column stays blank for the check box. The sub items fill the
                    // system and operating system columns.
                    item.SubItems.Add(systems[systemCount].ToSystem());
                    item.SubItems.Add(systems[systemCount].OS);
                    listItems[systemCount] = item;

                }
                this.listView.Items.AddRange(listItems);               
            }
            else
            {
                tbtRemove.Enabled = false;
                tckbSelectAll.Enabled = false;
                tckbSelectAll.Checked = false;
            }
        }

        #endregion

        /// <summary>
        /// Go to Query_Repository_Screen screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtNext_Click(object sender, EventArgs e)
        {
            // There are three outcomes. With no systems at all, or with systems but none checked,
            // a message dialog is shown. Otherwise the checked systems are passed on to
            // QueryRepository.
            if (GuiController.Instance.Systems.Length == 0)
            {
                log.Information("No Systems in the list at SelectSystemsToSearch Screen");
                string msg = ResourcesManager.TranslatedStrings.GetString("UTC_NO_SYSTEMS_1") + Environment.NewLine
                    + Environment.NewLine + ResourcesManager.TranslatedStrings.GetString("UTC_NO_SYSTEMS_2");
                GuiController.Instance.ShowDialogUnableToContinue(msg, 5);

            }
            else if (listView.CheckedItems.Count == 0)
            {
                log.Information("No Selected Systems to continue at SelectSystemsToSearch Screen");
                String msg = ResourcesManager.TranslatedStrings.GetString("UTC_NO_SELECTED_SYSTEMS");
                GuiController.Instance.ShowDialogUnableToContinue(msg, 2);
            }
            else
            {
                log.Information("Closing SelectSystemsToSearch Screen to go to QueryRepository Screen");


                Console.WriteLine("Going to Query Repository");

                // The array allocated here is replaced by the result of ToArray below. Tags are
                // collected in CheckedItems order.
                Triplet[] triplet = new Triplet[listView.CheckedItems.Count];
                ArrayList arrayList = new ArrayList();

                foreach (ListViewItem item in listView.CheckedItems)
                {
                        arrayList.Add(item.Tag);
                }

                triplet = arrayList.ToArray(typeof(Triplet)) as Triplet[];
                GuiController.Instance.QueryRepository(triplet);
            }


         }

        /// <summary>
        /// Adding Systems
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtAdd_Click(object sender, EventArgs e)
        {
            log.Information("Calling AddSystemsToSearch Dialog"); 
            // The refill below reads GuiController.Instance.Systems again after this call returns.
            GuiController.Instance.ShowDialogAddSystemsToSearch();
            //Fill table when add returns.
            this.FillTable();
            // The counter and cached total are resynchronised with the rebuilt list. Select all is
            // checked only when every listed system is checked and the list is not empty.
            number = listView.CheckedItems.Count;
            totalSystemLength = GuiController.Instance.Systems.Length;
            if (number == totalSystemLength && totalSystemLength != 0)
                tckbSelectAll.CheckState = CheckState.Checked;
            else
                tckbSelectAll.CheckState = CheckState.Unchecked;

            // Next follows whether any row is checked after the refill.
            if (listView.CheckedItems == null || listView.CheckedItems.Count == 0)
            {
                this.tbtNext.Enabled = false;
            }
            else
            {
                this.tbtNext.Enabled = true;
            }
        }

        /// <summary>
        /// Removing systems
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtRemove_Click(object sender, EventArgs e)
        {
            // With nothing checked, only a message is shown and the list is left as is.
            if (listView.CheckedItems.Count == 0)
            {
                log.Information("No Selected Systems to remove at SelectSystemsToSearch Screen");
                String msg = ResourcesManager.TranslatedStrings.GetString("UTC_NO_SELECTED_SYSTEMS_TO_REMOVE");
                GuiController.Instance.ShowDialogUnableToContinue(msg, 1);
            }
            else
            {
                bool bShowMessageBox = true;
                DialogResult rsltMsgBox = DialogResult.OK;
                
                // Confirmation is skipped only when the setting equals "NO".
                if (SettingsManager.SettingsManager.Instance.AskBeforeRemove.Equals("NO"))
                {
                    bShowMessageBox = false;
                }

                if (bShowMessageBox)
                {
                    // The confirmation text includes the number of checked rows.
                    String strMsg = ResourcesManager.TranslatedStrings.GetString("MSG_REMOVE1", this.listView.CheckedItems.Count.ToString()) + Environment.NewLine + Environment.NewLine +
                           ResourcesManager.TranslatedStrings.GetString("MSG_REMOVE2");
                    String strCaption = ResourcesManager.ProductNameText;
                    String strTitle = GuiController.Instance.MainFrame.Masthead.Title;
                    rsltMsgBox = Messages.VelnelixMessageBox.RemoveMessage(strMsg, strCaption, strTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                }

                // Removal goes ahead when no confirmation was asked or the user chose OK. Cancel
                // leaves the list untouched.
                if (!bShowMessageBox || rsltMsgBox.Equals(DialogResult.OK))
                {
                    ArrayList arrayList = new ArrayList();
                    // Keeps the Tags of the unchecked rows and writes them back as the new system
                    // array, so every checked row is dropped.
                    foreach (ListViewItem itm in listView.Items)
                    {
                        if (!itm.Checked)
                        {
                            arrayList.Add(itm.Tag);
                        }
                    }

                    GuiController.Instance.Systems = arrayList.ToArray(typeof(Triplet)) as Triplet[];
                    //Fill Table
                    this.FillTable();
                    if (arrayList.Count == 0)
                    {
                        tbtRemove.Enabled = false;
                        tckbSelectAll.Enabled = false;
                    }
                   
                }
                // The counter, total and Select all box are recomputed whether or not rows were
                // removed.
                number = listView.CheckedItems.Count;
                totalSystemLength = GuiController.Instance.Systems.Length;
                if (number == totalSystemLength && totalSystemLength != 0)
                    tckbSelectAll.CheckState = CheckState.Checked;
                else
                    tckbSelectAll.CheckState = CheckState.Unchecked;

            }
          
            // Next is re-evaluated on every path, including the one that only shows the
            // nothing-checked message.
            if (listView.CheckedItems == null || listView.CheckedItems.Count == 0)
            {
                this.tbtNext.Enabled = false;
            }
            else
            {
                this.tbtNext.Enabled = true;
            }
          
        }

        /// <summary>
        /// For Size Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectSystemsToSearch_SizeChanged(object sender, EventArgs e)
        {
            this.adjustComponets();
        }

        /// <summary>
        /// Initialised when the screen is constructed, before the constructor body runs, from the
        /// Systems array at that moment. Add and Remove refresh it.
        /// </summary>
        private int totalSystemLength = GuiController.Instance.Systems.Length;
        /// <summary>
        /// ItemCheck is raised before the row's Checked state changes, so e.NewValue, not the item,
        /// tells a check from an uncheck.
        /// </summary>
        private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
          
            if (e.NewValue == CheckState.Checked)
            {
                Triplet selTriplet = (Triplet)listView.Items[e.Index].Tag;
                // Guarded so each Triplet is recorded at most once.
                if (!alSelectTriplet.Contains(selTriplet))
                {
                    alSelectTriplet.Add(selTriplet);
                }
                // Any check enables Next. Next is disabled only when the count falls to zero or
                // below, and the count is then clamped at zero.
                number++;
                this.tbtNext.Enabled = true;
            }
            else
            {
                Triplet selTriplet = (Triplet)listView.Items[e.Index].Tag;
                if (alSelectTriplet.Contains(selTriplet))
                {
                    alSelectTriplet.Remove(selTriplet);
                }
                number--;
                if (number <= 0)
                {
                    this.tbtNext.Enabled = false;
                    number = 0;

                }
            }
           
            // Example: with 3 systems, the third check brings number to 3 and ticks Select all.
            // Any uncheck afterwards drops it below 3 and clears the box.
            if (number == totalSystemLength && totalSystemLength!=0)
                tckbSelectAll.CheckState = CheckState.Checked;
            else
                tckbSelectAll.CheckState = CheckState.Unchecked;
            return;
            
        }

   }
}
