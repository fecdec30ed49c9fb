/*
 * Exposes application settings as static properties that read, and for a few also write, values
 * under one HKEY_LOCAL_MACHINE key, plus fixed names and paths built from the installation folder.
 * Each property maps a SettingsCategory to a sub path through geTvpbegoryPath, appends it to
 * TvpbRegistryKey, and walks the resulting path key by key in getRegistryValue or
 * setRegistryValue. Reads return null when any key or value on the path is absent, and the typed
 * properties turn that into a default such as false, 1 or an empty array. Only InstallationDir is
 * cached; every other property goes back to the registry on each access, and PackagesFolder asks
 * the SettingsManager singleton first.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Velnelix.SettingsManager;

namespace Velnelix.Mivoza.Util {
	public class ApplicationSettings
	{
		private const String strInstallationDir = "InstallationDir";		

		private const string TvpbRegistryKey = @"Software\Evritra\Update Retriever";
		private const string MTMsValue = "MTMs";
		private const string HDDMsValue = "HDDMs";
		private const string VendorsValue = "Vendors";
		private const string NamesValue = "Names";
		private const string OSsValue = "OSs";		
		private const string GenerateIdValue = "GenerateId";
		private const string ExtraUpdateValue = "ExtrasTab";
		private const string IgnoreCRCSizeValue = "IgnoreCRCandSize";
		private const string IdPrefixValue = "IdPrefix";
		
		private const string Yes = "yes";
		private const string No = "no";
		
		// Sub path to the schema from the installation folder
		private const String SChemaSubPath = @"\schema\PCDSchema2_29.xml";
		private const String _DefaulPackagesFolderName = @"\Packages Directory";
		private const String _TemplatesFolderName="Templates";
		private const String _TemporaryFolderName="tmp";

		private const int maxRecentPackages = 5;
	  
		#region public static settings names
		public static String ProductName
		{
			get
			{
				return "ZalneRia " + ApplicationName;
			}
		}

		public static String ApplicationName
		{
			get
			{
				return "Update Retriever";
			}
		}

		#endregion

		#region public static settings values
		public static String Version
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.VelnelixRoot, "Version") as string;
			}
		}

		private static String installationDir = null;
		public static String InstallationDir
		{
			get
			{
				// The lookup result is cached in the static field; if the value is missing the
				// field stays null, so the registry is queried again on the next access.
				if ( installationDir == null )
				{
					installationDir = getTvpbRegistryValue(SettingsCategory.VelnelixRoot, strInstallationDir) as string;
					int iLen = ( installationDir != null ) ? installationDir.Length : 0;
					// Strips one trailing backslash so that the sub paths, which begin with a
					// backslash, join cleanly: C:\App\ becomes C:\App, giving
					// C:\App\schema\PCDSchema2_29.xml rather than a doubled separator.
					installationDir = ( installationDir != null && iLen > 0 && ( installationDir[iLen-1] == '\\' ) ) ? installationDir.Substring( 0 , iLen-1 ) : installationDir;
				}
				return installationDir;
			}
		}

		public static String BuildDate
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.VelnelixRoot, "BuildDate") as string;
			}
		}

		public static bool ExtraUpdate
		{
			get
			{
				// The comparison ignores case, so YES or Yes count as true; a missing value leaves
				// tmp null, which compares unequal to yes and yields false. A value stored as a
				// non-string type makes the cast throw InvalidCastException.
				string tmp = (string) (getTvpbRegistryValue(SettingsCategory.TvpbRoot,ExtraUpdateValue));
				if( String.Compare(tmp, Yes, true) == 0 )
				{
					return true;
				}
				return false;
			}
		}

		public static bool IgnoreCRCSize
		{
			get
			{
				// Same case-insensitive yes test as ExtraUpdate, so anything other than yes,
				// including a missing value, reads as false.
				string tmp = (string) (getTvpbRegistryValue(SettingsCategory.TvpbRoot, IgnoreCRCSizeValue));
				if( String.Compare(tmp, Yes, true) == 0 )
				{
					return true;
				}
				return false;
			}
		}

		public static bool GenerateId
		{
			get
			{
                string tmp = (string) (getTvpbRegistryValue(SettingsCategory.TvpbRoot, GenerateIdValue));
				if( String.Compare(tmp, Yes, true) == 0 )
				{
					return true;
				}
				return false;
			}
			set
			{
				// Writes the literal yes or no, and only if every key on the path already exists,
				// because setRegistryValue does not create keys.
				string tmp = value ? Yes : No;
				setTvpbRegistryValue(SettingsCategory.TvpbRoot, GenerateIdValue, tmp);
			}
		}

		public static String IdPrefix
		{
			get
			{
				// Returns null when the value is absent; no default prefix is supplied.
				return (string) ( getTvpbRegistryValue(SettingsCategory.TvpbRoot, IdPrefixValue) );
			}
		}

		public static String BuildNumber
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.VelnelixRoot, "BuildNumber") as string;  
			}
		}

		public static string LanguageOverride
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.VelnelixRoot, "LanguageOverride") as string;  
			}
		}

		public static String DefaultLanguage
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.VelnelixRoot, "DefaultLanguage") as string;
			}
		}
		#endregion

		#region logging settings
		public static String LogLevel
		{
			get
			{
				return getTvpbRegistryValue(SettingsCategory.Log, "Level") as string; 
			}
		}

		public static int LogFileDuration
		{
			get
			{
				try
				{
					// Unboxing fails on a missing value (null) or on a non-integer type, and
					// either failure falls back to a duration of 1.
					return (int)getTvpbRegistryValue(SettingsCategory.Log, "LogDuration"); 
				}
				catch
				{
					return 1;
				}
			}
		}
		#endregion

		#region private management of recently used
		private static bool IsValidPath(String path)
		{
			// Requires some text, a backslash, more text and a .xml ending, ignoring case and
			// surrounding whitespace: C:\pk\a.xml passes, a.xml does not.
			String pattern = @"^\s*.+\\.+\.xml\s*$";
			return Regex.IsMatch(path, pattern, RegexOptions.IgnoreCase); 
		}

		private static String[] GetDescriptorName(String[] packages)
		{
			if(packages == null || packages.Length == 0)
				return new String[0];

			ArrayList result = new ArrayList();
			String pattern = @"\\(.+.xml)";
			foreach(String path in packages)
			{
				if(IsValidPath(path))
				{
					// The match starts at the leftmost backslash and .+ is greedy, so for
					// C:\pk\a.xml group 1 is pk\a.xml rather than just the file name.
					String packName =  Regex.Match(path, pattern, RegexOptions.IgnoreCase).Groups[1].Value;
					result.Add(packName);
				}
			}

			// Paths that fail IsValidPath are dropped, so the result can be shorter than the
			// input.
			return result.ToArray(typeof(string)) as String[];
		}
		#endregion

		#region public path locations
		public static String PackagesFolder
		{
			get
			{
				string packagesFolder = Velnelix.SettingsManager.SettingsManager.Instance.LocalRepositoryLocation;
				// Only null triggers the fallback; an empty location string is returned as is.
				if (packagesFolder == null)
				{
					return DefaultPackagesFolder;
				}
				else
				{
					return packagesFolder;
				}
			}
		}
		#endregion

		#region PDMs related with metadata
		public static String[] MTMs
		{
			get
			{
				// The as cast yields null both for a missing value and for one not stored as a
				// string array, and both become an empty array.
				String[] result = getTvpbRegistryValue(SettingsCategory.UsedValues, MTMsValue) as String[];
				if(result == null)
					return new	String[0];

				return result;
			}
			set
			{
				// A string array is stored as a multi-string value, and only if the whole key path
				// already exists.
				setTvpbRegistryValue(SettingsCategory.UsedValues, MTMsValue, value);
			}
		}
		public static String[] HDDMs
		{
			get
			{
				String[] result = getTvpbRegistryValue(SettingsCategory.UsedValues, HDDMsValue) as String[];
				if(result == null)
					return new	String[0];
				return result;
			}
			set
			{
				setTvpbRegistryValue(SettingsCategory.UsedValues, HDDMsValue, value);
			}
		}
		public static String[] Vendors
		{
			get
			{
				String[] result = getTvpbRegistryValue(SettingsCategory.UsedValues, VendorsValue) as String[];
				if(result == null)
					return new	String[0];
				return result;
			}
			set
			{
				setTvpbRegistryValue(SettingsCategory.UsedValues, VendorsValue, value);
			}
		}
		public static String[] Names
		{
			get
			{
				String[] result = getTvpbRegistryValue(SettingsCategory.UsedValues, NamesValue) as String[];
				if(result == null)
					return new	String[0];
				return result;
			}
			set
			{
				setTvpbRegistryValue(SettingsCategory.UsedValues, NamesValue, value);
			}
		}
		public static String[] OSs
		{
			get
			{
				String[] result = getTvpbRegistryValue(SettingsCategory.UsedValues, OSsValue) as String[];
				if(result == null)
					return new	String[0];
				return result;
			}
			//don't set
		}
		#endregion

		#region Custom Settings values
		/// <summary>
		/// Process-wide static handle that is IntPtr.Zero until a caller sets it; this class only
		/// stores and returns it.
		/// </summary>
		public static IntPtr CurrentFormHandle
		{
			get
			{
				return currentHandle;
			}
			set
			{
				currentHandle = value;
			}
		}
		#endregion

		#region Files/Directory/Paths used
		public static String SchemaLocation
		{
			get
			{
				// If InstallationDir is null, concatenation treats it as empty and the result is
				// just the relative sub path.
				return InstallationDir + SChemaSubPath;
			}
		}
		
		public static String DefaultPackagesFolder
		{
			get
			{
				return InstallationDir + _DefaulPackagesFolderName;
			}
		}

		public static String TemplatesFolderName
		{
			get
			{
				return _TemplatesFolderName;
			}
		}

		public static String TemporaryFolderName
		{
			get
			{
				return _TemporaryFolderName;
			}
		}

		public static int MaxRecentPackages
		{
			get
			{
				return maxRecentPackages;
			}
		}
		#endregion		

		private static object getTvpbRegistryValue(SettingsCategory category, string valueName)
		{
			// Builds a full path such as "Software\Evritra\Update
			// Retriever\Preferences\UserSettings\Package Builder".
			return getRegistryValue(Registry.LocalMachine, TvpbRegistryKey + geTvpbegoryPath(category), valueName);
		}

		private static void setTvpbRegistryValue(SettingsCategory category, string valueName, object val)
		{
			setRegistryValue(Registry.LocalMachine, TvpbRegistryKey + geTvpbegoryPath(category), valueName, val);
		}

		private static object getRegistryValue(RegistryKey key, string path, string valueName)
		{
			object result = null;
			string[] keys = path.Split('\\');
			// A path without a backslash splits into one element and is not looked up, so null is
			// returned.
			if (keys != null && keys.Length > 1)
			{
				// The loop body is empty: each step replaces key with the next named subkey and
				// stops once one is missing. For Software\Evritra\Update Retriever plus
				// \Preferences\UCSettings\Log it opens six keys in turn from HKEY_LOCAL_MACHINE.
				for (int i=0; i < keys.Length && key != null; key = key.OpenSubKey(keys[i]), i++);

				if (key != null)
				{
					result = key.GetValue(valueName);
				}
			}
			return result;
		}

		private static void setRegistryValue(RegistryKey key, string path, string valueName, object val)
		{
			string[] keys = path.Split('\\');
			if (keys != null && keys.Length > 1)
			{
				// Intermediate keys are opened read-only and only the last one writable; a missing
				// key ends the walk and the write is skipped without error.
				for (int i=0; i < keys.Length && key != null; key = key.OpenSubKey(keys[i], i==keys.Length-1), i++);

                if (key != null)
				{
					// SetValue infers the registry kind from the object: a string becomes a string
					// value and a string array becomes a multi-string value.
					key.SetValue(valueName, val);
				}
			}
		}

        /// <summary>
        /// Categories with no case here, such as VelnelixRoot, map to an empty string, which targets
        /// the application root key itself. UsedValues and Log append the enum name as a further
        /// key.
        /// </summary>
        private static string geTvpbegoryPath(SettingsCategory category)
        {
            string categoryPath = "";
            switch (category)
            {
                case SettingsCategory.TvpbRoot:
                    categoryPath = @"\Preferences\UserSettings\Package Builder";
                    break;
                case SettingsCategory.UsedValues:
                    // Gives \Preferences\UserSettings\Package Builder\UsedValues, one level below
                    // the TvpbRoot key.
                    categoryPath = @"\Preferences\UserSettings\Package Builder\" + category.ToString();
                    break;
                case SettingsCategory.Log:
                    categoryPath = @"\Preferences\UCSettings\" + category.ToString();
                    break;
                case SettingsCategory.General:
                    // Gives \Preferences\UserSettings\General, so the enum name is appended for
                    // this category as well.
                    categoryPath = @"\Preferences\UserSettings\" + category.ToString();
                    break;
                default:
                    break;
            }
            return categoryPath;
        }
		
	    private static IntPtr currentHandle = IntPtr.Zero;

      /// <summary>
      /// All members are static, so an instance carries no state of its own.
      /// </summary>
      public ApplicationSettings()
      {
      }
   }
}
