using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Gui.CustomControls
{
    /// <summary>
    /// A group of navigation items under an optional title. The group keeps its height fitted to
    /// the items, also when an item expands or collapses its children.
    /// </summary>
    public class NavigationItemGroup : UserControl
    {
        IContainer components;
        VelnelixLabel tlbTitle;
        Panel pnlItems;

        NavigationItem[] items = new NavigationItem[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationItemGroup"/> class.
        /// </summary>
        public NavigationItemGroup()
        {
            InitializeComponent();
        }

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
        /// Designer initialization code.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlbTitle = new VelnelixLabel();
            this.pnlItems = new Panel();
            this.SuspendLayout();
            // 
            // tlbTitle
            // 
            this.tlbTitle.Dock = DockStyle.Top;
            this.tlbTitle.Font = Util.ResourcesManager.BoldFont;
            this.tlbTitle.Location = new System.Drawing.Point(0, 0);
            this.tlbTitle.Name = "tlbTitle";
            this.tlbTitle.Size = new Size(150, 26);
            this.tlbTitle.TabIndex = 0;
            this.tlbTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.tlbTitle.Visible = false;
            // 
            // pnlItems
            // 
            this.pnlItems.Dock = DockStyle.Fill;
            this.pnlItems.Location = new System.Drawing.Point(0, 26);
            this.pnlItems.Name = "pnlItems";
            this.pnlItems.Size = new Size(150, 74);
            this.pnlItems.TabIndex = 1;
            // 
            // NavigationItemGroup
            // 
            // The Fill panel is added first, so the Top title is docked before it and stays above.
            this.Controls.Add(this.pnlItems);
            this.Controls.Add(this.tlbTitle);
            this.Name = "NavigationItemGroup";
            this.Size = new System.Drawing.Size(150, 100);
            this.ResumeLayout(false);
        }

        // =============================================
        // My stuff
        // =============================================

        /// <summary>
        /// Gets or sets the items of the group. As in NavigationItem, items[0] ends up the lowest
        /// row.
        /// </summary>
        public NavigationItem[] Items
        {
            get { return this.items; }
            set { setItems(value); }
        }

        /// <summary>
        /// Gets or sets the title shown above the items. An empty title is not shown and takes no
        /// room.
        /// </summary>
        public string Title
        {
            get { return this.tlbTitle.Text; }
            set
            {
                this.tlbTitle.Text = value;
                this.tlbTitle.Visible = hasTitle();
                if (hasTitle())
                {
                    this.tlbTitle.Height = Util.Tools.GetLineSize(value, this.tlbTitle.Font).Height;
                }
            }
        }

        /// <summary>
        /// Fits the height of the group to the title, the items and the dock padding.
        /// </summary>
        public void AdjustComponentHeight()
        {
            int height = this.DockPadding.Top + this.DockPadding.Bottom;
            if (hasTitle())
            {
                height += this.tlbTitle.Height;
            }
            foreach (NavigationItem item in this.items)
            {
                height += item.Height;
            }
            this.Height = height;
        }

        // =============================================
        // Private stuff
        // =============================================

        void setItems(NavigationItem[] value)
        {
            foreach (NavigationItem item in this.items)
            {
                item.ExpandItem -= new EventHandler(item_ExpandItem);
                this.pnlItems.Controls.Remove(item);
            }

            this.items = value;
            int i = this.items.Length - 1;
            foreach (NavigationItem item in this.items)
            {
                item.Dock = DockStyle.Top;
                // With DockStyle.Top the last control added sits at the top, so TabIndex counts
                // down to make the tab order follow the rows from top to bottom.
                item.TabIndex = i--;
                item.ExpandItem += new EventHandler(item_ExpandItem);
                this.pnlItems.Controls.Add(item);
            }
            AdjustComponentHeight();
        }

        bool hasTitle()
        {
            return this.tlbTitle.Text != null && this.tlbTitle.Text.Length > 0;
        }

        // =============================================
        // Event handlers
        // =============================================

        /// <summary>
        /// An item raises ExpandItem after it has resized itself, also for its children's
        /// expanding, so its new height is already known here.
        /// </summary>
        private void item_ExpandItem(object sender, EventArgs e)
        {
            AdjustComponentHeight();
        }
    }
}
