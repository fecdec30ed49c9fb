using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Messages
{
	/// <summary>
	/// A modal message box in the style of the product's dialogs: a masthead with a title, an
	/// icon, the message and a row of buttons.
	/// </summary>
	public class VelnelixMessageBox : Velnelix.Gui.CustomControls.VelnelixDialog
	{
		private const int Spacing = 15;
		private const int ButtonGap = 6;
		private const int TextWidth = 360;
		private const int MinButtonWidth = 75;

		private System.Windows.Forms.PictureBox pbIcon;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbText;
		private Velnelix.Gui.CustomControls.VelnelixButton[] buttons;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// An empty caption or masthead title keeps the dialog's default, the product name.
		/// </summary>
		private VelnelixMessageBox(string text, string caption, string mastheadTitle,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			InitializeComponent();

			if (caption != null && caption.Length > 0)
			{
				this.Text = caption;
			}
			if (mastheadTitle != null && mastheadTitle.Length > 0)
			{
				this.masthead.Title = mastheadTitle;
			}
			this.tlbText.Text = text;

			Icon systemIcon = getSystemIcon(icon);
			if (systemIcon != null)
			{
				this.pbIcon.Image = systemIcon.ToBitmap();
			}
			createButtons(buttons, defaultButton);

			postInitialize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.pbIcon = new System.Windows.Forms.PictureBox();
			this.tlbText = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.SuspendLayout();
			// 
			// masthead
			// 
			this.masthead.Name = "masthead";
			this.masthead.Size = new System.Drawing.Size(432, 39);
			// 
			// pbIcon
			// 
			this.pbIcon.Location = new System.Drawing.Point(Spacing, 39 + Spacing);
			this.pbIcon.Name = "pbIcon";
			this.pbIcon.Size = new System.Drawing.Size(32, 32);
			this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbIcon.TabIndex = 0;
			this.pbIcon.TabStop = false;
			// 
			// tlbText
			// 
			this.tlbText.Location = new System.Drawing.Point(Spacing, 39 + Spacing);
			this.tlbText.Name = "tlbText";
			this.tlbText.Size = new System.Drawing.Size(TextWidth, 32);
			this.tlbText.TabIndex = 1;
			this.tlbText.UseMnemonic = false;
			// 
			// VelnelixMessageBox
			// 
			this.ClientSize = new System.Drawing.Size(424, 160);
			this.Controls.Add(this.pbIcon);
			this.Controls.Add(this.tlbText);
			this.Name = "VelnelixMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows a message and returns the button the user chose. The first button is the
		/// default.
		/// </summary>
		public static DialogResult ShowMessage(string text, string caption, string mastheadTitle,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowMessage(text, caption, mastheadTitle, buttons, icon, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Shows a message with the masthead showing the dialog's default title.
		/// </summary>
		public static DialogResult ShowMessage(string text, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowMessage(text, caption, "", buttons, icon, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Shows a message and returns the button the user chose. If the dialog cannot be built,
		/// for example because the language files or the icon could not be loaded, the message
		/// still reaches the user through the system message box.
		/// </summary>
		public static DialogResult ShowMessage(string text, string caption, string mastheadTitle,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			VelnelixMessageBox messageBox = null;
			try
			{
				messageBox = new VelnelixMessageBox(text, caption, mastheadTitle, buttons, icon, defaultButton);
			}
			catch (Exception)
			{
				return MessageBox.Show(text, caption, buttons, icon, defaultButton);
			}

			DialogResult result = messageBox.ShowDialog();
			messageBox.Dispose();
			return result;
		}

		/// <summary>
		/// Asks to confirm a removal. The last button (Cancel) is the default, so a removal is
		/// never confirmed by a stray Enter.
		/// </summary>
		public static DialogResult RemoveMessage(string text, string caption, string mastheadTitle,
			MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowMessage(text, caption, mastheadTitle, buttons, icon, MessageBoxDefaultButton.Button3);
		}

		#endregion

		#region Private Methods

		private static Icon getSystemIcon(MessageBoxIcon icon)
		{
			// Hand and Stop share the value of Error, Exclamation that of Warning, and Asterisk
			// that of Information.
			switch (icon)
			{
				case MessageBoxIcon.Error:
					return SystemIcons.Error;
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				case MessageBoxIcon.Information:
					return SystemIcons.Information;
				default:
					return null;
			}
		}

		/// <summary>
		/// Creates the buttons from left to right. A default button past the last one makes the
		/// last one the default.
		/// </summary>
		private void createButtons(MessageBoxButtons messageBoxButtons, MessageBoxDefaultButton defaultButton)
		{
			DialogResult[] results;
			string[] keys;
			switch (messageBoxButtons)
			{
				case MessageBoxButtons.OKCancel:
					results = new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
					keys = new string[] { "OK_TEXT", "CANCEL_TEXT" };
					break;
				case MessageBoxButtons.YesNo:
					results = new DialogResult[] { DialogResult.Yes, DialogResult.No };
					keys = new string[] { "YES_TEXT", "NO_TEXT" };
					break;
				case MessageBoxButtons.YesNoCancel:
					results = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
					keys = new string[] { "YES_TEXT", "NO_TEXT", "CANCEL_TEXT" };
					break;
				default:
					// OK, and the sets no caller asks for.
					results = new DialogResult[] { DialogResult.OK };
					keys = new string[] { "OK_TEXT" };
					break;
			}

			this.buttons = new VelnelixButton[results.Length];
			for (int i = 0; i < results.Length; i++)
			{
				VelnelixButton button = new VelnelixButton();
				button.Name = "tbt" + results[i].ToString();
				button.Text = ResourcesManager.GetString(keys[i]);
				button.DialogResult = results[i];
				button.TabIndex = 2 + i;
				this.buttons[i] = button;
				this.Controls.Add(button);

				// Esc chooses Cancel, or OK when it is the only button.
				if (results[i] == DialogResult.Cancel || results.Length == 1)
				{
					this.CancelButton = button;
				}
			}

			int index = 0;
			if (defaultButton == MessageBoxDefaultButton.Button2)
			{
				index = 1;
			}
			else if (defaultButton == MessageBoxDefaultButton.Button3)
			{
				index = 2;
			}
			index = Math.Min(index, this.buttons.Length - 1);
			this.AcceptButton = this.buttons[index];
			this.ActiveControl = this.buttons[index];
		}

		/// <summary>
		/// Fits the text to its width, puts the buttons under the text or the icon, whichever is
		/// lower, aligned right, and sizes the dialog around them.
		/// </summary>
		private void postInitialize()
		{
			int top = this.masthead.Height + Spacing;
			int left = Spacing;
			int contentHeight = 0;

			if (this.pbIcon.Image != null)
			{
				this.pbIcon.Location = new Point(left, top);
				left += this.pbIcon.Width + Spacing;
				contentHeight = this.pbIcon.Height;
			}
			else
			{
				this.pbIcon.Visible = false;
			}

			this.tlbText.Location = new Point(left, top);
			this.tlbText.Size = Tools.GetOptimumSize(this.tlbText);
			contentHeight = Math.Max(contentHeight, this.tlbText.Height);

			int width = left + this.tlbText.Width + Spacing;
			int buttonTop = top + contentHeight + Spacing;
			int buttonHeight = 0;

			int right = width - Spacing;
			for (int i = this.buttons.Length - 1; i >= 0; i--)
			{
				VelnelixButton button = this.buttons[i];
				Size size = Tools.GetLineSize(button);
				button.Size = new Size(Math.Max(size.Width, MinButtonWidth), size.Height);
				button.Location = new Point(right - button.Width, buttonTop);
				right -= button.Width + ButtonGap;
				buttonHeight = Math.Max(buttonHeight, button.Height);
			}

			this.ClientSize = new Size(width, buttonTop + buttonHeight + Spacing);
			this.masthead.Size = new Size(width, this.masthead.Height);
		}

		#endregion
	}
}
