using System;
using System.Collections;
using Telrevex.ConnectionSettings;
using Telrevex.FileDownloader;
using Velnelix.Beans;
using Velnelix.Engine.Event;
using Velnelix.Localrepository;
using Velnelix.UNC.Autenticator;

namespace Velnelix.Engine.Process
{
	/// <summary>
	/// Downloads the files the session state names (GetUpdatesList) into the repository through
	/// Telrevex's GenerateDownloader, set up from the HTTPS package settings: domains, block size,
	/// retries, the custom header as User-Agent, and a UNC authenticator for files that come from a
	/// folder. In the CANDIDATE state the response holds the updates read from the downloaded
	/// descriptors, with the server folder and the systems of the request; in the other states it
	/// holds the requested updates with StatusDownload set: Failed when any of their files failed.
	/// </summary>
	public class HttpsFileDownloaderProcess : AbstractDownloaderProcess
	{
		private const string PROCESS_NAME = "HttpsFileDownloaderProcess";
		private const string APP_NAME = "VelnelixAPPLICATION";
		private const string GUI_MODE = "GUI";

		#region -> .. Private Atributes .. <-

		private GenerateDownloader downloader;

		// Read by progress from another thread while Start runs.
		private IList files = new ArrayList();
		private int filesDone;
		private long bytesDone;
		private long bytesCurrent;
		private long totalBytes;
		private string title;
		private bool finished;
		private bool cancel;

		#endregion

		#region -> .. Constructor .. <-

		public HttpsFileDownloaderProcess()
		{
		}

		#endregion

		#region -> .. Public Atributes .. <-

		/// <summary>
		/// The bytes of the files whose size is known, else the files, done so far; 100 once the
		/// step has finished.
		/// </summary>
		public override IEvent progress
		{
			get
			{
				DownloadProcessEvent processEvent = new DownloadProcessEvent();
				processEvent.ProcessName = this.processName;
				processEvent.GroupProcessName = this.GroupProcessName;
				long done = this.bytesDone + this.bytesCurrent;
				int count = this.files.Count;
				processEvent.Title = this.title;
				processEvent.Index = this.filesDone;
				processEvent.TotalDownloads = count;
				processEvent.BytesDownloaded = done;
				processEvent.TotalBytesToDownload = this.totalBytes;
				processEvent.TotalBytesFromList = this.totalBytes;
				processEvent.BytesRemainig = Math.Max(this.totalBytes - done, 0);
				if (this.finished)
				{
					processEvent.Progress = 100;
				}
				else if (this.totalBytes > 0)
				{
					// Sizes learnt during the download can take done past the total.
					processEvent.Progress = (int) Math.Min(done * 100 / this.totalBytes, 99);
				}
				else if (count > 0)
				{
					processEvent.Progress = this.filesDone * 100 / count;
				}
				processEvent.TotalPercent = processEvent.Progress;
				return processEvent;
			}
		}

		public override string processName
		{
			get
			{
				return PROCESS_NAME;
			}
		}

		#endregion

		#region -> .. Public Methods .. <-

		/// @throw HelpCenterInvalidServerException when the HTTPS package settings are not numbers
		public override void PreProcess()
		{
			ConnectionSettings connection = new ConnectionSettings();
			connection.Logger = logger;
			connection.UserAgent = sm.HTTPCustomHeader;
			if (!String.IsNullOrEmpty(sm.User))
			{
				connection.User = sm.User;
				connection.Password = sm.Password;
			}
			int maxAttempts;
			if (Int32.TryParse(sm.CSMaxAttempts, out maxAttempts))
			{
				connection.MaxFail = maxAttempts;
			}

			UNCAuntenticator authenticator = new UNCAuntenticator();
			authenticator.AppName = APP_NAME;
			authenticator.ShowDialog = (sm.InvokeStyle == GUI_MODE);

			this.downloader = new GenerateDownloader(true);
			if (!this.downloader.Initialize(connection, logger, sm.HTTPSPackageDomains, sm.HTTPSPackageBlockSize,
				sm.HTTPSPackageRetryLimit, sm.HTTPSPackageRetryWaitTime, sm.HTTPCustomHeader, sm.LocalRepositoryBlockSize, authenticator))
			{
				throw new HelpCenterInvalidServerException("The HTTPS package settings are not valid");
			}
		}

		/// <summary>
		/// Downloads every file in turn; a file that fails is only marked Failed. After a cancel
		/// the file being downloaded and the ones not reached count as failed.
		/// </summary>
		public override void Start()
		{
			IList list = this.GetUpdatesList();
			long total = 0;
			foreach (FileToDownloadBean file in list)
			{
				total += file.Size;
			}
			this.totalBytes = total;
			this.files = list;

			int i;
			for (i = 0; i < list.Count && !this.cancel; i++)
			{
				FileToDownloadBean file = (FileToDownloadBean) list[i];
				this.title = file.ServerPath.Substring(file.ServerPath.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
				this.bytesCurrent = 0;
				logger.Information("Downloading " + file.ServerPath + " into " + file.LocalPath);
				this.downloader.Download(file, new downloadingDelegate(this.Downloading));
				if (this.cancel)
				{
					break;
				}
				this.bytesDone += file.Size;
				this.bytesCurrent = 0;
				this.filesDone++;
				logger.Information("The download of " + file.ServerPath + " ended as " + file.Status);
			}
			for (; i < list.Count; i++)
			{
				((FileToDownloadBean) list[i]).Status = DownloadStatus.Failed;
			}

			this.Respond(list);
			this.finished = true;
		}

		public override void PostProcess()
		{
		}

		public override void Cancel()
		{
			this.cancel = true;
			if (this.downloader != null)
			{
				this.downloader.Stop();
			}
		}

		#endregion

		#region -> .. Private Methods .. <-

		/// <summary>
		/// Told by the downloader how many bytes of the current file have arrived.
		/// </summary>
		private void Downloading(long downloadedSize)
		{
			this.bytesCurrent = downloadedSize;
		}

		/// <summary>
		/// Fills the response from the requested updates; the files of an update are the ones in
		/// its package folder, "&lt;repo&gt;\&lt;id&gt;\", where its descriptor goes too.
		/// </summary>
		private void Respond(IList list)
		{
			foreach (Update update in this.session.UpdateRequest)
			{
				string path = update.GetXmlFiles()[0].LocalPath;
				string folder = path.Substring(0, path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
				FileToDownloadBean descriptor = null;
				bool failed = false;
				foreach (FileToDownloadBean file in list)
				{
					if (file.LocalPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
					{
						descriptor = file;
						failed |= (file.Status == DownloadStatus.Failed);
					}
				}

				if (this.session.SessionState != Session.State.CANDIDATE)
				{
					update.StatusDownload = failed ? DownloadStatus.Failed : DownloadStatus.Downloaded;
					this.session.UpdateResponse.Add(update);
				}
				else if (descriptor != null && !failed)
				{
					try
					{
						Update candidate = new Update(descriptor.LocalPath);
						// The package files are fetched from where the descriptor came from.
						candidate.URL = update.URL;
						candidate.Triplets = update.Triplets;
						this.session.UpdateResponse.Add(candidate);
					}
					catch (InvalidUpdateException e)
					{
						logger.Error("The descriptor " + descriptor.ServerPath + " can not be read", e);
					}
				}
				else
				{
					logger.Warning("The descriptor of " + update.Id + " could not be downloaded");
				}
			}
		}

		#endregion
	}
}
