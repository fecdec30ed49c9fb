/*
 * Picks the active language pack at construction and records which fallback supplied it.
 * Candidates are tried in a fixed order: the explicit override, the current user's Windows
 * language read from the registry, the given default, then EN. A candidate wins only if its folder
 * under the languages directory holds the resource file. Registry names are mapped through the
 * MappingParser's language table, and that mapping also sets the value returned by
 * LanguageForReadmeAndLicense. If no candidate passes, the constructor throws
 * LanguageNotFoundException.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Telrevex.Mapping;



namespace Telrevex.Nls
{
	public class LanguageLoader
	{
        /// <summary>
        /// Path appended under each language folder; the file it names must exist for the language
        /// to count as installed.
        /// </summary>
        private const string RpoFilePath = @"strings\VelnelixTranslatedResources.rpo";
        private const string EN	= "EN";

		private MappingParser parser;
		private string ovrLang;
		private string osLang;
		private string defLang;
		private string activeLanguage;
		private string nlsLanguagesDir;
		private string mappingInterfacePath;
		private LanguageType langLoadedType = LanguageType.Error;

        /// <summary>
        /// Overwritten by each toNLsLanguage call with non-null input, so it follows the last
        /// language converted, including conversions done by DefaultLanguage.
        /// </summary>
        private string lps = "";

		public LanguageLoader(String nlsLanguagesDir, String mappingInterfacePath, String defLang)
		{
			Load(nlsLanguagesDir, mappingInterfacePath, defLang, "");
		}

		public LanguageLoader(String nlsLanguagesDir, String mappingInterfacePath, String defLang, String ovrLang)
		{
			Load(nlsLanguagesDir, mappingInterfacePath, defLang, ovrLang);
		}

		/// <summary>
		/// An empty override leaves ovrLang null. The parser is built before loadActiveLanguage
		/// because the OS step converts the registry value through it.
		/// </summary>
		private void Load(String nlsLanguagesDir, String mappingInterfacePath, String defLang, String ovrLang)
		{
			if(nlsLanguagesDir == null)
			{
				throw new NullReferenceException("The resources directory path can not be null");
			}
			if(mappingInterfacePath == null)
			{
				throw new NullReferenceException("The mapping interface path can not be null");
			}
			if(defLang == null)
			{
				throw new NullReferenceException("The default language is null");
			}
			if(ovrLang == null)
			{
				throw new NullReferenceException("Language override can not be null");
			}
			this.nlsLanguagesDir =  nlsLanguagesDir;
			this.mappingInterfacePath = mappingInterfacePath;
			if(ovrLang !="")
			{
				this.ovrLang = ovrLang;
			}
			this.defLang = defLang;
			parser = new MappingParser(mappingInterfacePath);
			loadActiveLanguage();
		}

		public String LanguageOverride
		{
			get
			{
				return ovrLang;
			}
		}

		public string DefaultLanguage
		{
			get
			{
				return toNLsLanguage(defLang);
			}
		}
		
		public string ActiveLanguage
		{
			get
			{
				return activeLanguage;
			}
		}

		public string OSLanguage
		{
			get
			{
				// Cached once read, but a missing sLanguage value leaves osLang null, so the
				// registry is read again on the next access.
				if (osLang == null)
				{
					osLang = Registry.CurrentUser.OpenSubKey("Control Panel").OpenSubKey("International").GetValue("sLanguage") as string;
					osLang = toNLsLanguage(osLang);
				}
				return osLang;
			}
		}

		public LanguageType LanguageLoadedType
		{
			get
			{
				return langLoadedType;
			}
		}

        public string LanguageForReadmeAndLicense
        {
            get
            {
                return lps;
            }
        }

		/// <summary>
		/// Each step has its own try, so an exception such as a missing registry key just passes to
		/// the next candidate. Example: with no override, no folder for the OS language and default
		/// "DE" installed, ActiveLanguage becomes "DE" and the type becomes Default.
		/// </summary>
		private void loadActiveLanguage()
		{
			bool hasLanguagePack = false;
			try
			{
				if ((ovrLang != null) && ovrLang.Length > 0 && canLoadOvrLanguage())
				{
					activeLanguage = ovrLang;
					langLoadedType = LanguageType.Override;
					hasLanguagePack = true;
				}
			}
			catch(Exception)
			{
				hasLanguagePack = false;
			}
			try
			{
				if (!hasLanguagePack && OSLanguage.Length > 0 && canLoadOsLanguage())
				{
					activeLanguage = osLang;
					langLoadedType = LanguageType.OS;
					hasLanguagePack = true;
				}
			}
			catch(Exception)
			{
				hasLanguagePack = false;
			}
			try
			{
				if (!hasLanguagePack && defLang.Length > 0 && canLoadDefaultLanguage())
				{
					activeLanguage = defLang;
					langLoadedType = LanguageType.Default;
					hasLanguagePack = true;
				}
			}
			catch(Exception)
			{
				hasLanguagePack = false;
			}
			try
			{
				if (!hasLanguagePack && canLoadEnglish())
				{
					activeLanguage = EN;
                    langLoadedType = LanguageType.English;
					hasLanguagePack = true;
				}
			}
			catch(Exception)
			{
				hasLanguagePack = false;
			}
			if (!hasLanguagePack)
			{
				activeLanguage = null;
				langLoadedType = LanguageType.Error;
			}
			if (activeLanguage == null)
			{
				throw new LanguageNotFoundException("No language pack can be found");
			}
		}

		private bool canLoadOvrLanguage()
		{
			return existsNlsLanguageDir(ovrLang);
		}

		private bool canLoadOsLanguage()
		{
			return (this.OSLanguage != null) && existsNlsLanguageDir(this.OSLanguage);
		}

		private bool canLoadDefaultLanguage()
		{
			return existsNlsLanguageDir(defLang);
		}

		private bool canLoadEnglish()
		{
			return existsNlsLanguageDir(EN);
		}

        /// <summary>
        /// Upper-cases the name and looks it up in the parser's table for its NLS code and LPS. If
        /// the lookup throws, the upper-cased input serves for both, so an unmapped "fr" yields
        /// "FR". Null input returns null.
        /// </summary>
        private String toNLsLanguage(string notNlsLang)
		{
			string nlsLang = null;
			if(notNlsLang!=null)
			{
				notNlsLang = notNlsLang.ToUpper();
				//当语言包缺失的时候，不抛异常
                try
                {
                    Language language = parser.Languages[notNlsLang];
                    nlsLang = language.NLS;

                    lps = parser.Languages[notNlsLang].LPS;
                }
                catch (Exception)
                {
                    nlsLang = notNlsLang;
                    lps = notNlsLang;
                }
			}
			return nlsLang;
		}

		/// <summary>
		/// A language counts as installed only when its folder holds
		/// strings\VelnelixTranslatedResources.rpo; an empty folder does not count.
		/// </summary>
		private bool existsNlsLanguageDir(string nlsLang)
		{
			bool existsDir = false;
			// Example: "C:\nls" and "FR" test the folder "C:\nls\FR" and then the resource file
			// under it; any I/O exception counts as not installed.
			string nlsLangDir = nlsLanguagesDir + "\\" + nlsLang;
			try
			{
				if (Directory.Exists(nlsLangDir))
				{
					existsDir = File.Exists(nlsLangDir + "\\" + RpoFilePath);
				}
			}
			catch(Exception)
			{
				existsDir = false;
			}
			return existsDir;
		}

		/// <summary>
		/// Recursive: returns true when no file exists anywhere beneath the folder, however many
		/// empty subfolders it has.
		/// </summary>
		private bool isDirectoryEmpty(String dirName)
		{
			DirectoryInfo di = new DirectoryInfo(dirName);
			FileInfo[] dirFiles = di.GetFiles();
			DirectoryInfo[] subDirs = di.GetDirectories();
			if ((dirFiles!=null) && (dirFiles.Length > 0))
			{
				return false;
			}
			if ((subDirs!=null) && (subDirs.Length > 0))
			{
				foreach(DirectoryInfo subDir in subDirs)
				{
					if (!isDirectoryEmpty(dirName + "\\" + subDir.Name))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
