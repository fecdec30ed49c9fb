/*
 * Provides three WinForms controls. VelnelixListView is a checkbox details list that sorts by a
 * clicked column through its mySorter, flips the order when the same column is clicked again, and
 * draws up/down arrow images in the native column header through SendMessage. VelnelixListViewEx
 * overlays child controls on cells: each control's Name stores its "row_col" cell, the control is
 * kept in arrControls, and a 30 ms timer reads that Name back to hide rows scrolled above the view
 * and to move and resize each control onto its cell. VelnelixLinkLabel applies the plain font and
 * treats the Space key as a click.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Windows;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Velnelix.SettingsManager;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
    #region VelnelixListView
    public class VelnelixListView : System.Windows.Forms.ListView
    {
        /// <summary>
        /// Declared here but not read by any code in this class.
        /// </summary>
        private const int WM_LBUTTONDBLCLK = 0x0203;//double click mouse message;

        #region API
        // Declare Win32 constants.
        public const UInt32 LVM_GETHEADER = 0x1000 + 31;
        /// <summary>
        /// Header message that gives the header control an image list. sortIcon sends it with
        /// imgList's handle, so header image indices refer to imgList's arrows.
        /// </summary>
        public const UInt32 HDM_SETIMAGELIST = 0x1200 + 8;
        /// <summary>
        /// List-view message that updates one column's attributes. The wParam is the column index
        /// and the lParam is a filled LVCOLUMN.
        /// </summary>
        public const UInt32 LVM_SETCOLUMN = 0x1000 + 26;
        /// <summary>
        /// With LVCF_IMAGE, tells LVM_SETCOLUMN to read only the fmt and iImage fields. The other
        /// LVCOLUMN fields are then ignored.
        /// </summary>
        public const UInt32 LVCF_FMT = 0x0001;
        public const UInt32 LVCF_IMAGE = 0x0010;
        public const Int32 LVCFMT_IMAGE = 0x800; // The item displays an image from an image list.

        /// <summary>
        /// Windows message, used to get the header.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);

        /// <summary>
        /// Overload that passes an LVCOLUMN by reference, so the struct is marshaled as a pointer
        /// for LVM_SETCOLUMN.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam, ref LVCOLUMN lParam);

        /// <summary>
        /// Overload that takes a handle as lParam. It is used to hand the image list handle to the
        /// header.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessagePtr(IntPtr hWnd, UInt32 Msg, UInt32 wParam, IntPtr lParam);
        #endregion
        #region struct
        public struct HDITEM
        {
            public Int32 mask;
            public Int32 cxy;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;

            public IntPtr hbm;
            public Int32 cchTextMax;
            public Int32 fmt;
            public Int32 lParam;
            public Int32 iImage;
            public Int32 iOrder;
        }

        /// <summary>
        /// Field order mirrors the native LVCOLUMN layout, because the struct is marshaled by
        /// reference straight into LVM_SETCOLUMN.
        /// </summary>
        public struct LVCOLUMN
        {
            public UInt32 mask;
            public Int32 fmt;
            public Int32 cx;
            public IntPtr pszText;
            public Int32 cchTextMax;
            public Int32 iSubItem;
            public Int32 iImage;
            public Int32 iOrder;
        }
        #endregion

        // Required designer variable.
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Compares items by its SortColumn in its SortOrder. It is installed as ListViewItemSorter
        /// in InitializeComponent, so Sort() uses it.
        /// </summary>
        private mySorter sorter;

        private bool sortEnable = true;
        /// <summary>
        /// Holds zero-based column indices as strings, matched against e.Column.ToString() on each
        /// column click.
        /// </summary>
        private ArrayList nonSortableItems = new ArrayList();

        /// <summary>
        /// Image 0 is the up arrow and image 1 is the down arrow, added in the constructor.
        /// sortIcon picks between them by these indices.
        /// </summary>
        private ImageList imgList = new ImageList();

        public VelnelixListView():base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Files are read from the install directory when the control is built; a missing file
            // makes the read throw and the control is never created. They are read through a
            // stream, because Image.FromFile hands the backslash path to GDI+ unmapped under Mono.
            imgList.Images.Add(Image.FromStream(System.IO.File.OpenRead(SettingsManager.SettingsManager.InstallDirectory + @"resources\NoTranslated\media\arrow-up.gif")));
            // Added second, so it gets index 1, which sortIcon shows for descending order.
            imgList.Images.Add(Image.FromStream(System.IO.File.OpenRead(SettingsManager.SettingsManager.InstallDirectory + @"resources\NoTranslated\media\arrow-down.gif")));
            imgList.ImageSize = new Size(12, 12);
            // The same ImageList is passed to the header in sortIcon.
            LargeImageList = imgList;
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            sorter = new mySorter();
            this.sorter.SortOrder = SortOrder.Ascending;

            this.CheckBoxes = true;
            this.View = System.Windows.Forms.View.Details;
            this.Font = ResourcesManager.PlainFont;
            this.ListViewItemSorter = this.sorter;
            this.FullRowSelect = true;
            this.GridLines = true;
            this.ColumnClick += new ColumnClickEventHandler(VelnelixListView_ColumnClick);
        }

        /// <summary>
        /// Select all items in this listView;
        /// </summary>
        public void CheckAll()
        {
            foreach (ListViewItem item in this.Items)
            {
                if (!item.Checked)
                {
                    item.Checked = true;
                }
            }
        }
        /// <summary>
        /// Unselect all items in this listView;
        /// </summary>
        public void UncheckAll()
        {
            foreach (ListViewItem item in this.Items)
            {                
                if (item.Checked)
                {
                    item.Checked = false;
                }
            }
        }
        /// <summary>
        /// Sort the table by the content of column <index>
        /// </summary>
        public void SortByColumn(int index)
        {
            // Simulates a header click with a null sender. Calling it twice for the same column
            // flips the order, just like clicking twice.
            ColumnClickEventArgs e = new ColumnClickEventArgs(index);
            VelnelixListView_ColumnClick(null, e);
        }

        /// <summary>
        /// Default is true
        /// </summary>
        public bool SorterEnable
        {
            get
            {
                return sortEnable;
            }
            set
            {
                sortEnable = value;
            }
        }
        /// <summary>
        /// Columns in this idx will not be sorted.This idx is 1 based;
        /// </summary>
        public int[] NonSortableItems
        {
            // Takes one-based numbers and stores them zero-based. For example, 2 becomes "1",
            // which blocks sorting on the second column. A null array throws inside the loop, and
            // the empty catch discards it.
            set
            {
                try
                {
                    foreach (int idx in value)
                    {
                        if (!nonSortableItems.Contains(idx.ToString()))
                        {
                            nonSortableItems.Add((idx - 1).ToString());
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The Sorter used in this listView;
        /// </summary>
        public mySorter Sorter
        {
            get
            {
                return sorter;
            }
        }

        private void VelnelixListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Disabled sorting or a listed column returns before the sorter or header icons
            // change.
            if (!this.SorterEnable || (this.nonSortableItems != null && this.nonSortableItems.Contains(e.Column.ToString())))
            {
                return;
            }
            // A repeat click on the sorted column flips Ascending and Descending. With
            // SortOrder.None the click does nothing. A click on a different column keeps the
            // current order and only moves the sort column.
            if (e.Column == this.sorter.SortColumn)
            {
                if (this.sorter.SortOrder == SortOrder.Ascending)
                {
                    this.sorter.SortOrder = SortOrder.Descending;
                }
                else if (this.sorter.SortOrder == SortOrder.Descending)
                {
                    this.sorter.SortOrder = SortOrder.Ascending;
                }
                else
                {
                    return;
                }
            }
            else
            {
                this.sorter.SortColumn = e.Column;
            }
            // Sort() goes through the ListViewItemSorter set in InitializeComponent.
            Sort();
            // Runs after the sorter state is final, so the arrow matches the order just applied.
            this.sortIcon(this, e.Column);
        }

        private void sortIcon(VelnelixListView lst, int ColNum)
        {                                   
                // LVM_GETHEADER returns the handle of the native header control inside this list
                // view. Reading Handle creates the window if it does not exist yet.
                IntPtr hwnd = SendMessage(this.Handle, VelnelixListView.LVM_GETHEADER, 0, 0);
                SendMessagePtr(hwnd, VelnelixListView.HDM_SETIMAGELIST, 0, imgList.Handle);

                // Rewrites every column, not just the clicked one, so the arrow on a previously
                // sorted column is replaced.
                for (int i = 0; i <= this.Columns.Count - 1; i++)
                {
                    LVCOLUMN lvc;
                    lvc.mask = LVCF_FMT | LVCF_IMAGE;
                    lvc.fmt = LVCFMT_IMAGE;

                    if (i == ColNum)
                    {                        
                        // Ascending shows image 0 (the up arrow) and anything else shows image 1
                        // (the down arrow).
                        if (sorter.SortOrder == SortOrder.Ascending)
                        {
                            lvc.iImage = 0;
                        }
                        else
                        {
                            lvc.iImage = 1;
                        }
                    }
                    else
                    {
                        // Columns that are not sorted get index 3, for which imgList holds no
                        // image.
                        lvc.iImage = 3;
                    }

                    // These fields are left at zero because the mask names only the format and the
                    // image.
                    lvc.cchTextMax = 0;
                    lvc.cx = 0;
                    lvc.iOrder = 0;
                    lvc.iSubItem = 0;
                    lvc.pszText = (IntPtr)0;
                    // Sent to the list view given as lst; the header handle was taken from this
                    // control.
                    SendMessage(lst.Handle, LVM_SETCOLUMN, (uint)i, ref lvc);
                }
        }
                                 
    }
    #endregion
   
    #region VelnelixListViewEx
    public class VelnelixListViewEx : VelnelixListView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// A 1×16 image list used as SmallImageList, so each row is at least 16 pixels high while
        /// the image takes almost no width.
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// Holds the cell-bound controls. The timer reads each control's Name to find its cell, so
        /// each entry needs a "row_col" Name.
        /// </summary>
        private System.Collections.ArrayList arrControls;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The header height assumed by GetFirstVisibleRow. It is never measured from the header
        /// itself.
        /// </summary>
        private int columnHeaderHeight = 25;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

               
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public VelnelixListViewEx()        
        {
            InitializeComponent();
            //create imagelist
            imageList = new ImageList();
            imageList.ImageSize = new Size(1, 16);
            SmallImageList = imageList;

            //create timer
            timer = new Timer(this.components);
            timer.Tick += new EventHandler(timer_Tick);

            // Stays off until AddControlToCell first runs. After that it ticks every 30 ms for the
            // life of the control.
            timer.Interval = 30;
            timer.Enabled = false;

            arrControls = new System.Collections.ArrayList();

            
        }

        /// <summary>
        /// Clear All the controls in this listview.
        /// </summary>
        public void ClearAllControls()
        {
            foreach (Control ctrl in arrControls)
            {
                // Disposing a child control also takes it out of this list view's Controls.
                ctrl.Dispose();
            }
            arrControls.Clear();
        }
        #region Public Methods
        /// <summary>
        /// Create a TextBox Control for a certain cell;
        /// </summary>
        public TextBox CreateTextBox(int row, int col)
        {
            TextBox box = new TextBox();
            box.BorderStyle = BorderStyle.Fixed3D;
            box.AutoSize = false;
            // The box is sized to the cell but not added. AddControlToCell must be called to
            // parent it and keep it positioned.
            box.Bounds = this.GetCellRect(row, col);
            
            return box;
        }

        /// <summary>
        /// The size of the items in this listView;
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public Size ImageSize
        {
            get
            {
                return imageList.ImageSize;
            }
            set
            {
                // Writes through SmallImageList, which the constructor set to the same imageList
                // the getter reads.
                SmallImageList.ImageSize = value;
            }
        }
        /// <summary>
        /// Get all controls in this listView.
        /// </summary>
        public ArrayList ArrControls
        {
            get
            {
                return arrControls;
            }
            set
            {
                arrControls = value;
            }
        }

        /// <summary>
        /// Create a PictureBox in Cell[row, col];
        /// </summary>
        public PictureBox CreatePictureBox(int row, int col)
        {
            PictureBox box = new PictureBox();
            box.Bounds = this.GetCellRect(row, col);
            box.BorderStyle = BorderStyle.None;     //no border
            box.SizeMode = PictureBoxSizeMode.CenterImage;    //draw the center;

            return box;

        }
        /// <summary>
        /// Create a ComboBox Box in Cell[row, col];
        /// </summary>
        public ComboBox CreateComboBox(int row, int col)
        {
            ComboBox box = new ComboBox();
            //readonly;
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.FlatStyle = FlatStyle.Flat;
            box.Bounds = this.GetCellRect(row, col);

            // Repaints the combo whenever the timer or a caller resizes it.
            box.Resize += new EventHandler(box_Resize);

            return box;
        }
        /// <summary>
        /// Redraw when box resized
        /// </summary>
        private void box_Resize(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            box.Refresh();
        }

        /// <summary>
        /// Create a CheckBox Box in Cell[row, col];
        /// </summary>
        public CheckBox CreateCheckBox(int row, int col)
        {
            CheckBox box = new CheckBox();
            box.UseVisualStyleBackColor = true;
            box.Bounds = this.GetCellRect(row, col);

            return box;
        }

        /// <summary>
        /// Create a Label Control in Cell[row, col];
        /// </summary>
        public Label CreateLabel(int row, int col)
        {
            Label label = new Label();
            label.Bounds = this.GetCellRect(row, col);

            return label;
        }

        /// <summary>
        /// Return the text of a cell;
        /// </summary>
        public string GetCellText(int row, int col)
        {
            // Column 0 is the item's own text. Out-of-range indices throw from the collections.
            return this.Items[row].SubItems[col].Text;
        }
        /// <summary>
        /// Set the cell's text.
        /// </summary>
        public void SetCellText(int row, int col, string text)
        {
            this.Items[row].SubItems[col].Text = text;
        }

        /// <summary>
        /// Get the Rectangle of a certain cell;
        /// </summary>
        public Rectangle GetCellRect(int row, int col)
        {            
            // Sums the widths of the columns to the left of col. For example, with widths 100 and
            // 80, col 2 starts 180 px in.
            int totalWidth = 0;
            for (int i = 0; i < col; i++)
            {
                totalWidth += this.Columns[i].Width;
            }

            // GetItemRect gives the row's position after scrolling. A row of Left 0, Top 30,
            // Height 17 with col 2 yields a rectangle at (181, 30), one pixel narrower than column
            // 2 and 16 pixels high, which keeps the grid lines visible.
            Rectangle rect = this.GetItemRect(row);
            rect.Location = new Point(totalWidth + rect.Left + 1, rect.Top);
            rect.Width = this.Columns[col].Width - 1;
            rect.Height -= 1;

            return rect;
        }

        public Rectangle GetCellRect(int row, int column, bool needShrink)
        {
            Rectangle rect = GetCellRect(row, column);
            // Shrinking moves the corner by one more pixel and takes one more pixel off each size.
            // Using the example above, the rectangle moves to (182, 31) with a height of 15.
            if (needShrink)
            {
               Point oldP = rect.Location;
               rect.Location = new Point(oldP.X + 1, rect.Location.Y + 1);
               rect.Width -= 1;
               rect.Height -= 1;
            }

            return rect;
        }
        /// <summary>
        /// Attach a control to a listView cell, the ctrl may be 
        /// added or moved;
        /// </summary>
        public void AddControlToCell(Control ctrl, int row, int col)
        {
            if (ctrl != null)
            {
                // Encodes the cell in the Name, for example row 3 and column 2 gives "3_2".
                // ConvertToPoint later parses it back to keep the control on that cell.
                ctrl.Name = row.ToString() + "_" + col.ToString();
                ctrl.Parent = this;
                                
                // Removing before adding keeps one entry per control and moves a re-added control
                // to the end.
                if (arrControls.Contains(ctrl))
                {
                    arrControls.Remove(ctrl);
                }
                arrControls.Add(ctrl);
                
            }

            // Also runs when ctrl is null, so the timer starts even if nothing was attached.
            timer.Enabled = true;            
        }
        #endregion

        /// <summary>
        /// Any exception here, such as a Name with no underscore or no items in the list, is
        /// swallowed, and the loop stops for that tick.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (arrControls != null)
                {
                    foreach (Control ctrl in arrControls)
                    {
                        AutoShowHideControl(ctrl);
                        AutoAdjustControlPos(ctrl);
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Auto Shwo or Hide ctrl
        /// </summary>
        private void AutoShowHideControl(Control ctrl)
        {
            Point loc = ConvertToPoint(ctrl.Name);
            // Rows above the first visible row would otherwise be drawn over the header. Rows
            // below the view stay visible and are clipped by the list.
            if (loc.X < this.GetFirstVisibleRow())
            {
                ctrl.Visible = false;
                return;
            }
            else
            {
                ctrl.Visible = true;
            }
        }

        /// <summary>
        /// X is the row and Y is the column, for example "3_2" gives (3, 2). Missing or non-numeric
        /// parts throw.
        /// </summary>
        private Point ConvertToPoint(string str)
        {
            Point ret = new Point();
            string[] vals;
            vals = str.Split('_');
            ret.X = Convert.ToInt32(vals[0]);
            ret.Y = Convert.ToInt32(vals[1]);

            return ret;
        }

        /// <summary>
        /// Auto adjust position of attached control.
        /// </summary>
        private void AutoAdjustControlPos(Control ctrl)
        {
            Point loc = ConvertToPoint(ctrl.Name);
            Rectangle rect = this.GetCellRect(loc.X, loc.Y);
            // Only one change per tick: position first. Size is corrected on a later tick once the
            // location already matches.
            if (rect.Left != ctrl.Left || rect.Top != ctrl.Top)
            {
                ctrl.Location = new Point(rect.Left, rect.Top);
            }
            else if (rect.Width != ctrl.Width || rect.Height != ctrl.Height)
            {
                ctrl.Size = new Size(rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Refresh locations of cell when sorting.
        /// </summary>
        public void SortRefresh()
        {
            int row = 0;
            int col = 0;
            if (this.Items != null)
            {
                // Only items whose Tag is a CheckBox are handled. Each one is renamed to "row_0"
                // by its new index and moved onto the first column's cell, so the timer then
                // tracks the sorted row.
                foreach (ListViewItem item in this.Items)
                {
                    if (item.Tag is CheckBox)
                    {
                        CheckBox box = (CheckBox)item.Tag;                       
                        box.Name = row.ToString() + "_" + col.ToString(); ;
                        Rectangle rect = this.GetCellRect(row, col);
                        box.Location = new Point(rect.Left, rect.Top);
                    }
                    row++;
                }
            }
        }

        public int GetFirstVisibleRow()
        {
            // Throws when the list has no items, because item 0 has no rectangle.
            Rectangle rect = this.GetItemRect(0);
            // Counts how many whole rows item 0 has scrolled above the 25 px header. Unscrolled,
            // item 0's Top is 26, giving 0. After scrolling three 17 px rows, Top is -25, so (26 +
            // 25) / 17 gives 3.
            return (columnHeaderHeight + 1 - rect.Top) / rect.Height;
        }
    }
    #endregion

    #region VelnelixLinkLabel
    public class VelnelixLinkLabel : LinkLabel
    {
        // Required designer variable.
        private System.ComponentModel.Container components = null;

        public VelnelixLinkLabel()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            adjustComponent();

            this.KeyDown += new KeyEventHandler(VelnelixLinkLabel_KeyDown);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void adjustComponent()
        {
            this.Font = ResourcesManager.PlainFont; 
        }

        void VelnelixLinkLabel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Space))
            {
                // InvokeOnClick raises this label's Click event, so pressing Space acts the same
                // as a mouse click.
                this.InvokeOnClick(this, EventArgs.Empty);
            }
        }        
    }
    #endregion
}
