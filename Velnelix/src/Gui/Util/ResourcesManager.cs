using System;
using System.Drawing;
using System.IO;
using Telrevex.Nls;
using Velnelix.Nls;
using Velnelix.SettingsManager;

namespace Velnelix.Gui.Util
{
	/// <summary>
	/// Gives the GUI one place to get its strings, fonts, colours, icon and images.
	/// </summary>
	public static class ResourcesManager
	{
		#region Constants

		/// <summary>
		/// Folder of the images, relative to the installation directory, which ends with a
		/// separator.
		/// </summary>
		private const string MediaDir = @"resources\NoTranslated\media\";

		private const string AppIconFile = "UpdateRetriever.ico";
		private const string NavItemFile = "nav-item.gif";
		private const string NavItemSelectedFile = "nav-item-selected.gif";
		private const string NavItemParentFile = "nav-item-parent.gif";
		private const string NavItemParentSelectedFile = "nav-item-parent-selected.gif";
		private const string NavItemGrayFile = "nav-item-gray.gif";
		private const string NavItemParentGrayFile = "nav-item-parent-gray.gif";
		private const string NavItemParentSelectedGrayFile = "nav-item-parent-selected-gray.gif";
		private const string Step1Of3File = "step1of3.gif";
		private const string Step2Of3File = "step2of3.gif";
		private const string Step3Of3File = "step3of3.gif";
		private const string Step2Of2File = "step2of2.gif";

		#endregion

		#region Variables

		/// <summary>
		/// When Tahoma is not installed (Linux), the font falls back to the default sans-serif
		/// family, as WinForms does for any unknown family name.
		/// </summary>
		private static Font plainFont = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.World);
		private static Font boldFont = new Font("Tahoma", 11F, FontStyle.Bold, GraphicsUnit.World);

		/// <summary>
		/// The icon and the images are read from the installation directory on first use and
		/// then shared by every caller.
		/// </summary>
		private static Icon appIcon = null;
		private static Image navItem = null;
		private static Image navItemSelected = null;
		private static Image navItemParent = null;
		private static Image navItemParentSelected = null;
		private static Image navItemGray = null;
		private static Image navItemParentGray = null;
		private static Image navItemParentSelectedGray = null;
		private static Image step1Of3 = null;
		private static Image step2Of3 = null;
		private static Image step3Of3 = null;
		private static Image step2Of2 = null;

		#endregion

		#region Strings

		/// <summary>
		/// Gets the strings of the active language.
		/// </summary>
		public static StringRepository TranslatedStrings
		{
			get { return NlsResources.Instance.TranslatedStrings; }
		}

		/// <summary>
		/// Gets the strings that are the same in every language (product names and so on).
		/// </summary>
		public static StringRepository NoTranslatedStrings
		{
			get { return NlsResources.Instance.NoTranslatedStrings; }
		}

		/// <summary>
		/// Gets the product name, used as the caption of the windows and message boxes.
		/// </summary>
		public static string ProductNameText
		{
			get { return NoTranslatedStrings["PRODUCT_NAME_TEXT"]; }
		}

		/// <summary>
		/// Gets a translated string, with its numeric placeholders filled in order from args.
		/// </summary>
		public static string GetString(string key, params string[] args)
		{
			return TranslatedStrings.GetString(key, args);
		}

		/// <summary>
		/// Gets a string that is not translated.
		/// </summary>
		public static string GetNoTranslatedString(string key)
		{
			return NoTranslatedStrings[key];
		}

		#endregion

		#region Fonts

		public static Font PlainFont
		{
			get { return plainFont; }
		}

		public static Font BoldFont
		{
			get { return boldFont; }
		}

		#endregion

		#region Colors

		/// <summary>
		/// System colours are used so the navigation and the progress balls follow High
		/// Contrast.
		/// </summary>
		public static Color NavItemColor
		{
			get { return SystemColors.ControlText; }
		}

		public static Color NavItemDisabledColor
		{
			get { return SystemColors.GrayText; }
		}

		/// <summary>
		/// Outlines every ball and fills the balls already done.
		/// </summary>
		public static Color ProgressBallsBorderColor
		{
			get { return SystemColors.Highlight; }
		}

		public static Color ProgressBallsEmptyColor
		{
			get { return SystemColors.Window; }
		}

		/// <summary>
		/// Fills the ball in progress.
		/// </summary>
		public static Color ProgressBallsFillColor
		{
			get { return SystemColors.ControlDark; }
		}

		#endregion

		#region Icon and images

		public static Icon AppIcon
		{
			get
			{
				if (appIcon == null)
				{
					appIcon = new Icon(SettingsManager.SettingsManager.InstallDirectory + MediaDir + AppIconFile);
				}
				return appIcon;
			}
		}

		public static Image NavItem
		{
			get
			{
				if (navItem == null)
				{
					navItem = loadImage(NavItemFile);
				}
				return navItem;
			}
		}

		public static Image NavItemSelected
		{
			get
			{
				if (navItemSelected == null)
				{
					navItemSelected = loadImage(NavItemSelectedFile);
				}
				return navItemSelected;
			}
		}

		public static Image NavItemParent
		{
			get
			{
				if (navItemParent == null)
				{
					navItemParent = loadImage(NavItemParentFile);
				}
				return navItemParent;
			}
		}

		public static Image NavItemParentSelected
		{
			get
			{
				if (navItemParentSelected == null)
				{
					navItemParentSelected = loadImage(NavItemParentSelectedFile);
				}
				return navItemParentSelected;
			}
		}

		public static Image NavItemGray
		{
			get
			{
				if (navItemGray == null)
				{
					navItemGray = loadImage(NavItemGrayFile);
				}
				return navItemGray;
			}
		}

		public static Image NavItemParentGray
		{
			get
			{
				if (navItemParentGray == null)
				{
					navItemParentGray = loadImage(NavItemParentGrayFile);
				}
				return navItemParentGray;
			}
		}

		public static Image NavItemParentSelectedGray
		{
			get
			{
				if (navItemParentSelectedGray == null)
				{
					navItemParentSelectedGray = loadImage(NavItemParentSelectedGrayFile);
				}
				return navItemParentSelectedGray;
			}
		}

		public static Image Step1Of3
		{
			get
			{
				if (step1Of3 == null)
				{
					step1Of3 = loadImage(Step1Of3File);
				}
				return step1Of3;
			}
		}

		public static Image Step2Of3
		{
			get
			{
				if (step2Of3 == null)
				{
					step2Of3 = loadImage(Step2Of3File);
				}
				return step2Of3;
			}
		}

		public static Image Step3Of3
		{
			get
			{
				if (step3Of3 == null)
				{
					step3Of3 = loadImage(Step3Of3File);
				}
				return step3Of3;
			}
		}

		public static Image Step2Of2
		{
			get
			{
				if (step2Of2 == null)
				{
					step2Of2 = loadImage(Step2Of2File);
				}
				return step2Of2;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The file is read into memory and the image made from that, because Image.FromFile
		/// hands the path to GDI+ unmapped, which does not find a path with backslashes under
		/// Mono. The stream stays open with the image, as GDI+ requires. A missing file throws.
		/// </summary>
		private static Image loadImage(string fileName)
		{
			byte[] data = File.ReadAllBytes(SettingsManager.SettingsManager.InstallDirectory + MediaDir + fileName);
			return Image.FromStream(new MemoryStream(data));
		}

		#endregion
	}
}
