/*
 * Maps a fixed set of named settings onto registry values, one property per value, and keeps no
 * state here except the type string chosen at construction. Every getter and setter builds a
 * subkey of the form PRODUCT_KEY + type + "\\UCSettings\\" + area. It hands that subkey, with ROOT
 * and a value name, to an inherited read or write helper for string, multi-string or DWORD data.
 * Nothing is cached, so each property access goes to the registry again and sees changes made by
 * other writers. Only QuestTimeOut and DownloadTimeOut supply a fallback when the stored string is
 * null or empty, and every other property returns whatever the helper gives back.
 */
using System;

namespace Velnelix.SettingsManager
{
    /// <summary>
    /// Each property reads or writes one value under HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\Update
    /// Retriever\&lt;type&gt;\UCSettings\&lt;area&gt;, so the key names here must match what the
    /// client itself reads.
    /// </summary>
    public class RUCSettings : Settings, UCInterface
    {
        /// <summary>
        /// This field belongs to each instance, so every RUCSettings instance addresses the keys of
        /// the type given to its own constructor.
        /// </summary>
        string type = "";
        /// <summary>
        /// The trailing backslash lets type be appended directly. With a type of "Demo", the
        /// General area resolves to SOFTWARE\Evritra\Update Retriever\Demo\UCSettings\General.
        /// </summary>
        string PRODUCT_KEY = "SOFTWARE\\Evritra\\Update Retriever\\";
        /// <summary>
        /// Passed as the hive name to every helper call. It is an ordinary instance field, so
        /// changing it here moves all reads and writes at once.
        /// </summary>
        string ROOT = "HKEY_LOCAL_MACHINE";

        /// <summary>
        /// The argument is stored in two places: in type, which every property concatenates into
        /// its subkey, and in the inherited path member.
        /// </summary>
        public RUCSettings(string TYPE)
        {
            type = TYPE;
            this.path = type;
        }


        /*LocalRepositoryBlockSize*/
        public string LocalRepositoryBlockSize
        {
            // A value named BlockSize also exists under HTTPSPackageSettings. The two properties
            // differ only by their area subkey, so swapping the area string would silently read
            // the other value.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\LocalRepository", "BlockSize"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\LocalRepository", "BlockSize", value); }
        }

        /*RecoveryFlag*/
        public string RecoveryFlag
        {
            // The General area is shared by several properties in this class, down to
            // FirstTimeRunning at the end. Changing the area string in one property separates it
            // from the rest.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "RecoveryFlag"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "RecoveryFlag", value); }
        }

        /*ClientLevel*/
        public string ClientLevel
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "ClientLevel"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "ClientLevel", value); }
        }

        /*ContactQuest*/
        public string ContactQuest
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "ContactQuest"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "ContactQuest", value); }
        }

        /*OsList*/
        public string[] OsList
        {
            // Uses the multi-string helpers, so the value comes and goes as an array. The registry
            // value is spelled OSList while the property is OsList, and only the quoted string
            // decides which value is touched.
            get { return getRegistryValueSZM(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "OSList"); }
            set { setRegistryValueSZM(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "OSList",value); }
        }

        /*LanguagesCodes*/
        public string[] LanguagesCodes
        {
            get { return getRegistryValueSZM(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "LanguagesCodes"); }
            set { setRegistryValueSZM(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "LanguagesCodes", value); }
        }

        /*Disable*/
        public string Disable
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\General", "Disable"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "Disable", value); }
        }

        /*QuestTemporarilyUnavailable*/
        public string QuestTemporarilyUnavailable
        {
            // The Connection area holds the retry, timeout, domain and server values below. These
            // properties are plain strings, so any number or time they hold is stored and returned
            // as text without parsing here.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestTemporarilyUnavailable"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestTemporarilyUnavailable", value); }
        }

        /*QuestRetryAfter*/
        public string QuestRetryAfter
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestRetryAfter"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestRetryAfter", value); }
        }

        /*QuestUnavailableStartTime*/
        public string QuestUnavailableStartTime
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestUnavailableStartTime"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestUnavailableStartTime", value); }
        }

        /*QuestTimeOut*/
        public string QuestTimeOut
        {
            get
            {
                // The raw value is read once into test, so the emptiness check and the return both
                // use the same read.
                string test = getRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestTimeOut");

                // Null and empty are handled alike, so a stored empty string is treated the same
                // as a missing value.
                if (test == String.Empty || test == null)
                {
                    // The fallback is only returned, never written back, so the registry stays
                    // unset and the setter remains the only way to persist a value.
                    return "300000";
                }
                else
                {
                    return test;
                }
            }
            // Writes the value exactly as given. Setting an empty string here makes the getter
            // return "300000" on the next read.
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "QuestTimeOut", value); }
        }

        /*DownloadTimeOut*/
        public string DownloadTimeOut
        {
            get {
                string test = getRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "DownloadTimeOut");

                // Same rule as QuestTimeOut with a different fallback: a null or "" read returns
                // "100000", while a stored "5000" is returned unchanged.
                if (test == String.Empty || test == null)
                {
                    return "100000";
                }
                else
                {
                    return test;
                }
            }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "DownloadTimeOut", value); }
        }

        /*Domains*/
        public string[] Domains
        {
            // Shares the value name Domains with HTTPSPackageDomains. Only the area subkey,
            // Connection versus HTTPSPackageSettings, tells them apart.
            get { return getRegistryValueSZM(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Connection", "Domains"); }
            set { setRegistryValueSZM(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "Domains", value); }
        }

        /*SelectionServer*/
        public string SelectionServer
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Connection", "SelectionServer"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Connection", "SelectionServer", value); }
        }

        /*LoggerDuration*/
        public int LoggerDuration 
        {
            // The only DWORD-backed property, typed int rather than string. Its registry value
            // name is LogDuration, not the property's own name.
            get { return getRegistryValueDWord(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Log", "LogDuration"); }
            set { setRegistryValueDWord(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Log", "LogDuration", value); }
        }

        /*LoggerFileName*/
        public string LoggerFileName
        {
            // The Log area keeps FileName and Level as plain strings; this class applies no check
            // on either.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Log", "FileName"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Log", "FileName", value); }
        }

        /*LoggerLevel*/
        public string LoggerLevel
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Log", "Level"); }
            set { setRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Log", "Level", value); }
        }

        /*LastRunDate*/
        public string LastRunDate
        {
            // In the Scheduler area, LastRunDate, Installed and Path are kept as raw strings, and
            // no date or flag format is enforced here.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "LastRunDate"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "LastRunDate", value); }
        }

        /*Installed*/
        public string Installed
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "Installed"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "Installed", value); }
        }

        /*Path*/
        public string Path
        {
            // This Path property names a registry value under Scheduler. It is separate from the
            // inherited path member that the constructor sets.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "Path"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\Scheduler", "Path", value); }
        }

        /*HTTPSPackageBlockSize*/
        public string HTTPSPackageBlockSize
        {
            // Together with RetryLimit and RetryWaitTime below, these values are strings, so
            // callers must convert any numeric content themselves.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "BlockSize"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "BlockSize", value); }
        }

        /*HTTPSPackageRetryLimit*/
        public string HTTPSPackageRetryLimit
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "RetryLimit"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "RetryLimit", value); }
        }

        /*HTTPSPackageRetryWaitTime*/
        public string HTTPSPackageRetryWaitTime
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "RetryWaitTime"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "RetryWaitTime", value); }
        }

        /*HTTPSPackageServerName*/
        public string HTTPSPackageServerName
        {
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "ServerName"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "ServerName", value); }
        }

        /*HTTPSHelloServerName*/
        public string HTTPSHelloServerName
        {
            // The only property under HTTPSHelloSettings. Its ServerName is a different value from
            // HTTPSPackageServerName despite the identical value name.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSHelloSettings", "ServerName"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\HTTPSHelloSettings", "ServerName", value); }
        }

        /*HTTPSPackageDomains*/
        public string[] HTTPSPackageDomains
        {
            // The multi-string counterpart of Domains under Connection, read and written with the
            // same SZM helpers.
            get { return getRegistryValueSZM(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "Domains"); }
            set { setRegistryValueSZM(ROOT,PRODUCT_KEY + type + "\\UCSettings\\HTTPSPackageSettings", "Domains", value); }
        }

        /*InvokeStyle*/
        public string InvokeStyle
        {
            // The sole value in the RunTime area, returned as the helper supplies it, with no
            // default.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\RunTime", "InvokeStyle"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\RunTime", "InvokeStyle", value); }
        }

        /*Valid_TimeSpan*/
        public string Valid_TimeSpan
        {
            // Lives under DeferredPackages, and the underscore in Valid_TimeSpan is part of the
            // registry value name, so it must stay as written.
            get { return getRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\DeferredPackages", "Valid_TimeSpan"); }
            set { setRegistryValueSZ(ROOT,PRODUCT_KEY + type + "\\UCSettings\\DeferredPackages", "Valid_TimeSpan", value); }
        }

        /*FirstTimeRunning*/
        public string FirstTimeRunning
        {
            // Placed under General rather than Scheduler, so it shares a subkey with RecoveryFlag
            // and the other General values.
            get { return getRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "FirstTimeRunning"); }
            set { setRegistryValueSZ(ROOT, PRODUCT_KEY + type + "\\UCSettings\\General", "FirstTimeRunning", value); }
        }
    }
}
