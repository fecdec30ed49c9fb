using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Gui.CustomControls
{
    /// <summary>
    /// User control for navigation items.
    /// </summary>
    public class NavigationItem : UserControl
    {
        public const int LeftMargin = 20;

        IContainer components;
        ActionItem actionItem;
        
        Image imgSelected = Util.ResourcesManager.NavItemSelected;
        Image imgParentSelected = Util.ResourcesManager.NavItemParentSelected;
        Image imgNormal = Util.ResourcesManager.NavItem;
        Image imgParent = Util.ResourcesManager.NavItemParent;

        int expandedWidth;
        int normalWidth;
        bool selected;

        GuiScreen screen;

        NavigationItem parentItem;
        NavigationItem[] items = new NavigationItem[0];

        NavigationItem selectedItem;

        // EventHandler stuff
        EventArgs clickArgs = new EventArgs();

        /// <summary>
        /// Each handler starts with a static do-nothing delegate, so the Invoke calls never see
        /// null, even when nothing has subscribed.
        /// </summary>
        EventHandler expandItemHandler = new EventHandler(NavagationItem_ExpandItem);
        EventHandler selectItemHandler = new EventHandler(NavagationItem_SelectItem);

        KeyEventHandler arrowPressHandler = new KeyEventHandler(NavigationItem_KeyEventHandler);

        Panel pnlItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationItem"/> class.
        /// </summary>
        public NavigationItem()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            initialize();
        }

        // =============================================
        //Control Stuff
        // =============================================

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer initialization code. Our custom code continues in initialize().
        /// </summary>
        void InitializeComponent()
        {
            this.actionItem = new ActionItem();
            this.SuspendLayout();
            // 
            // actionItem
            // 
            this.actionItem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.actionItem.Caption = "Text";
            this.actionItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.actionItem.Image = null;
            this.actionItem.Location = new System.Drawing.Point(2, 2);
            this.actionItem.Name = "actionItem";
            this.actionItem.Size = new Size(196, 26);
            this.actionItem.TabIndex = 0;
            this.actionItem.TextFont = new Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            // Bind actionItem to this
            this.actionItem.Click += new EventHandler(actionItem_Click);
            this.actionItem.KeyDown += new KeyEventHandler(actionItem_keyDown);
            this.actionItem.ArrowPress += new KeyEventHandler(actionItem_ArrowPress);
            // 
            // NavigationItem
            // 
            this.Controls.Add(this.actionItem);
            this.Name = "NavigationItem";
            this.Size = new System.Drawing.Size(150, 30);
            this.EnabledChanged += new EventHandler(NavigationItem_EnabledChanged);
            this.ResumeLayout(false);
        }

        // =============================================
        // My stuff
        // =============================================

        /// <summary>
        /// Gets or sets the screen.
        /// </summary>
        /// <value>The screen.</value>
        public GuiScreen Screen
        {
            get { return this.screen; }
            set { this.screen = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        public bool Selected
        {
            get { return this.selected; }
            set { selectItem(value); }
        }

        /// <summary>
        /// Gets or sets the sub-items.
        /// </summary>
        public NavigationItem[] Items
        {
            get { return this.items; }
            set
            {
                // The value must not be null, because setItems and the appearance code read its
                // Length.
                items = value;
                setItems();
            }
        }

        /// <summary>
        /// Gets or sets the parent item.
        /// </summary>
        public NavigationItem ParentItem
        {
            get { return this.parentItem; }
            set { parentItem = value; }
        }

        /// <summary>
        /// Gets or sets the link text.
        /// </summary>
        public string LinkText
        {
            get { return actionItem.Caption; }
            set { actionItem.Caption = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip text.
        /// </summary>
        public string ToolTipText
        {
            get { return actionItem.ToolTipText; }
            set { actionItem.ToolTipText = value; }
        }

        // =============================================
        // Private stuff
        // =============================================

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void initialize()
        {
            // setup panel
            this.pnlItems = new Panel();
            this.pnlItems.Size = this.Size;
            // The child panel starts just below the header row, indented by LeftMargin. It is
            // anchored on all sides so it follows the control's size.
            this.pnlItems.Location = new Point(LeftMargin, this.Height);
            this.pnlItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlItems.Visible = false;
            this.Controls.Add(pnlItems);

            normalWidth = this.Width;
            // Both widths are taken once from the size at construction. For example, 150 wide
            // gives 170 when expanded, to make room for the indented children.
            expandedWidth = this.Width + LeftMargin;

            updateItemAppareance();
        }

        void setItems()
        {
            int i = items.Length - 1;
            foreach (NavigationItem item in items)
            {
                item.Dock = DockStyle.Top;
                // TabIndex counts down because with DockStyle.Top the last control added sits at
                // the top. Tab order then follows the rows from top to bottom, and items[0] ends
                // up the lowest row.
                item.TabIndex = i--;
                item.ParentItem = this;
                item.SelectItem += new EventHandler(item_SelectItem);
                item.ExpandItem += new EventHandler(item_ExpandItem);
                pnlItems.Controls.Add(item);
            }
            updateItemAppareance();
            adjustComponentSize();
        }

        void updateItemAppareance()
        {
            if (items.Length > 0)
            {
                if (selected)
                    actionItem.Image = Enabled ? imgParentSelected : Util.ResourcesManager.NavItemParentSelectedGray;
                else
                    actionItem.Image = Enabled ? imgParent : Util.ResourcesManager.NavItemParentGray;
            }
            else if (this.selected)
            {
                // A selected leaf always uses the normal selected image, whether or not it is
                // enabled.
                actionItem.Image = imgSelected;
                actionItem.TextColor = Util.ResourcesManager.NavItemColor;
            }
            else
                actionItem.Image = Enabled ? imgNormal : Util.ResourcesManager.NavItemGray;

            // Only a selected leaf is drawn bold and loses the hand cursor. Parents always stay
            // plain.
            if (selected && items.Length == 0)
            {
                actionItem.TextFont = Util.ResourcesManager.BoldFont;
                actionItem.Cursor = Cursors.Default;
            }
            else
            {
                actionItem.TextFont = Util.ResourcesManager.PlainFont;

                // A parent whose child is selected shows the default cursor, since clicking it
                // again would only collapse the current selection.
                if (selected && items.Length > 0 && selectedItem != null)
                    actionItem.Cursor = Cursors.Default;
                else
                    actionItem.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Selects/Deselects this item and expands/collapses its children.
        /// </summary>
        void selectItem(bool selected)
        {
            // Nothing happens when the value is unchanged, so setting the same state again raises
            // no events.
            if (this.selected != selected)
            {
                this.selected = selected;
                if (items.Length > 0)
                    expandOrCollapse();

                updateItemAppareance();

                // Only leaf items raise SelectItem. Items with children expand or collapse instead
                // and raise ExpandItem.
                if (this.selected && items.Length == 0)
                    selectItemHandler.Invoke(this, new EventArgs());
            }
        }

        void expandOrCollapse()
        {
            if (selected)
                pnlItems.Visible = true;
            else
                pnlItems.Visible = false;

            // return selected item to null if deselected
            if (selectedItem != null && !selectedItem.Selected)
                selectedItem = null;

            adjustComponentSize();

            // This is raised on collapse as well as on expand, so listeners must read Selected to
            // tell which one happened.
            expandItemHandler.Invoke(this, new EventArgs());
        }

        void adjustComponentSize()
        {
            if (selected && items.Length > 0)
            {
                // This is the header row plus the child stack. With pnlItems.Top 30 and children
                // 90 high, Height becomes 120.
                this.Height = pnlItems.Top + getChildrenHeight();
                this.Width = expandedWidth;
            }
            else
            {
                this.Height = actionItem.Height;
                this.Width = normalWidth;
            }
        }

        /// <summary>
        /// items[0] is the bottom row, so its bottom edge is the height of the whole stack. For
        /// example, three 30-pixel rows give items[0].Top 60 + 30 = 90.
        /// </summary>
        int getChildrenHeight()
        {
            // return zero if there are no items
            if (items.Length > 0)
                return items[0].Top + items[0].Height;
            else
                return 0;
        }

        /// <summary>
        /// Determines if this NavigationItem contains the provided item within its sub-items.
        /// This method will recursively call this on its sub-items.
        /// </summary>
        public bool ContainsItem(NavigationItem item)
        {
            // A null item is never contained. The search runs through all descendants but does not
            // count this item itself.
            if (item == null)
                return false;

            foreach (NavigationItem i in items)
            {
                if (item == i || i.ContainsItem(item))
                    return true;
            }

            return false;
        }

        public void DoClick()
        {
            this.InvokeOnClick(this, EventArgs.Empty);
        }

        public void AdjustToWidth(int width)
        {
            Label l = new Label();
            l.Font = Util.ResourcesManager.PlainFont;
            l.Text = actionItem.Caption;
            l.Size = new Size(width, actionItem.Height);

            Size s = Util.Tools.GetOptimumSize(l);
            l.Dispose();

            // The item only grows, when the wrapped caption needs more than one row. It never
            // shrinks.
            if (s.Height > l.Height)
            {
                this.Size = s;
                actionItem.Size = s;
                // The child panel is moved down so it stays directly under the taller header row.
                pnlItems.Location = new Point(pnlItems.Left, actionItem.Height);
                actionItem.CenterImage();
            }
        }

        public void setInitialHeight(int height)
        {
            this.Height = height;
            actionItem.Height = height;
            pnlItems.Location = new Point(pnlItems.Left, actionItem.Height);
            actionItem.CenterImage();
        }

        // =============================================
        // Delegates/Events
        // =============================================

        /// <summary>
        /// Event for expanding/shrinking items.
        /// </summary>
        public event EventHandler ExpandItem
        {
            add { expandItemHandler += value; }
            remove { expandItemHandler -= value; }
        }

        /// <summary>
        /// Event for selecting items.
        /// </summary>
        public event EventHandler SelectItem
        {
            add { selectItemHandler += value; }
            remove { selectItemHandler -= value; }
        }

        /// <summary>
        /// Event for arrow key presses.
        /// </summary>
        public event KeyEventHandler ArrowPress
        {
            add { arrowPressHandler += value; }
            remove { arrowPressHandler -= value; }
        }

        // =============================================
        //EventHandler stuff
        // =============================================

        static void NavagationItem_ExpandItem(object sender, EventArgs e)
        {
            // not doing anything here
        }

        static void NavagationItem_SelectItem(object sender, EventArgs e)
        {
            // not doing anything here
        }

        static void NavigationItem_KeyEventHandler(object sender, KeyEventArgs e)
        {
            // not doing anything here
        }

        // =============================================
        //Event handlers
        // =============================================

        private void actionItem_keyDown(object sender, KeyEventArgs e)
        {
            // KeyData is compared exactly, so Space or Return held with a modifier key does not
            // count as a click.
            if (e.KeyData == Keys.Space || e.KeyData == Keys.Return)
                InvokeOnClick(this, new EventArgs());
        }

        private void actionItem_Click(object sender, EventArgs e)
        {
            InvokeOnClick(this, new EventArgs());
        }

        private void item_SelectItem(object sender, EventArgs e)
        {
            NavigationItem item = (NavigationItem)sender;

            // if the item was deselected and they are
            // the same item, set selectedItem to null.
            if (item == selectedItem && !item.Selected)
                selectedItem = null;
            // if the item was selected, set it as the selectedItem,
            // deselecting all other items
            else if (item.Selected)
                selectedItem = item;

            updateItemAppareance();

            // bubble the SelectItem event up to the parent
            selectItemHandler.Invoke(sender, e);
        }

        private void item_ExpandItem(object sender, EventArgs e)
        {
            // if the selected item is not selected, set selectedItem = null
            if (selectedItem != null && !selectedItem.Selected)
                selectedItem = null;

            // Resize first so the parent, reached through the bubbled event, reads this item's new
            // Height when it adds up its own children.
            adjustComponentSize();

            // bubble the ExpandItem event up to the parent
            expandItemHandler.Invoke(sender, e);

            updateItemAppareance();
        }

        private void NavigationItem_EnabledChanged(object sender, EventArgs e)
        {
            this.actionItem.TextColor = Enabled ? Util.ResourcesManager.NavItemColor : Util.ResourcesManager.NavItemDisabledColor;
            updateItemAppareance();
        }

        private void actionItem_ArrowPress(object sender, KeyEventArgs e)
        {
            // The event is raised again with this control as sender, so listeners get the
            // NavigationItem rather than the inner ActionItem.
            arrowPressHandler.Invoke(this, e);
        }

    }
}
