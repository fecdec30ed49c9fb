/*
 * Shows a clickable row made of an optional icon on the left and a caption that fills the rest,
 * sized to fit its caption text. Clicks on the icon, its panel or the caption are raised again as
 * this control's own Click, and every key release is passed on to ArrowPress handlers. Changing
 * the caption text resizes the control through the label's TextChanged event. Focus is shown as a
 * dotted outline around the whole control or around the caption only, depending on FocusDraw.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	public class ActionItem : UserControl
	{
		#region FocusDraw ENUM

		public enum FocusDrawMode {
										/// <summary>Action item will be outlined when focused</summary>
										Control,
										/// <summary>Action item caption will be outlined when focused</summary>
										Caption
									};
		#endregion

		/// <summary>
		/// One ToolTip is shared by every ActionItem; each instance registers only its own caption
		/// label with it.
		/// </summary>
		static ToolTip toolTip = new ToolTip();

		private bool hasFocus;
		private FocusDrawMode focusDraw;
		private VelnelixLabel	tlbText;
		private System.Windows.Forms.PictureBox pbImage;
		private System.Windows.Forms.Panel pnlImage;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Starts with an empty handler so OnKeyUp can invoke arrowPress without a null check, even
		/// with no subscribers.
		/// </summary>
		private KeyEventHandler arrowPress =
			new KeyEventHandler(actionItem_KeyEventHandler);

		public ActionItem()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true );
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must run after InitializeComponent, because it measures tlbText's text and font.
			adjustComponent();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			pbImage = new System.Windows.Forms.PictureBox();
			tlbText = new Velnelix.Gui.CustomControls.VelnelixLabel();
			pnlImage = new System.Windows.Forms.Panel();
			this.pnlImage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbImage
			// 
			this.pbImage.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pbImage.Location = new System.Drawing.Point(8, 10);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(9, 9);
			this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbImage.TabIndex = 0;
			this.pbImage.TabStop = false;
			this.pbImage.Click += new System.EventHandler(this.control_Click);
			// 
			// tlbText
			// 
			this.tlbText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlbText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.tlbText.Location = new System.Drawing.Point(25, 0);
			this.tlbText.Name = "tlbText";
			this.tlbText.Size = new System.Drawing.Size(101, 30);
			this.tlbText.TabIndex = 1;
			this.tlbText.Text = "Text";
			this.tlbText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tlbText.Click += new System.EventHandler(this.control_Click);
			this.tlbText.TextChanged += new System.EventHandler(this.tlbText_TextChanged);
			// 
			// pnlImage
			// 
			this.pnlImage.Controls.Add(this.pbImage);
			this.pnlImage.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlImage.Location = new System.Drawing.Point(0, 0);
			this.pnlImage.Name = "pnlImage";
			this.pnlImage.Size = new System.Drawing.Size(25, 30);
			this.pnlImage.TabIndex = 2;
			this.pnlImage.Click += new System.EventHandler(this.control_Click);
			// 
			// ActionItem
			// 
			this.Controls.Add(this.tlbText);
			this.Controls.Add(this.pnlImage);
			this.Name = "ActionItem";
			this.Size = new System.Drawing.Size(126, 30);
			
			this.pnlImage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public Properties

		public string Caption
		{
			get { return tlbText.Text; }
			set 
			{ 
				// Setting the label text raises tlbText_TextChanged, which resizes the whole
				// control to fit the new caption.
				tlbText.Text = value;
				this.AccessibleName = value;
			}
		}

		public Image Image
		{
			get { return pbImage.Image; }
			// A null image is ignored, so assigning null keeps the previous picture.
			set { setImage(value); }
		}
		

		public System.Drawing.Font TextFont
		{
			get { return tlbText.Font;}
			set{ tlbText.Font = value;}
		}

		public System.Drawing.Color TextColor
		{
			get {return tlbText.ForeColor;}
			set {tlbText.ForeColor = value;}
		}

		public string ToolTipText
		{
			// The tip is attached to the caption label only, so hovering the icon shows nothing.
			set { toolTip.SetToolTip(tlbText, value); }
			get { return toolTip.GetToolTip(tlbText); }
		}

		public FocusDrawMode FocusDraw
		{
			get { return focusDraw; }
			set { focusDraw = value; }
		}
		#endregion
		#region Public methods
		public void CenterImage()
		{
			int newY;

			// Centers vertically within the icon panel and keeps the horizontal position; e.g.
			// panel height 30 and image height 15 give y = 7.
			newY = (pnlImage.Height - pbImage.Height) / 2;

			pbImage.Location = new Point (pbImage.Left, newY);

		}

		// do the focus drawing
		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus (e);
			hasFocus = true;
			Invalidate();
		}
		
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus (e);
			hasFocus = false;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			
			base.OnPaint(e);

			// In Control mode the outline sits 2 px inside the edges; when unfocused the same
			// rectangle is drawn in BackColor to paint over a previous focus outline.
			if (focusDraw==FocusDrawMode.Control) 
			{
				Rectangle rc = ClientRectangle;
				rc.Inflate(-2, -2);

				if (hasFocus) {
					ControlPaint.DrawFocusRectangle(e.Graphics, rc);
				} 
				else {
					e.Graphics.DrawRectangle(new Pen(BackColor,1), rc);
				}
			}
			else 
			{ 
				// In Caption mode the outline is drawn straight onto the label outside its own
				// paint cycle; when unfocused, invalidating the label lets it repaint and remove
				// the outline.
				Graphics g = this.tlbText.CreateGraphics();
				Rectangle rc = this.tlbText.ClientRectangle;
				rc.Inflate(-2, -2);

				if (hasFocus) {
					ControlPaint.DrawFocusRectangle(g, rc);
				} 
				else
					this.tlbText.Invalidate();
				g.Dispose();
			}
		}
		#endregion

		public event KeyEventHandler ArrowPress
		{
			// Synchronized locks this instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]  
			add   
			{   
				arrowPress += value;   
			}
			[MethodImpl(MethodImplOptions.Synchronized)]  
			remove  
			{   
				arrowPress -= value;  
			}    
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			// Every released key is forwarded, not only arrow keys; handlers must check e.KeyCode
			// themselves.
			arrowPress(this, e);    // raises ArrowPress
		}

		#region Private methods
		private static void actionItem_KeyEventHandler(
			Object  sender, KeyEventArgs e)
		{
		}

		private void adjustComponent() 
		{
			int width;
			
			this.AccessibleRole = AccessibleRole.PushButton;
			// The width is the text width plus the label's left offset, which is the 25 px icon
			// panel; e.g. text width 101 gives 126. The height follows the text's line height.
			tlbText.Size = Tools.GetLineSize(tlbText.Text, tlbText.Font);
			Size textSize = this.tlbText.Size;
			width = textSize.Width + this.tlbText.Location.X;
			this.Size = new Size(width, tlbText.Size.Height);
		}

		private void setImage(Image image)
		{
			if (image != null)
			{
				// Any image is stretched to 15x15 at x = 5, then centered vertically.
				pbImage.SizeMode = PictureBoxSizeMode.StretchImage;
				pbImage.Image = image;
				pbImage.Size = new Size (15, 15);
				pbImage.Location = new Point (5, 5);
				this.CenterImage();
			}
		}

		#endregion

		#region Events
		private void control_Click(object sender, EventArgs e)
		{
			// Raised with this control as sender, so Click handlers see the ActionItem rather than
			// the child that was clicked.
			this.InvokeOnClick(this, new EventArgs());
		}



		private void tlbText_TextChanged(object sender, EventArgs e)
		{
			adjustComponent();
		}
		#endregion		
	}
}
