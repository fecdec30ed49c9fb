/*
 * Gives the downloader family of process steps a shared group name, logger and settings instance,
 * and a helper that gathers the files to fetch for the requested updates. GetUpdatesList reads the
 * session's update requests and, by the session state, pulls a different kind of file list from
 * each update into one flat list. With no request list, or a state it does not handle, it returns
 * an empty list.
 */
using System.Collections;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Process;
using Velnelix.Log;
using Velnelix.SettingsManager;


namespace Velnelix.Engine.Process
{
	/// <summary>
	/// This is an Abstract Level of Download Process Family
	/// </summary>
	public abstract class AbstractDownloaderProcess : AbstractProcess
	{
		protected const string GROUP_PROCESS_NAME = "DownloaderGroup";
        protected static ILogger logger = LogManager.Logger;
        protected static SettingsManager.SettingsManager sm = SettingsManager.SettingsManager.Instance;

        /// <summary>
        /// Return a list of Corba Update object from the request list
        /// </summary>
        /// <returns>the update list</returns>
        protected IList GetUpdatesList()
		{
			// The capacity of 25 is only a sizing hint; TrimToSize at the end shrinks the list to
			// its real count.
			ArrayList updateList = new ArrayList(25);
			if(session.UpdateRequest != null)
			{
				// Copies the requests so the loops walk a snapshot instead of the session's own
				// collection.
				ArrayList requestUpdateList = new ArrayList(session.UpdateRequest);
				
				logger.Information("The current session state is-> " + session.SessionState);
				// The state decides which file groups are gathered, so the same update yields
				// different files in different states.
				switch(session.SessionState)
				{
					case Session.State.APPLICABILITY:
						// In APPLICABILITY no files are added, so the returned list is empty.
						foreach(Update update in requestUpdateList)
						{
							
						}
						break;
					case Session.State.CANDIDATE:
						foreach(Update update in requestUpdateList)
						{
							updateList.AddRange(update.GetXmlFiles());
						}
						break;
					case Session.State.INSTALLATION:
						foreach(Update update in requestUpdateList)
						{
							// INSTALLATION adds four groups per update in this order: installer
							// files, license, readme, external files.
							updateList.AddRange(update.GetInstallerFiles());
							updateList.AddRange(update.GetLicense());
							updateList.AddRange(update.GetReadme());
							updateList.AddRange(update.GetExternalFiles());
						}
						break;
					case Session.State.VIEW_LICENSE:
						foreach(Update update in requestUpdateList)
						{
							updateList.AddRange(update.GetLicenseFiles());
						}
						break;
					case Session.State.VIEW_README:
						foreach(Update update in requestUpdateList)
						{
							updateList.AddRange(update.GetReadmeFiles());
						}
						break;
					default:
						logger.Warning("Not a valid status was received");
						break;
				}
			}
			updateList.TrimToSize();
			return updateList;
		}

		public override string GroupProcessName
		{
			get
			{
				return GROUP_PROCESS_NAME;
			}
		}
		protected AbstractDownloaderProcess()
		{
		}
	}
}
