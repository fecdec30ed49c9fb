using System.Drawing;
using System.Resources;
using System.Windows.Forms;



namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// Controls and centralizes all the access to the resources from the Update Package Manager
	/// </summary>
	public class Resources
	{
		/// <summary>
		/// Regular expresion matching the characters not permitted in a package file name.
		/// </summary>
		public const string	InvalidFileNamePattern				= @"[\?\\/|<>:*""]";

		/// <summary>
		/// Gets the hashtable with the translated text
		/// </summary>
		public static Telrevex.Nls.StringRepository TranslatedTexts
		{
			get
			{
				return nlsResources.TranslatedStrings;
			}
		}

		/// <summary>
		/// Gets the hashtable with the untranslated text
		/// </summary>
		public static Telrevex.Nls.StringRepository NoTranslatedTexts
		{
			get
			{
				return nlsResources.NoTranslatedStrings;
			}
		}

		/// <summary>
		/// Static ErrorProvider for invalid text inputs
		/// </summary>
		public static ErrorProvider ErrorOut
		{
			get
			{
				// Created lazily on first use and then shared by every caller.
				if(errorOut == null)
				{
					errorOut = new ErrorProvider();
					// NeverBlink shows the icon steadily (Mono rejects the BlinkRate 0 of Windows).
					errorOut.BlinkStyle = ErrorBlinkStyle.NeverBlink;
				}
				return errorOut;
			}
		}

		/// <summary>
		/// Static ErrorProvider for warning inputs
		/// </summary>
		public static ErrorProvider WarningOut
		{
			get
			{
				if(warningOut == null)
				{
					warningOut = new ErrorProvider();
					// This calls back through the property while warningOut is already assigned,
					// so it reaches the same instance and does not recurse.
					WarningOut.BlinkStyle = ErrorBlinkStyle.NeverBlink;
					warningOut.Icon = SystemIcons.Warning;
				}

				return warningOut;
			}
		}
		#region -> .. Private Atributes .. <-

		private static Velnelix.Nls.NlsResources nlsResources = Velnelix.Nls.NlsResources.Instance;

		private static ErrorProvider errorOut = null;
		private static ErrorProvider warningOut = null;

		#endregion
	}
}
