using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Mivoza.Gui.Util
{
	/// <summary>
	/// Fonts, icons and layout helpers shared by the package editor controls.
	/// </summary>
	public class ResourcesManager
	{
		#region -> properties <-
		/// <summary>
		/// Font of lists and fields.
		/// </summary>
		public static Font NormalFont
		{
			get
			{
				return normalFont;
			}
		}

		/// <summary>
		/// Icon of the editor windows.
		/// </summary>
		public static Icon AppIcon
		{
			get
			{
				return SystemIcons.Application;
			}
		}

		/// <summary>
		/// Image shown beside a section that holds a warning or an error.
		/// </summary>
		public static Image SectionWarning
		{
			get
			{
				return SystemIcons.Warning.ToBitmap();
			}
		}
		#endregion

		#region -> methods <-
		/// <summary>
		/// Size of one line of text in the font.
		/// </summary>
		public static Size GetLineSize(string text, Font font)
		{
			return Velnelix.Gui.Util.Tools.GetLineSize(text, font);
		}

		/// <summary>
		/// The control's width and the lowest height for its text.
		/// </summary>
		public static Size GetOptimumSize(Control c)
		{
			return Velnelix.Gui.Util.Tools.GetOptimumSize(c);
		}

		/// <summary>
		/// Centers the control vertically in its parent.
		/// </summary>
		public static void CenterOnParent(Control c)
		{
			if (c.Parent != null)
			{
				c.Top = (c.Parent.ClientSize.Height - c.Height) / 2;
			}
		}

		/// <summary>
		/// Widens the label to its text and puts the field right after it, keeping the field's
		/// right edge.
		/// </summary>
		public static void AdjustControls(Control label, Control field)
		{
			int right = GetRightPosition(field);
			int width = GetLineSize(label.Text, label.Font).Width;
			if (width > label.Width)
			{
				label.Width = width;
			}
			field.Left = GetRightPosition(label) + Gap;
			if (right - field.Left > 0 && (field.Anchor & AnchorStyles.Right) != 0)
			{
				field.Width = right - field.Left;
			}
		}

		public static int GetRightPosition(Control c)
		{
			return c.Left + c.Width;
		}

		public static int GetBottomPosition(Control c)
		{
			return c.Top + c.Height;
		}
		#endregion

		#region -> fields <-
		private const int Gap = 5;
		private static Font normalFont = new Font("Microsoft Sans Serif", 8.25F);
		#endregion
	}
}
