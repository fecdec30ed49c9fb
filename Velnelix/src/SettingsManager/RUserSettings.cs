/*
 * Reads and writes the application's user settings as registry values under HKEY_LOCAL_MACHINE.
 * Each property builds its key path on every access from PRODUCT_KEY, the instance's type and a
 * fixed subkey, then hands it with a value name to getRegistryValueSZ or setRegistryValueSZ from
 * the Settings base class. Most values pass through as strings; three properties write enum values
 * as their names and parse them back on read, falling back to a fixed member when parsing fails.
 * Systems is the only property holding a string array, through the multi-value helpers.
 */
using System;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.SettingsManager
{
	/// <summary>
	/// User settings of the application, kept in the registry.
	/// </summary>
	public class RUserSettings : Settings, UserInterface 
	{
		/// <summary>
		/// Ends in a backslash, so appending type gives the per-type key: type "A" with the General
		/// group yields PRODUCT_KEY + "A\UserSettings\General".
		/// </summary>
		private string PRODUCT_KEY = @"SOFTWARE\Evritra\Update Retriever\";
		/// <summary>
		/// Root hive passed to every registry call here; all these settings go to the machine hive,
		/// not to a per-user one.
		/// </summary>
		private string ROOT = "HKEY_LOCAL_MACHINE";
		/// <summary>
		/// Each instance keeps its own type, so another RUserSettings does not change this one's
		/// key path.
		/// </summary>
		private string type="";

		/// <summary>
		/// TYPE picks the per-type key and is also given to the base class as its path.
		/// </summary>
		public RUserSettings(string TYPE)
			 : base() {
			type = TYPE;
			base.path = type;
		}
		
	
		public string LocalRepositoryTimeOut
		{
			get
			{
				// The timeout is returned as text; this class does no conversion to a number.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","LocalRepositoryTimeOut"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","LocalRepositoryTimeOut",value);
			}
		}

		public string AskBeforeClosing
		{
			get
			{
				// Flag settings like this one are kept as text, and this class gives no meaning to
				// any particular value.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","AskBeforeClosing"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","AskBeforeClosing",value);
			}
		}

		public string AskBeforeRemove
		{
			get
			{
				// Shares the General subkey with the other behaviour and repository settings.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","AskBeforeRemove"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","AskBeforeRemove",value);
			}
		}

		public string DisplayLicenseNotice
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","DisplayLicenseNotice"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","DisplayLicenseNotice",value);
			}
		}


		public string AdminEmailAddress
		{
			get
			{
				// Mail settings share the Scheduler subkey with the schedule options further down.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailAddress"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailAddress",value);
			}
		}

		public string AdminEmailPwd
		{
			get
			{
				// The property and the registry value have different names: AdminEmailPwd is
				// stored as AdminEmailPassword.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailPassword"));
			}
			set
			{
				// The setter writes the text unchanged; this class applies no transformation to
				// it.
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailPassword",value);
			}
		}

		public string AdminEmailUser
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailUser"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailUser",value);
			}
		}

		public string AdminSMTPServer
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminSMTPServer"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminSMTPServer",value);
			}
		}

		public string AdminEmailCc
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailCc"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailCc",value);
			}
		}

		public string AdminEmailBcc
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailBcc"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","AdminEmailBcc",value);
			}
        }

        public string AdminEmailFrom
        {
            get
            {
                return (getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "AdminEmailFrom"));
            }
            set
            {
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "AdminEmailFrom", value);
            }
        }

        public string SmtpServerPort
        {
            get
            {
                // The port is kept as text; nothing here checks that it is a number.
                return (getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SmtpServerPort"));
            }
            set
            {
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SmtpServerPort", value);
            }
        }

        public string SmtpUseSsl
        {
            get
            {
                // Stored as text, so the caller decides how the stored value maps to on or off.
                return (getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SmtpUseSsl"));
            }
            set
            {
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SmtpUseSsl", value);
            }
        }

		public string RepositorySearchSubFolder
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","RepositorySearchSubFolder"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","RepositorySearchSubFolder",value);
			}
		}

		public string LocalRepositoryLocation
		{
			get
			{
				// Surrounding whitespace is removed on read only; the setter writes the value
				// untrimmed, so a read can differ from what was written.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","LocalRepositoryLocation").Trim()); 
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","LocalRepositoryLocation",value);
			}
		}

		public string ShowLocalPackage
		{
			get
			{
				// Trimmed on read in the same way as LocalRepositoryLocation, while the setter
				// stores the value as given.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","ShowLocalPackage").Trim()); 
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","ShowLocalPackage",value);
			}
		}

        public Telrevex.XmlPackageProcessor.SeverityType DefaultUpdateSeverity
        {
            get
            {
                try
                {
                    // The value is parsed case-insensitively after trimming. Anything that does
                    // not name a SeverityType falls back to Default.
                    return (SeverityType)Enum.Parse(typeof(SeverityType), 
                        getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateSeverity").Trim(), true);
                }
                catch
                {
                    return SeverityType.Default;
                }
            }
            set
            {
                // Stores the member name from ToString, the form the getter parses back ignoring
                // case.
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateSeverity", value.ToString());
            }
        }

        public Velnelix.Beans.UpdateStatus DefaultUpdateStatus
        {
            get
            {
                try
                {
                    // Note: for backward compatibility, proj settings from version 4.3 or lower contain ';' ,
                    // so Enum.Parse will throw exception.
                    return (Velnelix.Beans.UpdateStatus)Enum.Parse(typeof(Velnelix.Beans.UpdateStatus),
                        getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateStatus").Trim(), true);
                }
                catch
                {
                    // A failed parse reads as None, so a bad stored value reaches callers as that
                    // member and not as an error.
                    return Velnelix.Beans.UpdateStatus.None;
                }
            }
            set
            {
                // Writes the member name, so a later read parses cleanly.
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateStatus", value.ToString());
            }
        }

        public Telrevex.XmlPackageProcessor.DisplayUpdateLicense DefaultUpdateLicenseDisplay
        {
            get
            {
                try
                {
                    return (DisplayUpdateLicense)Enum.Parse(typeof(DisplayUpdateLicense),
                        getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateLicenseDisplay").Trim(), true);
                }
                catch
                {
                    // Any unparsable value falls back to Default.
                    return DisplayUpdateLicense.Default;
                }
            }
            set
            {
                // Writes the member name that the getter's case-insensitive parse expects.
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\General", "DefaultUpdateLicenseDisplay", value.ToString());
            }
        }

		public string PackageDirectoryLocation
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","PackageDirectoryLocation"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","PackageDirectoryLocation",value);
			}
		}
		/// <summary>
		/// Defines the number of attmps that will be used when a UNC connection is required to resolve a repository.
		/// </summary>
		public string UNCMaxAttempts
		{
			get
			{
				// The attempt count is stored and returned as text.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","UNCMaxAttempts"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","UNCMaxAttempts",value);
			}
		}

		public string User
		{
			get
			{
				// Connection credentials sit in their own Connection subkey, apart from General
				// and Scheduler.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","User"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","User",value);
			}
		}

		public string Password
		{
			get
			{
				// Returned exactly as stored; this class applies no transformation to the text.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","Password")); 
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","Password",value);
			}
		}

		public string CSMaxAttempts
		{
			get
			{
				// Another attempt count kept as text, here under the Connection subkey.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","CSMaxAttempts")); 
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Connection","CSMaxAttempts",value);
			}
		}

		public string SchedulerAbility
		{
			get
			{
                return (getRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SchedulerAbility"));
			}
			set
			{
                setRegistryValueSZ(ROOT, PRODUCT_KEY + type + @"\UserSettings\Scheduler", "SchedulerAbility", value);
			}
		}

		public string SchedulerLock
		{
			get
			{
				// Read and written as plain text in the Scheduler subkey, like the other scheduler
				// settings.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","SchedulerLock"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","SchedulerLock",value);
			}
		}


		public string SchedulerSearchMode
		{
			get
			{
				// The value name is SearchMode, not the property name, so renaming either one
				// alone loses the link to stored settings.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","SearchMode"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","SearchMode",value);
			}
		}

		public string SchedulerNotifyOptions
		{
			get
			{
				// Stored under the value name NotifyOptions, without the Scheduler prefix the
				// property carries.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","NotifyOptions"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","NotifyOptions",value);
			}
		}

		public string SchedulerFrecuency
		{
			get
			{
				// Stored under the value name Frequency, which is spelled differently from the
				// property.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","Frequency"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","Frequency",value);
			}
		}

		public string SchedulerRunEvery
		{
			get
			{
				// RunEvery, RunOn and RunAt keep the schedule as separate text values, each read
				// and written on its own.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunEvery"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunEvery",value);
			}
		}

		public string SchedulerRunOn
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunOn"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunOn",value);
			}
		}

		public string SchedulerRunAt
		{
			get
			{
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunAt"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","RunAt",value);
			}
		}

		public string SchedulerNotifyMode
		{
			get  
			{
				// Stored under the value name NotifyMode in the Scheduler subkey.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","NotifyMode"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UserSettings\Scheduler","NotifyMode",value);
			}
		}
		
		public string SchedulerInstalled
		{
			get
			{
				// Unlike the other scheduler settings, this one and SchedulerPath use the
				// UCSettings subkey instead of UserSettings.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UCSettings\Scheduler","Installed"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UCSettings\Scheduler","Installed",value);
			}
		}

		public string SchedulerPath
		{
			get
			{
				// Shares the UCSettings subkey with SchedulerInstalled.
				return (getRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UCSettings\Scheduler","Path"));
			}
			set
			{
				setRegistryValueSZ(ROOT,PRODUCT_KEY + type + @"\UCSettings\Scheduler","Path",value);
			}
		}

		public string[] Systems
		{
			get
			{
				// The only multi-string setting; it goes through the SZM helpers and yields a
				// string array.
				return (getRegistryValueSZM(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","Systems"));
			}
			set
			{
				setRegistryValueSZM(ROOT,PRODUCT_KEY + type + @"\UserSettings\General","Systems",value);
			}
		}		
	}
}
