/*
 * Loads the application's settings from the local-machine Windows registry into one shared
 * instance and writes them back when Close is called. The first access to Instance runs the
 * constructor. It imports and deletes a pending start.reg with regedit, fills the user fields from
 * RUserSettings and the UC fields from RUCSettings, then copies each policy value onto the
 * matching Preferences value. If any of these steps throws, a RecoveryFlag under the General key
 * chooses between two outcomes: import default.reg and throw SettingsManagerRebootException, or
 * reset the flag and throw SettingsManagerShutDownException. Static properties read product,
 * logging and tracing values from the registry on each call, while three static dictionaries hold
 * update lists that all callers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Log;

namespace Velnelix.SettingsManager
{
    public class SettingsManager
    {
        /// <summary>
        /// Static initializers run in textual order when the class is first used, so the log level
        /// is read once here. GetRegValue returns null when the Log key or the value is missing, so
        /// this field can start as null.
        /// </summary>
        private static string logLevel = GetRegValue(LOG_KEY, VALUE_LOG_LEVEL);

        private static string logFileName = GetRegValue(LOG_KEY, VALUE_LOG_FILE);

        /// <summary>
        /// Convert.ToInt32 turns a null string into 0, so a missing LogDuration gives 0. A
        /// non-numeric value throws FormatException during type initialization, which surfaces as a
        /// TypeInitializationException on the first use of the class.
        /// </summary>
        private static int logDuration = System.Convert.ToInt32(GetRegValue(LOG_KEY, VALUE_LOG_DURATION));

        //Singleton instance
        private static SettingsManager instance = null;
        /// <summary>
        /// Cache for AppDataFolder. string.Empty means the path has not been computed yet, so it is
        /// built once per process and then reused.
        /// </summary>
        private static string appDataFoler = string.Empty;

        ////////////////////////////////////////////////////////////////////
        // UpdateRetriever Constants. 

        private const string ROOT = "HKEY_LOCAL_MACHINE";
        /// <summary>
        /// The registry paths below are relative to HKEY_LOCAL_MACHINE. ROOT names the same hive
        /// for the Settings.getRegistryValueSZ and setRegistryValueSZ calls in the constructor.
        /// </summary>
        private const string PRODUCT_KEY = @"SOFTWARE\Evritra\Update Retriever\";
        private const string SCHEDULER_KEY = @"Software\Evritra\Scheduler";
        /// <summary>
        /// PoliciesOverPreferences walks this tree and the PREFERENCES_KEY tree, then copies a
        /// value from here onto the same relative path under Preferences.
        /// </summary>
        private const string POLICIES_KEY = "SOFTWARE\\Evritra\\Update Retriever\\Policies";
        private const string PREFERENCES_KEY = "SOFTWARE\\Evritra\\Update Retriever\\Preferences";
        private const string LOG_KEY = @"SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Log";
        private const string LOGGING_KEY = @"SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Logging";
        /// <summary>
        /// Value names under LOGGING_KEY. The matching static properties return their literal
        /// defaults only when the Logging key itself cannot be opened.
        /// </summary>
        private const string MAXIMUM_KILOBYTES = @"MaximumKilobytes";
        private const string OVERFLOW_ACTION = @"OverflowAction";
        private const string MINIMUM_RETENTION_DAYS = @"MinimumRetentionDays";

        private const string TRACING_KEY = @"SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Tracing";
        private const string IS_ENABLED = @"IsEnabled";
        private const string LOG_MODE = @"LogMode";
        private const string MAXIMUM_SIZE_IN_BYTES = @"MaximumSizeInBytes";

        private const string VALUE_DIRECTORY = "InstallationDir";
        private const string VALUE_VERSION = "Version";
        private const string VALUE_BUILD_DATE = "BuildDate";
        private const string VALUE_BUILD_NUMBER = "BuildNumber";
        private const string VALUE_PRODUCT_NAME = "ProductName";
        private const string VALUE_DEFAULT_LANGUAGE = "DefaultLanguage";
        private const string VALUE_LANGUAGEOVERRIDE = "LanguageOverride";
        private const string VALUE_HelloClientLevel = "HelloClientLevel";

        private const string VALUE_LOG_FILE = @"FileName";
        private const string VALUE_LOG_LEVEL = @"Level";
        private const string VALUE_LOG_DURATION = @"LogDuration";

        /// <summary>
        /// Pending registry file in the install directory. The constructor imports it with regedit
        /// and then deletes it, so its contents are applied at most once.
        /// </summary>
        private const string REG_FILE_NAME = "start.reg";
        private const string SCHEDULER_FILE_NAME = "telrevex.txt";
        private const string SCHEDULER_INSTALL_PATH = "InstallPath";
        private const string REGEDIT = "Regedit";
        private const string PREFERENCES = "Preferences";
        private const string SCHEDULER_PROCESS_NAME = "scheduler_proxy";
        /// <summary>
        /// RecoveryFlag is stored as these lowercase strings and compared with Equals, so a stored
        /// "True" counts as not set.
        /// </summary>
        private const string TRUE = "true";
        private const string FALSE = "false";
        private const string SCHEMAS = "Schemas";
        /// <summary>
        /// Returned by HTTPCustomHeader: the first when InvokeStyle equals STARTMODE, the second
        /// for any other style.
        /// </summary>
        private const string GUIIDENTIFIER = "VELNELIX3MSPECIAL";
        private const string SCHEDULERIDENTIFIER = "VELNELIX3SSPECIAL";
        public const string STARTMODE = "GUI";

        //User variables
        private string localRepositoryTimeOut;

        private string askBeforeClosing;
        private string askBeforeRemove;
        private string displayLicenseNotice;
        private string ignoreRMLicCRCSize;
        private string user;
        /// <summary>
        /// Holds the Base64 form made by SetPassword, both when loaded by FillUserAttributes and
        /// when written back by fillUserReg. The Password property decodes it on each read.
        /// </summary>
        private string password;
        private string csMaxAttempts;
        private string schedulerAbility;
        private string schedulerLock;
        private string schedulerNotifyMode;
        private string schedulerNotifyOptions;
        private string schedulerSearchMode;
        private string schedulerFrecuency;
        private string schedulerRunOn;
        private string schedulerRunAt;
        private string schedulerInstalled;
        private string schedulerPath;
        private string schedulerLastRunDate;
        private string adminEmailAddress;
        /// <summary>
        /// Same encoded form as password, decoded on each read by AdminEmailPassword.
        /// </summary>
        private string adminEmailPassword;
        private string adminEmailUser;
        private string adminSMTPServer;
        private string adminEmailCc;
        private string adminEmailBcc;
        private string adminEmailFrom;
        private string smtpServerPort;
        private string smtpUseSsl;
        private string localRepositoryLocation;
        private string showLocalPackage;
        private string localReposistoryBlockSize;
        private string packageDirectoryLocation;
        private string repositorySearchSubFolder;
        /// <summary>
        /// Raw comma-separated entries as stored in the user settings. The Systems property parses
        /// them into Triplet objects and serializes them back.
        /// </summary>
        private string[] systems;
        private string contactQuest;
        private string clientLevel;
        private string invokeStyle;
        private string recoveryFlag;

        private string firstTimeRunning;
        private string[] osList;
        private string[] languagesCodes;

        //Timeouts
        private string questTimeOut;
        private string downloadTimeOut;

        private string selectionServer;
        private string[] domains;

        //HTTPS
        private string httpsPackageBlockSize;
        private string httpsPackageRetryLimit;
        private string httpsPackageRetryWaitTime;
        private string httpsPackageServerName;
        private string httpsHelloServerName;
        private string[] httpsPackageDomains;

        private SeverityType defaultUpdateSeverity;

        /// <summary>
        /// Static and returned by reference through the static properties below, so every caller
        /// reads and changes the same dictionary for the life of the process.
        /// </summary>
        private static Dictionary<string, Update> alreadyDownloadedUpdates = new Dictionary<string, Update>();

        private static Dictionary<string, Update> revisedUpdates = new Dictionary<string, Update>();
        private static Dictionary<string, string> xml2NameRevisedUpdates = new Dictionary<string, string>();
        private Velnelix.Beans.UpdateStatus defaultUpdateStatus = Velnelix.Beans.UpdateStatus.None;
        private DisplayUpdateLicense defaultUpdateLicenseDisplay = DisplayUpdateLicense.Default;
        private Telrevex.Log.ILogger logger = LogManager.Logger;

        /// <summary>
        /// When the third field of a system entry equals one of these codes exactly, Systems stores
        /// an empty Desc instead of that text.
        /// </summary>
        private static ArrayList arLangList = new ArrayList() { "EN", 
                                                                "FR", "DE", "IT", "ES", "DA", "NL", "FI",
                                                                "NO", "SV", "PTB", "RU", "JP", "KO", "CHS", "CHT"
                                                              };

        /// <summary>
        /// Runs the whole load once through Instance. The pending reg file is imported before any
        /// field is read, so its values are seen. Policies are copied after the fields are filled.
        /// Any exception inside the try, including the empty-list check, leads to the recovery
        /// branch.
        /// </summary>
        private SettingsManager()
        {
            // InstallDirectory is read outside the try, so a missing product key throws from the
            // constructor without reaching the recovery logic.
            string pathToRegFile = InstallDirectory + @"\" + REG_FILE_NAME;
            try
            {
                logger.Information("Starting Settings Manager Instance");
                logger.Information("Calling the RegiFileProcessor");
                // Passing true deletes start.reg after the import, so the same file is not applied
                // again on the next start.
                RegFileProcessor(pathToRegFile, true);
                logger.Information("Returning from the RegFileProcessor");

                //Creation of User and UC objects
                FillUserAttributes(PREFERENCES);
                // Must run after FillUserAttributes, because FillUCAttributes reads
                // localRepositoryLocation to decide FirstTimeRunning.
                FillUCAttributes(PREFERENCES);
                // Writes into the Preferences tree, which needs write access to that HKLM key. A
                // failure here also leads to the recovery branch.
                PoliciesOverPreferences();

                ////Checking the OSList and LanguageList are there.
                if ((this.OsList.Length == 0) || (this.LanguagesCodes.Length == 0))
                {
                    // An empty OS or language array is treated as a failed load. A null array
                    // throws NullReferenceException on Length, which also lands in the catch.
                    throw new Exception("OsList or LanguagesCodes array are empty!!!");
                }

                // When started by the scheduler, a "SHOW" lock becomes "DISABLE" for this
                // instance. A null InvokeStyle or SchedulerLock throws here and leads to recovery.
                if (InvokeStyle.Equals("SCHEDULER") && SchedulerLock.Equals("SHOW"))
                {
                    this.SchedulerLock = "DISABLE";
                }

                //Recovery reg flag initialized
                RecoveryFlag = FALSE;
                // Writes "false" through a fresh RUCSettings, so a load that succeeds clears any
                // flag left by an earlier recovery.
                new RUCSettings(PREFERENCES).RecoveryFlag = RecoveryFlag;
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e);
                // Default used when the flag cannot be read, so a missing RecoveryFlag is treated
                // like "false" and recovery is attempted.
                string recoveryProcess = FALSE;

                try
                {
                    // Reads the flag from the General key through Settings, using the ROOT hive
                    // name, independently of the fields that failed to load.
                    recoveryProcess = Settings.getRegistryValueSZ(ROOT,
                            "SOFTWARE\\Evritra\\Update Retriever\\Preferences\\UCSettings\\General",
                            "RecoveryFlag");
                }
                catch (Exception error)
                {
                    logger.Warning("Recovery Flag does not exist!!!\n" + error.Message);
                }

                // "true" means the previous construction already restored default.reg and loading
                // failed again. Resetting the flag and shutting down stops an endless
                // recover-and-restart cycle.
                if (recoveryProcess.Equals(TRUE))
                {
                    logger.Error(e.Message, e);
                    //Reseting recovery flag to avoid infinite loop
                    Settings.setRegistryValueSZ(ROOT,
                        "SOFTWARE\\Evritra\\Update Retriever\\Preferences\\UCSettings\\General",
                        "RecoveryFlag",
                        FALSE);
                    // Carries a fixed message; the underlying exception only reaches the log.
                    throw new SettingsManagerShutDownException("Error loading properties from Windows Registry.");
                }
                else
                {
                    logger.Error(e.Message, e);
                    // The default registry file is passed with false, so it is kept and can be
                    // imported again on any later recovery.
                    pathToRegFile = InstallDirectory + @"default\default.reg";
                    RegFileProcessor(pathToRegFile, false);
                    PoliciesOverPreferences();
                    // Set only after the defaults are imported and the policies reapplied, so the
                    // next construction knows a recovery has already happened.
                    Settings.setRegistryValueSZ(ROOT,
                            "SOFTWARE\\Evritra\\Update Retriever\\Preferences\\UCSettings\\General",
                            "RecoveryFlag",
                            TRUE);
                    // Because the constructor throws, instance stays null. The next Instance
                    // access constructs again from the restored defaults, and if that load also
                    // fails it takes the shutdown branch above.
                    throw new SettingsManagerRebootException("Error loading properties from Windows Registry.");
                }
            }
        }

        /// <summary>
        /// A missing key makes OpenSubKey return null, and a missing value makes GetValue return
        /// null. Both then raise NullReferenceException, which is caught and returned as null.
        /// Other exceptions, such as access errors, are not caught.
        /// </summary>
        private static String GetRegValue(String keyPath, String keyName)
        {
            String myValue = null;
            try
            {
                RegistryKey mykey = Registry.LocalMachine.OpenSubKey(keyPath);
                myValue = mykey.GetValue(keyName).ToString();
            }
            catch (NullReferenceException e)
            {
                Console.WriteLine(e.StackTrace.ToString());
                return null;
            }
            return myValue;
        }

        //Singleton needed methods

        public static SettingsManager Instance
        {
            get
            {
                // The first access runs the full load and recovery sequence, so it may import
                // registry files and throw SettingsManagerRebootException or
                // SettingsManagerShutDownException.
                if (instance == null)
                {
                    instance = new SettingsManager();
                }
                return instance;
            }
        }

        public static string InstallDirectory
        {
            get
            {
                // There is no fallback: a missing product key throws NullReferenceException, and a
                // non-string value yields null. The constructor appends "\start.reg" and
                // "default\default.reg" to this path.
                return Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_DIRECTORY) as string;
            }
        }

        public static string AppDataFolder
        {
            get
            {
                if (appDataFoler != string.Empty)
                    return appDataFoler;
                // Built from the ALLUSERSPROFILE environment variable plus a fixed two-level
                // subfolder that ends in a backslash, then cached in appDataFoler.
                appDataFoler = Path.Combine(System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Evritra\\UpdateRetriever\\");
                if (appDataFoler != string.Empty)
                    return appDataFoler;
                appDataFoler = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evritra\\UpdateRetriever\\");
                return appDataFoler;
            }
        }

        public static string SchemasDirectory
        {
            get
            {
                return Path.Combine(SettingsManager.InstallDirectory, SettingsManager.SCHEMAS);
            }
        }

        public static String MaximumKilobytes
        {
            get
            {
                try
                {
                    // The catch covers only a missing Logging key, where OpenSubKey returns null.
                    // If the key exists but the value is absent or not a string, the as cast gives
                    // null instead of the default.
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.LOGGING_KEY).GetValue(SettingsManager.MAXIMUM_KILOBYTES) as string;
                }
                catch
                {
                    return "10240";
                }
            }
        }

        public static String OverflowAction
        {
            get
            {
                try
                {
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.LOGGING_KEY).GetValue(SettingsManager.OVERFLOW_ACTION) as string;
                }
                catch
                {
                    return "OverwriteAsNeeded";
                }
            }
        }

        public static String MinimumRetentionDays
        {
            get
            {
                try
                {
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.LOGGING_KEY).GetValue(SettingsManager.MINIMUM_RETENTION_DAYS) as string;
                }
                catch
                {
                    return "0";
                }
            }
        }

        public static String IsEnabled
        {
            get
            {
                try
                {
                    // Tracing values follow the same rule with TRACING_KEY: the literal default is
                    // returned only when that key cannot be opened.
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.TRACING_KEY).GetValue(SettingsManager.IS_ENABLED) as string;
                }
                catch
                {
                    return "Yes";
                }
            }
        }

        public static String LogMode
        {
            get
            {
                try
                {
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.TRACING_KEY).GetValue(SettingsManager.LOG_MODE) as string;
                }
                catch
                {
                    return "Circular";
                }
            }
        }

        public static String MaximumSizeInBytes
        {
            get
            {
                try
                {
                    return Registry.LocalMachine.OpenSubKey(SettingsManager.TRACING_KEY).GetValue(SettingsManager.MAXIMUM_SIZE_IN_BYTES) as string;
                }
                catch
                {
                    return "1052672";
                }
            }
        }

        public static string Version
        {
            get
            {
                // This is a direct cast, unlike the as casts above. A value stored as a non-string
                // type throws InvalidCastException, a missing value gives null, and a missing
                // product key throws NullReferenceException. The product properties that follow
                // behave the same way.
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_VERSION);
            }
        }

        public static string BuildDate
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_BUILD_DATE);
            }
        }

        public static string BuildNumber
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_BUILD_NUMBER);
            }
        }

        public static string ProductName
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_PRODUCT_NAME);
            }
        }

        public static string DefaultLanguage
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_DEFAULT_LANGUAGE);
            }
        }

        public static string LanguageOverride
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_LANGUAGEOVERRIDE);
            }
        }

        public static string HelloClientLevel
        {
            get
            {
                return (string)Registry.LocalMachine.OpenSubKey(SettingsManager.PRODUCT_KEY).GetValue(SettingsManager.VALUE_HelloClientLevel);
            }
        }

        public static Dictionary<string, Update> AlreadyDownloadedUpdates
        {
            get
            {
                // Returns the shared static dictionary itself, not a copy.
                return SettingsManager.alreadyDownloadedUpdates;
            }
        }

        public static Dictionary<string, Update> RevisedUpdates
        {
            get
            {
                return revisedUpdates;
            }
        }

        public static Dictionary<string, string> XML2NameRevisedUpdates
        {
            get
            {
                return xml2NameRevisedUpdates;
            }
        }

        //Get and Set Methods.

        #region Accessors

        public string LocalRepositoryTimeOut
        {
            get
            {
                return this.localRepositoryTimeOut;
            }
            set
            {
                this.localRepositoryTimeOut = value;
            }
        }

        public string AskBeforeClosing
        {
            get
            {
                return this.askBeforeClosing;
            }
            set
            {
                this.askBeforeClosing = value;
            }
        }

        public string AskBeforeRemove
        {
            get
            {
                return this.askBeforeRemove;
            }
            set
            {
                this.askBeforeRemove = value;
            }
        }

        public string DisplayLicenseNotice
        {
            get
            {
                return this.displayLicenseNotice;
            }
            set
            {
                this.displayLicenseNotice = value;
            }
        }

        public string IgnoreRMLicCRCSize
        {
            get
            {
                return ("YES");
            }
            set
            {
                this.ignoreRMLicCRCSize = value;
            }
        }

        public Velnelix.Beans.UpdateStatus DefaultUpdateStatus
        {
            get
            {
                return this.defaultUpdateStatus;
            }
            set
            {
                this.defaultUpdateStatus = value;
            }
        }

        public SeverityType DefaultUpdateSeverity
        {
            get
            {
                return this.defaultUpdateSeverity;
            }
            set
            {
                this.defaultUpdateSeverity = value;
            }
        }

        public DisplayUpdateLicense DefaultUpdateLicenseDisplay
        {
            get
            {
                return this.defaultUpdateLicenseDisplay;
            }
            set
            {
                this.defaultUpdateLicenseDisplay = value;
            }
        }

        public string LocalRepositoryLocation
        {
            get
            {
                return this.localRepositoryLocation;
            }
            set
            {
                this.localRepositoryLocation = value;
            }
        }

        public string ShowLocalPackage
        {
            get
            {
                return this.showLocalPackage;
            }
            set
            {
                this.showLocalPackage = value;
            }
        }

        public string LocalRepositoryBlockSize
        {
            get
            {
                return this.localReposistoryBlockSize;
            }
            set
            {
                this.localReposistoryBlockSize = value;
            }
        }

        public string PackageDirectoryLocation
        {
            get
            {
                return this.packageDirectoryLocation;
            }
            set
            {
                this.packageDirectoryLocation = value;
            }
        }

        public string RepositorySearchSubFolder
        {
            get
            {
                return this.repositorySearchSubFolder;
            }
            set
            {
                this.repositorySearchSubFolder = value;
            }
        }

        public string User
        {
            get
            {
                return this.user;
            }
            set
            {
                this.user = value;
            }
        }

        public string Password
        {
            get
            {
                return GetPassword(password);
            }
            set
            {
                this.password = SetPassword(value);
            }
        }

        public string CSMaxAttempts
        {
            get
            {
                return this.csMaxAttempts;
            }
            set
            {
                this.csMaxAttempts = value;
            }
        }

        public string HTTPSPackageBlockSize
        {
            get
            {
                return this.httpsPackageBlockSize;
            }
            set
            {
                this.httpsPackageBlockSize = value;
            }
        }

        public string HTTPSPackageRetryLimit
        {
            get
            {
                return this.httpsPackageRetryLimit;
            }
            set
            {
                this.httpsPackageRetryLimit = value;
            }
        }

        public string HTTPSPackageRetryWaitTime
        {
            get
            {
                return this.httpsPackageRetryWaitTime;
            }
            set
            {
                this.httpsPackageRetryWaitTime = value;
            }
        }

        public string HTTPSPackageServerName
        {
            get
            {
                return this.httpsPackageServerName;
            }
            set
            {
                this.httpsPackageServerName = value;
            }
        }

        public string HTTPSHelloServerName
        {
            get
            {
                return this.httpsHelloServerName;
            }
            set
            {
                this.httpsHelloServerName = value;
            }
        }

        public string[] HTTPSPackageDomains
        {
            get
            {
                return this.httpsPackageDomains;
            }
            set
            {
                this.httpsPackageDomains = value;
            }
        }

        public Triplet[] Systems
        {
            get
            {

                // Null or empty storage gives an empty array, never null.
                if (systems == null || systems.Length == 0)
                {
                    return new Triplet[0];
                }

                Hashtable hashedSystems = new Hashtable();
                ArrayList arList = new ArrayList();

                foreach (string s in this.systems)
                {
                    // Each entry is split on commas, so "X1,W" gives two parts and "X1,W,FR" gives
                    // three. Entries with any other count, such as a Desc that contains a comma,
                    // are skipped without notice.
                    string[] keySitesInfo = s.Split(',');

                    if (keySitesInfo.Length == 2 || keySitesInfo.Length == 3)
                    {
                        Triplet itemTriplet = new Triplet();
                        itemTriplet.MTM = keySitesInfo[0].Trim();
                        itemTriplet.OS = keySitesInfo[1].Trim();
                        // Parts are trimmed before the check. A third part that is a language code
                        // is dropped, so "X1, W, FR" gets an empty Desc, while "X1, W, Lab" keeps
                        // "Lab".
                        if (keySitesInfo.Length == 3)
                            if (arLangList.Contains(keySitesInfo[2].Trim()))
                                itemTriplet.Desc = "";
                            else
                                itemTriplet.Desc = keySitesInfo[2].Trim();
                        else
                            itemTriplet.Desc = "";

                        // Duplicates are collapsed by the string that Triplet.ToString("-")
                        // produces, and the first entry with a given key is kept.
                        if (!hashedSystems.ContainsKey(itemTriplet.ToString("-")))
                        {
                            hashedSystems.Add(itemTriplet.ToString("-"), itemTriplet);
                        }
                    }
                }

                // Hashtable enumeration order is not insertion order, so the returned array need
                // not follow the stored order.
                foreach (DictionaryEntry de in hashedSystems)
                {
                    arList.Add(de.Value);
                }

                return arList.ToArray(typeof(Triplet)) as Triplet[];
            }
            set
            {
                // Each Triplet is written as three comma-joined fields even when Desc is empty
                // ("X1,W,"), which the getter reads back as a three-part entry with an empty Desc.
                // A null array clears the storage, and a null element throws
                // NullReferenceException.
                Triplet[] systems = value;
                if (systems == null)
                {
                    this.systems = null;
                    return;
                }
                ArrayList list = new ArrayList();
                string pair = null;

                foreach (Triplet s in systems)
                {
                    pair = s.MTM + "," + s.OS + "," + s.Desc;
                    list.Add(pair);
                }
                this.systems = list.ToArray(typeof(string)) as string[];
            }
        }

        public string SchedulerAbility
        {
            get
            {
                return this.schedulerAbility;
            }
            set
            {
                this.schedulerAbility = value;
            }
        }

        public string SchedulerLock
        {
            get
            {
                return this.schedulerLock;
            }
            set
            {
                this.schedulerLock = value;
            }
        }

        public string SchedulerSearchMode
        {
            get
            {
                return this.schedulerSearchMode;
            }
            set
            {
                this.schedulerSearchMode = value;
            }
        }

        public string SchedulerNotifyMode
        {
            get
            {
                return this.schedulerNotifyMode;
            }
            set
            {
                this.schedulerNotifyMode = value;
            }
        }

        public string SchedulerNotifyOptions
        {
            get
            {
                return this.schedulerNotifyOptions;
            }
            set
            {
                this.schedulerNotifyOptions = value;
            }
        }

        public string SchedulerFrecuency
        {
            get
            {
                return this.schedulerFrecuency;
            }
            set
            {
                this.schedulerFrecuency = value;
            }
        }

        public string SchedulerRunOn
        {
            get
            {
                return this.schedulerRunOn;
            }
            set
            {
                this.schedulerRunOn = value;
            }
        }

        public string SchedulerRunAt
        {
            get
            {
                return this.schedulerRunAt;
            }
            set
            {
                this.schedulerRunAt = value;
            }
        }

        public string SchedulerLastRunDate
        {
            get
            {
                return this.schedulerLastRunDate;
            }
            set
            {
                this.schedulerLastRunDate = value;
            }
        }

        public string SchedulerInstalled
        {
            get
            {
                return this.schedulerInstalled;
            }
            set
            {
                this.schedulerInstalled = value;
            }
        }

        public string SchedulerPath
        {
            get
            {
                return this.schedulerPath;
            }
            set
            {
                this.schedulerPath = value;
            }
        }

        public string AdminEmailAddress
        {
            get
            {
                return this.adminEmailAddress;
            }
            set
            {
                this.adminEmailAddress = value;
            }
        }

        public string AdminEmailUser
        {
            get
            {
                return this.adminEmailUser;
            }
            set
            {
                this.adminEmailUser = value;
            }
        }

        public string AdminEmailPassword
        {
            get
            {
                return GetPassword(adminEmailPassword);
            }
            set
            {
                this.adminEmailPassword = SetPassword(value);
            }
        }

        public string AdminSMTPServer
        {
            get
            {
                return this.adminSMTPServer;
            }
            set
            {
                this.adminSMTPServer = value;
            }
        }

        public string AdminEmailCc
        {
            get
            {
                return this.adminEmailCc;
            }
            set
            {
                this.adminEmailCc = value;
            }
        }

        public string AdminEmailBcc
        {
            get
            {
                return this.adminEmailBcc;
            }
            set
            {
                this.adminEmailBcc = value;
            }
        }

        public string AdminEmailFrom
        {
            get
            {
                return this.adminEmailFrom;
            }
            set
            {
                this.adminEmailFrom = value;
            }
        }

        public string SmtpServerPort
        {
            get
            {
                return this.smtpServerPort;
            }
            set
            {
                this.smtpServerPort = value;
            }
        }

        public string SmtpUseSsl
        {
            get
            {
                return this.smtpUseSsl;
            }
            set
            {
                this.smtpUseSsl = value;
            }
        }

        public string ClientLevel
        {
            get
            {
                return this.clientLevel;
            }
            set
            {
                this.clientLevel = value;
            }
        }

        public string ContactQuest
        {
            get
            {
                return this.contactQuest;
            }
            set
            {
                this.contactQuest = value;
            }
        }

        public string[] LanguagesCodes
        {
            get
            {
                return this.languagesCodes;
            }
            set
            {
                this.languagesCodes = value;
            }
        }

        public string[] OsList
        {
            get
            {
                return this.osList;
            }
            set
            {
                this.osList = value;
            }
        }

        public string QuestTimeOut
        {
            get
            {
                return this.questTimeOut;
            }
            set
            {
                this.questTimeOut = value;
            }
        }

        public string DownloadTimeOut
        {
            get
            {
                return this.downloadTimeOut;
            }
            set
            {
                this.downloadTimeOut = value;
            }
        }

        public string SelectionServer
        {
            get
            {
                return this.selectionServer;
            }
            set
            {
                this.selectionServer = value;
            }
        }

        public string[] Domains
        {
            get
            {
                return this.domains;
            }
            set
            {
                this.domains = value;
            }
        }

        //Accessors for the Static Variables Fileds
        public static string LoggerLevel
        {
            get
            {
                return logLevel;
            }
            set
            {
                logLevel = value;
            }
        }

        public static string LoggerFileName
        {
            get
            {
                return logFileName;
            }
            set
            {
                logFileName = value;
            }
        }

        /// <summary>
        /// Has no setter, so the duration read at type initialization is the value fillUCReg writes
        /// back.
        /// </summary>
        public static int LoggerDuration
        {
            get
            {
                return logDuration;
            }
        }

        public string InvokeStyle
        {
            get
            {
                return this.invokeStyle;
            }
            set
            {
                this.invokeStyle = value;
            }
        }

        public string RecoveryFlag
        {
            get
            {
                return this.recoveryFlag;
            }
            set
            {
                this.recoveryFlag = value;
            }
        }

        public string FirstTimeRunning
        {
            get
            {
                return firstTimeRunning;
            }
            set
            {
                firstTimeRunning = value;
            }
        }

        public string HTTPCustomHeader
        {
            get
            {
                // The comparison is ordinal and case-sensitive, so "gui", "SCHEDULER" and null all
                // select the scheduler identifier.
                if (InvokeStyle == STARTMODE)
                {
                    return GUIIDENTIFIER;
                }
                else
                {
                    return SCHEDULERIDENTIFIER;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Decodes the password
        /// </summary>
        private string GetPassword(string pw)
        {
            try
            {
                // Reverses SetPassword: the Base64 text becomes bytes, and each byte becomes the
                // char with that code (0–255), so "YWI=" gives bytes 97, 98 and returns "ab".
                byte[] crpPass = Convert.FromBase64String(pw);
                char[] convertCrypPass = new char[crpPass.Length];
                for (int i = 0; i < crpPass.Length; i++)
                {
                    convertCrypPass[i] = Convert.ToChar(crpPass[i]);
                }
                return new String(convertCrypPass);
            }
            catch (Exception e)
            {
                logger.Error("Error getting the password. " + e.Message, e);
                // A null or malformed stored value is logged and read as an empty password instead
                // of throwing.
                return "";
            }
        }

        /// <summary>
        /// Encodes the password
        /// </summary>
        private string SetPassword(string pw)
        {
            string credentialsPassword = pw;

            // A null pw throws NullReferenceException here, since this method has no catch, unlike
            // GetPassword.
            char[] charPass = credentialsPassword.ToCharArray();
            byte[] entryPass = new byte[charPass.Length];

            for (int i = 0; i < credentialsPassword.Length; i++)
            {
                // Convert.ToByte(char) throws OverflowException for a char above 255, so only
                // characters in that range can be stored.
                entryPass[i] = Convert.ToByte(charPass[i]);
            }

            // Returns the Base64 text of those bytes, so "ab" becomes bytes 97, 98 and then
            // "YWI=". This is the form the password and adminEmailPassword fields hold.
            return Convert.ToBase64String(entryPass);
        }

        /// <summary>
        /// Execute an external command and returns the exit code of process that was executed.
        /// </summary>
        int runCmd(string cmd, string sArgs)
        {
            System.Diagnostics.ProcessStartInfo startInfo;
            System.Diagnostics.Process mEXE = new System.Diagnostics.Process();

            // A null or empty sArgs uses the one-argument ProcessStartInfo and is set to "" only
            // for the log line.
            if ((sArgs == null) || (sArgs == ""))
            {
                startInfo = new System.Diagnostics.ProcessStartInfo(cmd);
                sArgs = "";
            }
            else
            {
                startInfo = new System.Diagnostics.ProcessStartInfo(cmd, sArgs);
            }

            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            mEXE.StartInfo = startInfo;
            logger.Information("\n\nFileName Path: " + mEXE.StartInfo.FileName.ToString() + " " + sArgs + "\n\n");
            // Start runs outside the try, so a missing executable throws to the caller instead of
            // returning a code.
            mEXE.Start();
            int retCode = 0;

            try
            {
                // WaitForExit without a timeout blocks until the process ends, and the loop checks
                // HasExited again afterwards.
                while (!mEXE.HasExited)
                    mEXE.WaitForExit();

                retCode = mEXE.ExitCode;
                mEXE.Close();
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e);
            }

            // Returns 0 when waiting or reading ExitCode failed, so 0 alone does not show that the
            // command succeeded.
            return retCode;
        }

        /// <summary>
        /// Runs the REGEDIT command to edit the windows registry with
        /// the information on the reg file, before rebooting the system.
        /// </summary>
        /// <param name="regFilePath">Full path to the reg file.</param>
        /// <returns></returns>
        private void RegFileProcessor(string regFilePath, bool deleteRegFileAfterProcessing)
        {
            logger.Information("Path to reg file: " + regFilePath);

            // A missing file is only logged, and the constructor goes on reading the registry as
            // it stands.
            if (File.Exists(regFilePath))
            {
                try
                {
                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                    // regedit's /s switch imports the file without confirmation dialogs.
                    string Params = "/s \"" + regFilePath + " \"";

                    logger.Information("Parameters to use-> " + Params);

                    System.Diagnostics.ProcessStartInfo startinfo = new System.Diagnostics.ProcessStartInfo(REGEDIT, Params);
                    startinfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    proc.StartInfo = startinfo;
                    proc.Start();

                    // Blocks until regedit exits, so the imported values are in place before
                    // FillUserAttributes reads them.
                    while (!proc.HasExited)
                    {
                        proc.WaitForExit();
                    }
                    proc.Close();
                }
                catch (Exception ex)
                {
                    logger.Error("An error ocurred while executing Regedit.", ex);
                }

                // Deletion runs after the try/catch, so the file is removed even when regedit
                // failed to start. An error from File.Delete itself propagates to the caller.
                if (deleteRegFileAfterProcessing)
                {
                    logger.Information("Deleting " + regFilePath + "...");
                    File.Delete(regFilePath);
                    logger.Information(regFilePath + " was deleted");
                }
            }
            else
            {
                logger.Information(regFilePath + " file not found");
            }
        }

        /// <summary>
        /// Sets the values for the class variables.
        /// </summary>
        private void FillUserAttributes(string type)
        {
            logger.Information("Filling User Attributes");

            // type is passed on to RUserSettings; the constructor passes PREFERENCES. Each
            // property below fills one field.
            UserInterface userSettings = new RUserSettings(type);

            //LocalRepository
            localRepositoryTimeOut = userSettings.LocalRepositoryTimeOut;
            askBeforeClosing = userSettings.AskBeforeClosing;
            askBeforeRemove = userSettings.AskBeforeRemove;
            displayLicenseNotice = userSettings.DisplayLicenseNotice;
            localRepositoryLocation = userSettings.LocalRepositoryLocation;

            //ClientSettings
            user = userSettings.User;
            // Copied without decoding, so the field keeps the stored Base64 form that the Password
            // property decodes.
            password = userSettings.Password;
            csMaxAttempts = userSettings.CSMaxAttempts;

            //Scheduler Options			
            schedulerAbility = userSettings.SchedulerAbility;
            schedulerLock = userSettings.SchedulerLock;
            schedulerNotifyOptions = userSettings.SchedulerNotifyOptions;
            schedulerNotifyMode = userSettings.SchedulerNotifyMode;
            schedulerSearchMode = userSettings.SchedulerSearchMode;
            schedulerFrecuency = userSettings.SchedulerFrecuency;
            schedulerRunOn = userSettings.SchedulerRunOn;
            schedulerRunAt = userSettings.SchedulerRunAt;

            //Email Settings
            adminEmailAddress = userSettings.AdminEmailAddress;
            // Also copied in stored form and decoded by AdminEmailPassword.
            adminEmailPassword = userSettings.AdminEmailPwd;
            adminEmailUser = userSettings.AdminEmailUser;
            adminEmailCc = userSettings.AdminEmailCc;
            adminEmailBcc = userSettings.AdminEmailBcc;
            adminEmailFrom = userSettings.AdminEmailFrom;
            smtpServerPort = userSettings.SmtpServerPort;
            smtpUseSsl = userSettings.SmtpUseSsl;
            adminSMTPServer = userSettings.AdminSMTPServer;

            //Repository Options
            localRepositoryLocation = userSettings.LocalRepositoryLocation;
            showLocalPackage = userSettings.ShowLocalPackage;
            packageDirectoryLocation = userSettings.PackageDirectoryLocation;
            repositorySearchSubFolder = userSettings.RepositorySearchSubFolder;

            //Systems trip property.
            systems = userSettings.Systems;
            
            // To get description from MTOS xml 
            Gui.Util.Tools.SetDescriptionFromMTOS(systems);

            //Default Update status
            defaultUpdateStatus = userSettings.DefaultUpdateStatus;

            //Default Update severity
            defaultUpdateSeverity = userSettings.DefaultUpdateSeverity;

            //Default Update license display
            defaultUpdateLicenseDisplay = userSettings.DefaultUpdateLicenseDisplay;

            logger.Information("Finished filling User Attributes");
        }

        /// <summary>
        /// Sets the values for the class variables.
        /// </summary>
        private void FillUCAttributes(string type)
        {

            logger.Information("Filling UCAttributes");

            // Runs after FillUserAttributes, whose localRepositoryLocation the FirstTimeRunning
            // rule below depends on.
            UCInterface ucSettings = new RUCSettings(type);
            localReposistoryBlockSize = ucSettings.LocalRepositoryBlockSize;
            schedulerInstalled = ucSettings.Installed;
            schedulerPath = ucSettings.Path;
            schedulerLastRunDate = ucSettings.LastRunDate;

            //Client System Options
            clientLevel = ucSettings.ClientLevel;
            contactQuest = ucSettings.ContactQuest;

            //Filtering systems by OS's and languages
            osList = ucSettings.OsList;
            // Once this method returns, the constructor rejects an empty OS or language array.
            languagesCodes = ucSettings.LanguagesCodes;

            //Invoker System
            invokeStyle = ucSettings.InvokeStyle;

            //Timeouts
            questTimeOut = ucSettings.QuestTimeOut;
            downloadTimeOut = ucSettings.DownloadTimeOut;

            //Recovery flag
            recoveryFlag = ucSettings.RecoveryFlag;

            //Default Server Selection Option
            selectionServer = ucSettings.SelectionServer;

            // HTTP settings
            domains = ucSettings.Domains;

            // HTTPS package settings
            httpsPackageBlockSize = ucSettings.HTTPSPackageBlockSize;
            httpsPackageDomains = ucSettings.HTTPSPackageDomains;
            httpsPackageRetryLimit = ucSettings.HTTPSPackageRetryLimit;
            httpsPackageRetryWaitTime = ucSettings.HTTPSPackageRetryWaitTime;
            httpsPackageServerName = ucSettings.HTTPSPackageServerName;
            httpsHelloServerName = ucSettings.HTTPSHelloServerName;

            firstTimeRunning = ucSettings.FirstTimeRunning;

            // A "YES" in any case becomes "NO" when a local repository location is already set.
            // For example, "yes" with "D:\Repo" becomes "NO", while "yes" with "" stays "yes". A
            // null in either value skips the rule.
            if (firstTimeRunning != null && localRepositoryLocation != null)
                if ((firstTimeRunning.ToUpper() == "YES") && (localRepositoryLocation.Length > 0))
                    firstTimeRunning = "NO";


            logger.Information("Finished filling UCAttributes");
        }

        /// <summary>
        /// Overwrites the values from Preferences to Policies
        /// </summary>
        private void PoliciesOverPreferences()
        {
            logger.Information("Overwriting Policies over Preferences.");


            // Both keys must exist. A null from OpenSubKey makes GetSubKeys throw
            // NullReferenceException, which during construction leads to recovery.
            RegistryKey policies = Registry.LocalMachine.OpenSubKey(POLICIES_KEY);
            RegistryKey preferences = Registry.LocalMachine.OpenSubKey(PREFERENCES_KEY);

            // Each list holds entries such as "UCSettings\General\RecoveryFlag": the subkey chain
            // relative to the root followed by the value name.
            SortedList polList = GetSubKeys(policies);
            SortedList prefList = GetSubKeys(preferences);

            // Each policy path is compared with every preference path, so p policy and q
            // preference entries cost up to p×q string comparisons.
            for (int i = 0; i < polList.Count; i++)
            {
                string polSubKeyName = (string)polList.GetByIndex(i);
                // Splits at the last backslash, so "UCSettings\General\RecoveryFlag" gives polPath
                // "UCSettings\General" and polValue "RecoveryFlag". GetSubKeys lists only values
                // inside subkeys, so each entry has a backslash.
                string polPath = polSubKeyName.Substring(0, polSubKeyName.LastIndexOf("\\"));
                string polValue = polSubKeyName.Substring(1 + polSubKeyName.LastIndexOf("\\"));

                for (int j = 0; j < prefList.Count; j++)
                {
                    // A policy value is copied only if the same path exists under Preferences. A
                    // policy without a preference counterpart is ignored.
                    if (polSubKeyName.Equals((string)prefList.GetByIndex(j)))
                    {
                        Console.WriteLine("True");
                        // Reads the policy value as a string and writes it to the preference value
                        // with the same path, which is opened for writing.
                        String polVal = (string)(policies.OpenSubKey(polPath).GetValue(polValue));

                        if (!polVal.Equals(null))
                            preferences.OpenSubKey(polPath, true).SetValue(polValue, polVal);

                        // Setting j to Count ends the inner search after the first match.
                        j = prefList.Count;
                    }
                }
                Console.WriteLine(polList.GetByIndex(i));
            }
        }

        /// <summary>
        /// Returns a sorted list with all the subKeys in the tree for the incomming
        /// key.
        /// </summary>
        /// <param name="key"> A RegistryKey with the root reg you need to trees.</param>
        /// <returns>A SortedList with all the subKeys contained in the root key.</returns>
        private SortedList GetSubKeys(RegistryKey key)
        {
            // Values stored directly on key are not listed; only its subkeys are walked,
            // recursively.
            String[] rootKeys = key.GetSubKeyNames();
            SortedList list = new SortedList();
            for (int i = 0; i < rootKeys.Length; i++)
            {
                RegistryKey nextKey = key.OpenSubKey(rootKeys[i]);
                // For a subkey with children, the recursive entries come first and its own values
                // after. For example, A with value X and child B with value Y gives "A\B\Y" and
                // then "A\X".
                if (nextKey.SubKeyCount > 0)
                {
                    SortedList nextList = new SortedList();
                    nextList = GetSubKeys(nextKey);
                    // List keys are consecutive integers starting at the current count, so the
                    // SortedList order equals insertion order and GetByIndex returns entries in
                    // walk order.
                    int countlist = list.Count;
                    for (int j = 0; j < nextList.Count; j++)
                    {
                        list.Add(countlist + j, rootKeys[i] + "\\" + nextList.GetByIndex(j));
                    }
                    String[] nextList2 = nextKey.GetValueNames();
                    countlist = list.Count;
                    for (int j = 0; j < nextList2.Length; j++)
                    {
                        list.Add(countlist + j, rootKeys[i] + "\\" + nextList2[j]);
                    }
                }
                else
                {
                    // A leaf subkey contributes only its values, and a subkey with neither values
                    // nor children contributes nothing.
                    String[] nextList = nextKey.GetValueNames();
                    int countlist = list.Count;
                    for (int j = 0; j < nextList.Length; j++)
                    {
                        list.Add(countlist + j, rootKeys[i] + "\\" + nextList[j]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sets the previously read value or the entries in the Registry Variable.
        /// </summary>		
        private void fillUCReg(string Type)
        {
            logger.Information("Actualizing " + Type + " UC Windows Registry values.");

            // Setters on a fresh RUCSettings are how these values are written, and nothing is read
            // back from it. The constructor uses the same path for RecoveryFlag.
            UCInterface ucSettings = new RUCSettings(Type);
            ucSettings.ClientLevel = this.clientLevel;
            ucSettings.ContactQuest = this.contactQuest;
            ucSettings.OsList = this.osList;
            ucSettings.LanguagesCodes = this.languagesCodes;
            ucSettings.Domains = this.domains;
            ucSettings.HTTPSPackageBlockSize = this.httpsPackageBlockSize;
            ucSettings.HTTPSPackageDomains = this.httpsPackageDomains;
            ucSettings.HTTPSPackageRetryLimit = this.httpsPackageRetryLimit;
            ucSettings.HTTPSPackageRetryWaitTime = this.httpsPackageRetryWaitTime;
            ucSettings.HTTPSPackageServerName = this.httpsPackageServerName;
            ucSettings.HTTPSHelloServerName = this.httpsHelloServerName;
            ucSettings.Installed = this.schedulerInstalled;
            ucSettings.InvokeStyle = this.invokeStyle;
            ucSettings.LastRunDate = this.schedulerLastRunDate;
            ucSettings.LocalRepositoryBlockSize = this.localReposistoryBlockSize;
            // The logger values come from the static fields, so changes made through LoggerLevel
            // or LoggerFileName are saved here.
            ucSettings.LoggerDuration = logDuration; //Logger level is static.
            ucSettings.LoggerFileName = logFileName;
            ucSettings.LoggerLevel = logLevel;
            ucSettings.Path = this.schedulerPath;
            ucSettings.QuestTimeOut = this.questTimeOut;
            ucSettings.DownloadTimeOut = this.downloadTimeOut;
            // RecoveryFlag is written back from the field. After a load that succeeds, the
            // constructor has already reset it to "false", in the field and in the registry.
            ucSettings.RecoveryFlag = this.recoveryFlag;
            ucSettings.SelectionServer = this.selectionServer;

            ucSettings.FirstTimeRunning = this.firstTimeRunning;
        }

        /// <summary>
        /// Writes the current UC and user values back to the Windows Registry.
        /// </summary>		
        public void Close()
        {
            logger.Information("Closing Settings Manager.");
            // Property changes on the instance stay in memory until this runs. UC values are
            // written before user values.
            fillUCReg(PREFERENCES);
            fillUserReg(PREFERENCES);
        }

        /// <summary>
        /// Rewrites a .reg text file in place, replacing one value's data inside one section. For
        /// example, key "HKEY_LOCAL_MACHINE\X", entry "Level" and val "3" turn "Level"="2" into
        /// "Level"="3", and other lines are copied unchanged.
        /// </summary>
        public void RegFileEditor(string regPath, string key, string entry, string val)
        {
            // The reader stays open for the whole loop and is closed before the writer reopens the
            // same path.
            StreamReader file = new StreamReader(regPath);
            String linea = "";
            StringBuilder regFile = new StringBuilder();
            int hasLetters = 0;
            bool wentThrough = true;

            while (wentThrough)
            {
                try
                {
                    // The end of the file is found when ReadLine returns null and the StartsWith
                    // call throws NullReferenceException, which the catch below turns into leaving
                    // the loop.
                    linea = file.ReadLine();

                    // The section match is a prefix test on "[key]", so the key must match the
                    // header text exactly, case included.
                    if (linea.StartsWith("[" + key + "]"))
                    {
                        regFile.Append(linea + "\n");

                        // Copies the section up to its first blank line. A section that runs to
                        // the end of the file ends through the same null exception.
                        while (!linea.Equals(""))
                        {
                            linea = file.ReadLine();

                            // This is a prefix test on the quoted name, so entry "Log" also
                            // matches "LogDuration". The new data is always written as a quoted
                            // string.
                            if (linea.StartsWith("\"" + entry))
                            {
                                // Keeps only the text before the first '=' and appends ="val",
                                // with val inserted as given and not escaped.
                                String[] partes = linea.Split('=');
                                regFile.Append(partes[0] + "=\"" + val + "\"\n");
                                hasLetters++;
                            }
                            else
                            {
                                regFile.Append(linea + "\n");
                                hasLetters++;
                            }
                        }

                        regFile.Append("\n");
                        hasLetters++;
                    }
                    else
                    {
                        regFile.Append(linea + "\n");
                        hasLetters++;
                    }
                }
                catch (NullReferenceException e)
                {
                    wentThrough = false;
                    Console.WriteLine(e.Message);
                }
            }
            file.Close();

            // Overwrites the file with the rebuilt text, in which each line ends in "\n".
            StreamWriter write = new StreamWriter(regPath);

            write.Write(regFile);

            write.Close();
        }

        /// <summary>
        /// Sets the previously read value or the entries in the Registry Variable.
        /// </summary>		
        public void fillUserReg(string Type)
        {
            logger.Information("Actualizing " + Type + " User Windows Registry values.");

            // Mirror of FillUserAttributes through a fresh RUserSettings. Close calls it with
            // PREFERENCES after fillUCReg.
            UserInterface userSettings = new RUserSettings(Type);
            userSettings.LocalRepositoryTimeOut = localRepositoryTimeOut;
            userSettings.AskBeforeClosing = askBeforeClosing;
            userSettings.AskBeforeRemove = askBeforeRemove;
            userSettings.DisplayLicenseNotice = displayLicenseNotice;
            userSettings.AdminEmailAddress = adminEmailAddress;
            userSettings.AdminEmailPwd = adminEmailPassword;
            userSettings.AdminEmailUser = adminEmailUser;
            userSettings.AdminSMTPServer = adminSMTPServer;
            userSettings.AdminEmailCc = adminEmailCc;
            userSettings.AdminEmailBcc = adminEmailBcc;
            userSettings.AdminEmailFrom = adminEmailFrom;
            userSettings.SmtpServerPort = smtpServerPort;
            userSettings.SmtpUseSsl = smtpUseSsl;
            userSettings.CSMaxAttempts = csMaxAttempts;
            userSettings.LocalRepositoryLocation = localRepositoryLocation;
            userSettings.ShowLocalPackage = showLocalPackage;
            userSettings.DefaultUpdateStatus = this.defaultUpdateStatus;
            userSettings.DefaultUpdateSeverity = this.defaultUpdateSeverity;
            userSettings.DefaultUpdateLicenseDisplay = this.defaultUpdateLicenseDisplay;
            userSettings.PackageDirectoryLocation = packageDirectoryLocation;
            // Writes the field's Base64 form, the same form FillUserAttributes read, so the stored
            // encoding is kept.
            userSettings.Password = password;
            userSettings.RepositorySearchSubFolder = repositorySearchSubFolder;
            userSettings.SchedulerAbility = schedulerAbility;
            userSettings.SchedulerFrecuency = schedulerFrecuency;
            userSettings.SchedulerNotifyMode = schedulerNotifyMode;
            userSettings.SchedulerNotifyOptions = schedulerNotifyOptions;
            userSettings.SchedulerRunAt = schedulerRunAt;
            userSettings.SchedulerRunOn = schedulerRunOn;
            userSettings.SchedulerSearchMode = schedulerSearchMode;
            // Writes the raw string array, in the three-field comma form that the Systems setter
            // builds.
            userSettings.Systems = systems;
            userSettings.User = user;
        }

        #endregion //Private methods
    }
}
