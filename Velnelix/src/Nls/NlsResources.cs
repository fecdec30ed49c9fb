using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

using Telrevex.Nls;
using Telrevex.Log;
using Velnelix.SettingsManager;

namespace Velnelix.Nls {
    /// <summary>
    /// Esta clase actúa de singleton devolviendo el idioma Activo.
    /// </summary>
    public class NlsResources {

        /// <summary>
        /// Created lazily by Instance and then reused for the rest of the process.
        /// </summary>
        private static NlsResources instance = null;

        private LanguageLoader langLoader;

        /// <summary>
        /// Strings traducidos
        /// </summary>
        private StringRepository ts;

        /// <summary>
        /// Strings no traducidos
        /// </summary>
        private StringRepository nts;

        /// <summary>
        /// El Idioma activo (es, en, etc.)
        /// </summary>
        private string activeLanguage;

        // Directorios para el fichero de recursos
        private readonly string ResourcesDir = SettingsManager.SettingsManager.InstallDirectory + @"\resources";
        private readonly string MpFile = SettingsManager.SettingsManager.InstallDirectory + @"\NlsMappingInterface.xml";
        private readonly string TranslatedDir = @"\translated";
        private readonly string NoTranslatedDir = @"\noTranslated";

        // Ficheros de recursos
        private readonly string TsFile = @"\strings\VelnelixTranslatedResources.rpo";
        private readonly string NtsFile = @"\strings\VelnelixNoTranslatedResources.rpo";

        // Fichero de licencia
        private readonly string LicenseFile = @"\strings\LicenseNotice.txt";
        private string licenseFileLocation;

        // Fichero de ayuda
        private readonly string HelpFile = @"\help\UpdateRetrieverHelp.chm";
        private string helpFileLocation;

        private ILogger logger = Velnelix.Log.LogManager.Logger;

        /// <summary>
        /// Constructor del Loader que utiliza la instalación actual de Windows.
        /// </summary>
        private NlsResources() {
            // A null LanguageOverride selects the loader constructor without an override, and the
            // loader then picks the language itself. Any non-null value takes the override path.
            string langOverride = SettingsManager.SettingsManager.LanguageOverride;
            string defaultLanguage = SettingsManager.SettingsManager.DefaultLanguage;
            if (langOverride != null) {
                langLoader = new LanguageLoader(ResourcesDir + @"\" + TranslatedDir, MpFile, defaultLanguage, langOverride);
            } else {
                langLoader = new LanguageLoader(ResourcesDir + @"\" + TranslatedDir, MpFile, defaultLanguage);
            }

            logger.Information("Language retrieved from: " + langLoader.LanguageLoadedType);
            activeLanguage = langLoader.ActiveLanguage;
            logger.Information("ActiveLanguage = " + activeLanguage);
            // This must run after activeLanguage is set, because every translated path is built
            // from it.
            loadResources();
        }

        //Singleton
        public static NlsResources Instance {
            // The first access does all the constructor work: it reads the settings, logs, and
            // builds both string repositories.
            get {
                if (instance == null) {
                    instance = new NlsResources();
                }
                return instance;
            }
        }

        public StringRepository TranslatedStrings {
            get { return ts; }
        }

        public StringRepository NoTranslatedStrings {
            get { return nts; }
        }

        public string License {
            get { return licenseFileLocation; }
        }

        public string Help {
            get { return helpFileLocation; }
        }

        public string ActiveLanguage {
            get { return activeLanguage; }
        }

        /// <summary>
        /// Carga los recursos traducidos y no traducidos. También carga la localizacion
        /// de los ficheros de Ayuda y Licencia en el idioma activo.
        /// </summary>
        private void loadResources() {
            // The help and license files are only located here; neither is opened or checked for
            // existence.
            this.helpFileLocation = this.ResourcesDir + @"\" + this.TranslatedDir + @"\" + this.activeLanguage + @"\" + this.HelpFile;
            this.licenseFileLocation = this.ResourcesDir + @"\" + this.TranslatedDir + @"\" + this.activeLanguage + @"\" + this.LicenseFile;

            // The untranslated repository is built first because the translated one receives it as
            // a constructor argument.
            nts = new StringRepository(this.ResourcesDir + @"\" + this.NoTranslatedDir + @"\" + this.NtsFile);
            ts = new StringRepository(this.ResourcesDir + @"\" + this.TranslatedDir + @"\" + this.activeLanguage + @"\" + this.TsFile, this.nts);
        }

        /// <summary>
        /// Carga el fichero de Licencia sustituyendo {stringID} por el texto donde el StringsRepository no tenga
        /// uno traducido a ese idioma. (Issue #1828)
        /// </summary>
        /// <param name="file">Fichero de licencia a cargar</param>
        /// <returns>null si hay error, el fichero de licencia cargado</returns>
        public string LoadLicense(string file) {

            StringBuilder sb = null;
            string license = null;

            try {
                sb = new StringBuilder();

                // Any failure from here on, including a missing file, is caught below and turns
                // into a null result.
                FileStream fsLicense = new FileStream(file, FileMode.Open);
                // Encoding.Default is the machine's ANSI code page, so the file is decoded with
                // that and not as UTF-8.
                StreamReader sr = new StreamReader(fsLicense, Encoding.Default);
                String line = "";

                bool esComentario = false;
                while ((line = sr.ReadLine()) != null) {
                    esComentario = false;

                    // Si la linea tiene comentarios y contenido se elimina el comentario
                    int indexComment = line.IndexOf("#");
                    // Everything from the first '#' to the end of the line is dropped, so "Text #
                    // note" becomes "Text ". A line left empty this way is skipped, but lines that
                    // were already blank are kept.
                    if (indexComment >= 0) {
                        line = line.Substring(0, indexComment);
                        esComentario = (line.Length == 0);
                    }

                    if (!esComentario) {
                        // Every kept line ends in CRLF, whatever line ending the file used.
                        sb.Append(line + "\r\n");
                    }
                }

                fsLicense.Flush();
                fsLicense.Close();

                string stringId = null;
                string stringToReplace = null;
                license = sb.ToString();
                // Matches are taken from the text before any replacement. A placeholder that
                // appears only inside a replacement value is filled only if the same token also
                // occurs in the file. A repeated token replaces all its occurrences the first
                // time, so later repeats find nothing.
                MatchCollection lista = Regex.Matches(sb.ToString(), @"{[a-zA-Z0-9_]*}");
                foreach (Match m in lista) {
                    stringToReplace = m.Value;
                    // "{}" also matches the pattern, but its length of 2 gives an empty id, so it
                    // is left in the text.
                    if (stringToReplace.Length - 2 > 0) {
                        stringId = stringToReplace.Substring(1, stringToReplace.Length - 2);
                        // Values come from the untranslated repository, not from the translated
                        // one.
                        license = license.Replace(stringToReplace, this.NoTranslatedStrings[stringId]);
                    }
                }
            } catch (Exception e) {
                license = null;
                logger.Error("Error loading license file", e);
            }

            return license;
        }

        #region PARA PRUEBAS
        /// <summary>
        /// Test entry point that prints the active language, the license path and the loaded
        /// license text.
        /// </summary>
        public static void Main() {
            NlsResources r = Instance;
            Console.WriteLine("Active language : " + r.ActiveLanguage);
            Console.WriteLine("License: " + r.License);
            Console.WriteLine(r.LoadLicense(r.License));
        }
        #endregion
    }
}
