using System;
using System.Collections;
using System.IO;
using Telrevex.ConnectionSettings;
using Telrevex.Helpcenter.Quest;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Process;
using Velnelix.Localrepository;
using Velnelix.Log;

namespace Velnelix.Engine.Task
{
	/// <commentary>This Task looks for new packages of some systems on the content server</commentary>
	/// <summary>
	/// PreTask asks the content server for the catalog of each system (QuestQuery) and makes one
	/// candidate update a package, with the systems it was found for. The steps then download the
	/// descriptors into the repository (CANDIDATE), leave out the hidden, duplicated and already
	/// stored packages (PackageDescriminatorProcess, which assigns the systems to the stored ones)
	/// and keep the ones with a system (LanguageFilterProcess). Response holds the new packages.
	/// A catalog that is missing, empty or unreadable is only noted in QueryResults; any other
	/// answer of the server ends the search with its Quest exception.
	/// </summary>
	public class SearchTask : Task
	{
		private const string NAME = "SearchTask";
		private const string HTTPS = "HTTPS";
		private const string NO = "NO";
		private const string DESCRIPTOR_SUFFIX = "_2_";

		#region -> .. Private Atributes .. <-

		private Triplet[] systems;

		private Hashtable queryResults = new Hashtable();

		private ILogger logger = LogManager.Logger;

		#endregion

		#region -> .. Constructor .. <-

		public SearchTask(Triplet[] systems) : base()
		{
			this.systems = (systems == null) ? new Triplet[0] : systems;
			this.Session.SessionState = Session.State.CANDIDATE;
			this.ProcessList = new ArrayList();
			this.ProcessList.Add((new FactoryFileDownloader()).GetFileDownloader());
			this.ProcessList.Add(new PackageDescriminatorProcess());
			this.ProcessList.Add(new LanguageFilterProcess());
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

		/// <summary>
		/// What the server answered for each system searched: key the system (Triplet), value a
		/// text such as "3 packages found" or the error.
		/// </summary>
		public Hashtable QueryResults
		{
			get
			{
				return queryResults;
			}
		}

		#endregion

		#region -> .. Public Methods .. <-

		/// @throw HelpCenterServiceDisableException when ContactQuest is NO
		/// @throw HelpCenterInvalidServerException when SelectionServer is not HTTPS
		/// @throw MovedPermanentlyException, MovedTemporarilyException, InvalidCertificateException,
		/// UnknownException as the server answers
		public override void PreTask()
		{
			SettingsManager.SettingsManager settings = SettingsManager.SettingsManager.Instance;
			if (String.Compare(settings.ContactQuest, NO, true) == 0)
			{
				throw new HelpCenterServiceDisableException("Asking the content server is turned off (ContactQuest)");
			}
			if (String.Compare(settings.SelectionServer, HTTPS, true) != 0)
			{
				throw new HelpCenterInvalidServerException("Unknown selection server: " + settings.SelectionServer);
			}

			ConnectionSettings connection = new ConnectionSettings();
			connection.Logger = logger;
			connection.UserAgent = settings.HTTPCustomHeader;
			if (!String.IsNullOrEmpty(settings.User))
			{
				connection.User = settings.User;
				connection.Password = settings.Password;
			}
			QuestQuery quest = new QuestQuery(Folder(settings.HTTPSHelloServerName), connection);
			quest.Logger = logger;
			quest.Certificates = settings.Domains;
			quest.UserAgent = settings.HTTPCustomHeader;
			int timeOut;
			if (Int32.TryParse(settings.QuestTimeOut, out timeOut))
			{
				quest.TimeOut = timeOut;
			}
			string packageServer = Folder(settings.HTTPSPackageServerName);

			// One candidate a package, however many systems list it.
			Hashtable candidates = new Hashtable();
			ArrayList request = new ArrayList();
			this.queryResults.Clear();
			foreach (Triplet system in this.systems)
			{
				try
				{
					Descriptor[] descriptors = quest.GetDescriptors(system.MTM, system.OS);
					foreach (Descriptor descriptor in descriptors)
					{
						string id = IdOf(descriptor.FileName);
						Update update = (Update) candidates[id];
						if (update == null)
						{
							update = Candidate(descriptor, id, Location(packageServer, descriptor.Url));
							candidates[id] = update;
							request.Add(update);
						}
						if (!update.Triplets.Contains(system))
						{
							update.Triplets.Add(system);
						}
					}
					this.queryResults[system] = descriptors.Length + " packages found";
				}
				catch (CatalogNotFoundException e)
				{
					this.Note(system, e);
				}
				catch (NoResultsFoundException e)
				{
					this.Note(system, e);
				}
				catch (CatalogErrorException e)
				{
					this.Note(system, e);
				}
				catch (Exception e)
				{
					this.Note(system, e);
					throw;
				}
			}
			this.Request = request;
		}

		/// <summary>
		/// The packages already in the repository came through with their new systems assigned;
		/// they are not offered again.
		/// </summary>
		public override void PostTask()
		{
			if (this.Response == null)
			{
				this.Response = new ArrayList();
				return;
			}
			LocalRepository repository = LocalRepository.Instance;
			foreach (Update update in new ArrayList(this.Response))
			{
				if (repository.ExistPackage(update))
				{
					this.Response.Remove(update);
				}
			}
		}

		#endregion

		#region -> .. Private Methods .. <-

		private void Note(Triplet system, Exception e)
		{
			logger.Warning("The search for " + system.ToString("-") + " gave: " + e.Message);
			this.queryResults[system] = e.Message;
		}

		/// <summary>
		/// The candidate knows only what the catalog says; its descriptor, in "&lt;repo&gt;\&lt;id&gt;\",
		/// tells the rest.
		/// </summary>
		private static Update Candidate(Descriptor descriptor, string id, string location)
		{
			Update update = new Update();
			update.Id = id;
			update.FileName = descriptor.FileName;
			update.URL = location.Substring(0, location.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
			update.Description = descriptor.FileDescription;
			update.Version = descriptor.Version;
			update.Size = descriptor.Size;
			return update;
		}

		/// <summary>
		/// The package id of a descriptor file name: "pkg1abc_2_.xml" gives "pkg1abc".
		/// </summary>
		private static string IdOf(string fileName)
		{
			string id = Path.GetFileNameWithoutExtension(fileName);
			if (id.EndsWith(DESCRIPTOR_SUFFIX))
			{
				id = id.Substring(0, id.Length - DESCRIPTOR_SUFFIX.Length);
			}
			return id.ToLower();
		}

		/// <summary>
		/// Where a catalog's Url points: an absolute address as it is, a relative one under the
		/// package server (a web address, or a folder).
		/// </summary>
		private static string Location(string server, string url)
		{
			if (server.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || server.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return new Uri(new Uri(server), url).AbsoluteUri;
			}
			if (url.IndexOf("://") > 0 || Path.IsPathRooted(url))
			{
				return url;
			}
			return server + url;
		}

		private static string Folder(string server)
		{
			if (String.IsNullOrEmpty(server) || server.EndsWith("/") || server.EndsWith("\\"))
			{
				return server;
			}
			return server + "/";
		}

		#endregion
	}
}
