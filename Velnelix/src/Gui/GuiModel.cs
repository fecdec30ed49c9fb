/*
 * Holds the update lists and choices the GUI passes between its screens, and turns text-valued
 * settings from the SettingsManager singleton into booleans. Most properties are plain storage.
 * DownloadedUpdates also writes each non-empty list it receives into HistoryDB. The session-hidden
 * list is created on the first AddSessionHiddenUpdates call and dropped by
 * ClearHiddenUpdatesForSession. RequestResponseResult is static, so every instance shares one
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Velnelix.Beans;
using Velnelix.Util;
using Velnelix.Io;
using Velnelix.SettingsManager;


namespace Velnelix.Gui
{
	/// <summary>
	/// UpdateRetriever Update-Search Module GUI Model Class
	/// </summary>
	public class GuiModel 	
	{
        private const string YES = "YES";
        private const string NO = "NO";
        private const string TRUE = "true";
        private const string FALSE = "false";
        private const string SHOW = "SHOW";
        private const string SCHEDULER_MODE = "SCHEDULER";

		/// <summary>
		/// Reads and writes go straight to the shared singleton, so LocalRepositoryLocation and
		/// DisplayLicenseNotice changes are seen by every other user of it.
		/// </summary>
		private Velnelix.SettingsManager.SettingsManager settings = Velnelix.SettingsManager.SettingsManager.Instance;
		private string notFoundPackagesMessage = "";

        private Update[] candidateUpdates;
		private Update[] archiveUpdates;
		private Update[] activeUpdates;
		private Update[] hiddenUpdates;
		private Update[] selectedUpdates;
		private Update[] downloadedUpdates;
        private Update[] updateViewShownUpdates;
		/// <summary>
		/// Stays null until the first AddSessionHiddenUpdates call; HiddenUpdatesForSession maps
		/// null to an empty array.
		/// </summary>
		private ArrayList sessionHiddenUpdates;
        private string packageDirectoryLocation;
        private bool searchSubFolder;

	    public Dictionary<Triplet, List<TinyUpdate>> ExportDictionary { get; set; }
	    public string ExportDirectory { get; set; }
	    public List<TinyUpdate> ExportedUpdates { get; set; }

		public GuiModel()
		{
		}
        

		#region Public Properties
		public string NotFoundPackagesMessage
		{
			get {return notFoundPackagesMessage;}
			set {notFoundPackagesMessage = value;}
		}

		public string PackageDirectoryLocation
		{
			get {return packageDirectoryLocation;}
			set {packageDirectoryLocation = value;}
		}

		public bool SearchSubFolder
		{
			get {return searchSubFolder;}
			set {searchSubFolder = value;}
		}

		public Velnelix.Beans.Update[] HiddenUpdates
		{
			get {return hiddenUpdates;}
			set {hiddenUpdates = value;}
		}

		public Velnelix.Beans.Update[] HiddenUpdatesForSession
		{
			get 
			{
				// ToArray builds a new array, so callers changing the result don't alter the
				// session list.
				if(sessionHiddenUpdates == null) return new Update[0];
				else return sessionHiddenUpdates.ToArray(typeof(Update)) as Update[];
			}
		}

		public Velnelix.Beans.Update[] ArchivedUpdates
		{
			get{return archiveUpdates;}
			set{archiveUpdates = value;}
		}

		public Velnelix.Beans.Update[] ActiveUpdates
		{
			get{return activeUpdates;}
			set{activeUpdates = value;}
		}

        public Velnelix.Beans.Update[] UpdateViewShownUpdates
        {
            get { return updateViewShownUpdates; }
            set { updateViewShownUpdates = value; }
        }

		public Velnelix.Beans.Update[] SelectedUpdates
		{
			set { selectedUpdates = value; }
			get { return selectedUpdates; }
		}
		
		/// <summary>
		/// Setting this records the new non-empty list in HistoryDB, so the downloads that the
		/// summary shows are in the history. The getter never returns null.
		/// </summary>
		public Update[] DownloadedUpdates
		{
			set	
			{
				// Null or empty lists are stored but not recorded, so clearing the property leaves
				// the history untouched.
				if(value!= null && value.Length > 0)
				{
					HistoryDB.Instance.Record(value);
				}
			    downloadedUpdates = value;
			}
			get 
			{ 
				// Null becomes an empty array, so callers can iterate without a null check.
				if(downloadedUpdates==null) return new Update[0];
				else return downloadedUpdates; 
			}
		}

		public string LocalRepositoryLocation
		{
			get { return settings.LocalRepositoryLocation; }
			set { settings.LocalRepositoryLocation = value; }
		}

		public Update[] CandidateUpdates
		{
			get	{return candidateUpdates;}
			set {candidateUpdates = value;}
		}
        
		Triplet[] tripletsToSearchFromHelpCenter;
		public Triplet[] TripletsToSearchFromHelpCenter
		{
			set	{ tripletsToSearchFromHelpCenter = value;}
			get	{ return tripletsToSearchFromHelpCenter; }
		}

        public bool AskBeforeClosing
        {
            get
            {
                // Only the exact, case-sensitive text NO turns this off; any other value,
                // including null, means true.
                if (settings.AskBeforeClosing == NO)
                    return false;
                return true;
            }
        }

	    public bool DisplayLicenseNotice
	    {
	        get {
                if (settings.DisplayLicenseNotice == NO)
                    return false;
                return true;
            }
            set
            {
                // Writes only YES or NO, and the getter reads anything but NO as true.
                if (value == false)
                    settings.DisplayLicenseNotice = NO;
                else
                    settings.DisplayLicenseNotice = YES;
            }
	    }
        
        public bool SchedulerLock
        {
            get
            {
                // True unless the setting is exactly SHOW, so an unknown or missing value keeps
                // the lock on.
                if (settings.SchedulerLock == SHOW)
                    return false;
                return true;
            }
        }

        public bool IsSchedulerMode
        {
            get
            {
                // Only the exact text SCHEDULER counts; any other invoke style returns false.
                if (settings.InvokeStyle == SCHEDULER_MODE)
                    return true;
                return false;
            }
        }

        #region Exchange between managers

        /// <summary>
        /// Static and created once, so entries put here through one GuiModel are visible through
        /// all of them; the setter swaps the table for every instance at once.
        /// </summary>
        static Hashtable requestResponseResult = new Hashtable();
        public static Hashtable RequestResponseResult
        {
            get { return requestResponseResult; }
            set { requestResponseResult = value; }
        }

        #endregion
		#endregion Public Properties

		public void AddSessionHiddenUpdates(Update update)
		{
			// Null is rejected with NullReferenceException instead of being stored; duplicates are
			// not checked, so one update can appear twice.
			if(update == null)
			{
				throw new NullReferenceException("An null update object was received");
			}
			if(sessionHiddenUpdates == null)
			{
				sessionHiddenUpdates = new ArrayList();
			}
			sessionHiddenUpdates.Add(update);
		}
		public void ClearHiddenUpdatesForSession()
		{
			// Dropping the list instead of emptying it restores the initial state; the next add
			// starts a fresh ArrayList.
			if(sessionHiddenUpdates != null)
				sessionHiddenUpdates = null;
		}
	}
}
