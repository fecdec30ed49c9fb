using System;
using System.Collections;
using Telrevex.FileDownloader;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Localrepository;
using Velnelix.Log;

namespace Velnelix.Engine.Task
{
	/// <commentary>This Task downloads updates into the local repository</commentary>
	/// <summary>
	/// Its one step downloads every file of the updates (INSTALLATION) into their package folders;
	/// PostTask then inserts each update whose files all arrived into the repository and saves it.
	/// Response holds the updates with StatusDownload set: Failed for the ones not inserted.
	/// </summary>
	public class DownloadTask : Task
	{
		private const string NAME = "DownloadTask";

		private ILogger logger = LogManager.Logger;

		#region -> .. Constructor .. <-

		public DownloadTask(Update[] updates) : base()
		{
			this.Session.SessionState = Session.State.INSTALLATION;
			this.Request = (updates == null) ? new ArrayList() : new ArrayList(updates);
			this.ProcessList = new ArrayList();
			this.ProcessList.Add((new FactoryFileDownloader()).GetFileDownloader());
		}

		#endregion

		#region -> .. Public Atributes .. <-

		public override string Name
		{
			get
			{
				return NAME;
			}
		}

		#endregion

		#region -> .. Public Methods .. <-

		public override void PreTask()
		{
		}

		public override void PostTask()
		{
			if (this.Response == null)
			{
				this.Response = new ArrayList();
				return;
			}
			LocalRepository repository = LocalRepository.Instance;
			foreach (Update update in this.Response)
			{
				if (update.StatusDownload == DownloadStatus.Failed)
				{
					logger.Warning("The package " + update.Id + " was not downloaded completely");
					continue;
				}
				try
				{
					// An entry of the same name and version already there marks it Failed.
					repository.Insert(update);
				}
				catch (Exception e)
				{
					logger.Error("The package " + update.Id + " could not be added to the repository", e);
					update.StatusDownload = DownloadStatus.Failed;
				}
			}
			repository.SaveChanges();
		}

		#endregion
	}
}
