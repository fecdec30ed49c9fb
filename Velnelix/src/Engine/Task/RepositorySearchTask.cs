using System;
using System.Collections;
using Telrevex.Helpcenter.LocalRepository;
using Telrevex.Helpcenter.Quest;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Process;
using Velnelix.Localrepository;
using Velnelix.Log;

namespace Velnelix.Engine.Task
{
	/// <commentary>This Task looks for packages to import in a folder</commentary>
	/// <summary>
	/// PreTask finds the descriptors in the folder, and in its subfolders when asked
	/// (RepositoryFolderSearch), and makes one update a descriptor it can read. The steps then copy
	/// the descriptors into the repository (CANDIDATE, with the downloader the engine is set to:
	/// the index repository one for a folder) and leave out the hidden and already stored packages
	/// and the ones whose readme, licence, installer or external file is missing from the folder
	/// (PackageDescriminatorProcess with ImportPackages). Response holds the packages to import.
	/// </summary>
	public class RepositorySearchTask : Task
	{
		private const string NAME = "RepositorySearchTask";

		private string folder;
		private bool searchSubFolder;

		private ILogger logger = LogManager.Logger;

		#region -> .. Constructor .. <-

		public RepositorySearchTask(string folder, bool searchSubFolder) : base()
		{
			this.folder = folder;
			this.searchSubFolder = searchSubFolder;
			this.Session.SessionState = Session.State.CANDIDATE;
			this.ProcessList = new ArrayList();
			this.ProcessList.Add((new FactoryFileDownloader()).GetFileDownloader());
			PackageDescriminatorProcess descriminator = new PackageDescriminatorProcess();
			descriminator.ImportPackages = true;
			this.ProcessList.Add(descriminator);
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
			RepositoryFolderSearch.Logger = logger;
			ArrayList request = new ArrayList();
			foreach (Descriptor descriptor in RepositoryFolderSearch.GetPackages(this.folder, this.searchSubFolder))
			{
				try
				{
					request.Add(new Update(descriptor.Url));
				}
				catch (InvalidUpdateException e)
				{
					logger.Warning("No package descriptor: " + descriptor.Url + " (" + e.Message + ")");
				}
			}
			logger.Information(request.Count + " package descriptors found in " + this.folder);
			this.Request = request;
		}

		/// <summary>
		/// The packages found come from a folder, not from the content server.
		/// </summary>
		public override void PostTask()
		{
			if (this.Response == null)
			{
				this.Response = new ArrayList();
			}
			foreach (Update update in this.Response)
			{
				update.Type = UpdateOriginType.Local;
			}
		}

		#endregion
	}
}
