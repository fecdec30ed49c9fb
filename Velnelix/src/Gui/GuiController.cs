using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Velnelix.Beans;
using Velnelix.DBs;
using Velnelix.Engine.Event;
using Velnelix.Engine.Task;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Screens;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Velnelix.Log;
using Velnelix.Nls;
using Telrevex.FileDownloader;
using Telrevex.Helpcenter.Quest;
using Telrevex.Log;

namespace Velnelix.Gui
{
	/// <summary>
	/// Runs the GUI: builds the main window, switches its screens and opens the dialogs the
	/// screens ask for.
	/// </summary>
	public class GuiController
	{
		static ILogger logger = LogManager.Logger;

		private static GuiController instance;
		private GuiModel model = new GuiModel();
		private MainFrame mainFrame;
		private GuiScreen currentScreen;
		private GuiScreen previousScreenType;

		/// <summary>
		/// The search or the download that runs on its worker thread; null when none does.
		/// </summary>
		private Task runningTask;
		private bool taskCancelled;

		/// <summary>
		/// What to do with the repository's earlier versions of the packages being downloaded,
		/// once the new versions are in; keyed by the new package's Id and Version.
		/// </summary>
		private Dictionary<string, List<Update>> previousVersions = new Dictionary<string, List<Update>>();
		private Dictionary<string, PreviousVersionFound.PreviousVersionAction> previousVersionActions = new Dictionary<string, PreviousVersionFound.PreviousVersionAction>();

		private GuiController()
		{
		}

		#region Instance

		/// <summary>
		/// Creates the controller; Instance is set before any window is built, because the
		/// navigation pane reads it while it is constructed.
		/// </summary>
		public static void CreateInstance()
		{
			instance = new GuiController();
		}

		public static GuiController Instance
		{
			get { return instance; }
		}

		#endregion

		#region Properties

		public GuiModel Model
		{
			get { return model; }
		}

		public MainFrame MainFrame
		{
			get { return mainFrame; }
		}

		/// <summary>
		/// The screen shown in the main window. Setting it builds the screen for the value and
		/// shows it; a screen that is not available throws UnavailableScreenException.
		/// </summary>
		public GuiScreen CurrentScreen
		{
			get { return currentScreen; }
			set
			{
				// The running task feeds the progress screen, which must stay until it ends.
				if (runningTask != null)
				{
					throw new UnavailableScreenException("The screen " + value + " is not available while a task runs");
				}
				IScreen screen = CreateScreen(value);
				IScreen shown = mainFrame.CurrentScreen;
				previousScreenType = currentScreen;
				currentScreen = value;
				mainFrame.CurrentScreen = screen;
				mainFrame.Masthead.Title = screen.Description;
				// A screen is built anew each time it is chosen, so the one it replaces goes.
				if (shown != null && shown != screen)
				{
					shown.Control.Parent.Controls.Remove(shown.Control);
					shown.Control.Dispose();
				}
			}
		}

		public GuiScreen PreviousScreenType
		{
			get { return previousScreenType; }
		}

		/// <summary>
		/// The systems (machine types and operating systems) the user works with, kept in the
		/// settings; never null.
		/// </summary>
		public Triplet[] Systems
		{
			get { return SettingsManager.SettingsManager.Instance.Systems; }
			set { SettingsManager.SettingsManager.Instance.Systems = value; }
		}

		#endregion

		#region Screens

		private IScreen CreateScreen(GuiScreen screen)
		{
			switch (screen)
			{
				case GuiScreen.Welcome:
					return new Welcome();
				case GuiScreen.SelectSystemsToSearch:
					return new SelectSystemsToSearch();
				case GuiScreen.SelectPackages:
					return new SelectPackages(model.CandidateUpdates);
				case GuiScreen.DownloadPackages:
					return new DownloadPackages();
				case GuiScreen.DownloadSummary:
					return new DownloadSummary(model.DownloadedUpdates);
				case GuiScreen.NoPackagesFoundForCriteria:
					return new NoPackagesFoundForCriteria(model.NotFoundPackagesMessage);
				case GuiScreen.ShowPackages:
					return new ShowPackages();
				case GuiScreen.RestoreHidden:
					Update[] hidden = HiddenPackages;
					if (hidden.Length == 0)
					{
						model.NotFoundPackagesMessage = ResourcesManager.GetString("HIDDEN_PACKAGES_NONE_TEXT");
						return new NoPackagesFoundForCriteria(model.NotFoundPackagesMessage);
					}
					return new RestoreHiddenPackages(hidden);
				case GuiScreen.ViewHistory:
					return new ViewHistory();
				case GuiScreen.CreateReport:
					return new CreateReport();
				case GuiScreen.ImportPackages:
					return new ImportPackages();
				case GuiScreen.ImportReview:
					return new ImportReview(model.CandidateUpdates);
				case GuiScreen.ImportDownload:
					return new ImportCopyProgress();
				case GuiScreen.ExportUpdates:
					return new ExportUpdates();
				case GuiScreen.ExportView:
					return new ExportView();
				case GuiScreen.ExportProgress:
					return new ExportProgress();
				case GuiScreen.ModifySettings:
					return new ModifySettings();
				case GuiScreen.ScheduleUpdates:
					return new ScheduleUpdates();
				default:
					throw new UnavailableScreenException("The screen " + screen + " is not available");
			}
		}

		/// <summary>
		/// Builds the main window with the given screen and runs it until it is closed. The
		/// navigation pane is part of the window only when full is true.
		/// </summary>
		public void StartGUI(GuiScreen screen, bool full)
		{
			Application.EnableVisualStyles();
			mainFrame = new MainFrame();
			if (full)
			{
				mainFrame.NavPane = new NavigationPane();
				EnableRepository();
			}
			CurrentScreen = screen;
			Application.Run(mainFrame);
			// What the user changed (systems, settings) is kept for the next start.
			SettingsManager.SettingsManager.Instance.Close();
		}

		/// <summary>
		/// Opens the repository; getting new packages needs it, so that item is enabled only when
		/// it opens.
		/// </summary>
		private void EnableRepository()
		{
			try
			{
				LocalRepository repository = LocalRepository.Instance;
				mainFrame.NavPane.GetNewPackages.Enabled = true;
			}
			catch (Exception e)
			{
				logger.Error("The repository could not be opened", e);
			}
		}

		public void ShowSelectSystemsToSearch()
		{
			CurrentScreen = GuiScreen.SelectSystemsToSearch;
		}

		#endregion

		#region Dialogs

		/// <summary>
		/// Opens the help file in the program the system has for it.
		/// </summary>
		public void ShowHelp()
		{
			try
			{
				System.Diagnostics.Process.Start(NlsResources.Instance.Help);
			}
			catch (Exception e)
			{
				logger.Error("The help file could not be opened", e);
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_UNABLE_TO_OPEN_FILE", NlsResources.Instance.Help), 1);
			}
		}

		/// <summary>
		/// Tells the user why the program can't go on; callable from any thread.
		/// </summary>
		public void ShowDialogUnableToContinue(string description, int size)
		{
			if (mainFrame != null && mainFrame.InvokeRequired)
			{
				mainFrame.Invoke(new Action<string, int>(ShowDialogUnableToContinue), description, size);
				return;
			}
			new UnableToContinue(description, size).ShowDialog(mainFrame);
		}

		public void ShowDialogUnableToContinue(string description, UnableToContinueType type)
		{
			ShowDialogUnableToContinue(description, (int)type);
		}

		/// <summary>
		/// Lets the user add systems to search for: the systems of the repository's packages that
		/// are not yet among Systems, and any machine type typed in the dialog. The ticked ones
		/// join Systems.
		/// </summary>
		public void ShowDialogAddSystemsToSearch()
		{
			List<Triplet> known = new List<Triplet>();
			try
			{
				foreach (Triplet triplet in LocalRepository.Instance.GetTripletTinyUpdates().Keys)
				{
					if (!known.Contains(triplet) && Array.IndexOf(Systems, triplet) < 0)
					{
						known.Add(triplet);
					}
				}
			}
			catch (Exception e)
			{
				logger.Error("The systems of the repository could not be read", e);
			}

			SelectSystem dialog = new SelectSystem(known.ToArray(), new Triplet[0]);
			if (dialog.ShowDialog(mainFrame) == DialogResult.OK)
			{
				List<Triplet> systems = new List<Triplet>(Systems);
				foreach (Triplet triplet in dialog.SelectedTriplets)
				{
					if (!systems.Contains(triplet))
					{
						systems.Add(triplet);
					}
				}
				logger.Information("Systems to search: " + systems.Count);
				Systems = systems.ToArray();
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Shows the readme of a package, fetched by the engine when it is not here yet.
		/// </summary>
		public void ShowDialogReadme(Update update)
		{
			string text;
			mainFrame.Cursor = Cursors.WaitCursor;
			try
			{
				text = File.ReadAllText(Engine.Engine.Instance.GetReadme(update));
			}
			catch (Exception e)
			{
				logger.Error("The readme of " + update.Name + " could not be read", e);
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_UNABLE_TO_OPEN_FILE", update.Description), 1);
				return;
			}
			finally
			{
				mainFrame.Cursor = Cursors.Default;
			}
			Readme readme = new Readme(update.Description, text);
			readme.ShowDialog(mainFrame);
			readme.Dispose();
		}

		/// <summary>
		/// Shows the licence of a package to read, without Accept and Decline.
		/// </summary>
		public void ShowDialogLicense(Update update)
		{
			string license;
			mainFrame.Cursor = Cursors.WaitCursor;
			try
			{
				license = Engine.Engine.Instance.GetLicense(update);
				if (license == null)
				{
					throw new FileNotFoundException("No license was found for " + update.Name);
				}
			}
			catch (Exception e)
			{
				logger.Error("The license of " + update.Name + " could not be read", e);
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_UNABLE_TO_OPEN_FILE", update.Description), 1);
				return;
			}
			finally
			{
				mainFrame.Cursor = Cursors.Default;
			}
			PackageLicense dialog = new PackageLicense(update.Description, license, false);
			dialog.ShowDialog(mainFrame);
			dialog.Dispose();
		}

		#endregion

		#region Repository

		/// <summary>
		/// What the screens save the repository through: Sdk.DataBase.SaveChanges().
		/// </summary>
		public GuiController Sdk
		{
			get { return this; }
		}

		/// <summary>
		/// The repository, database.xml and the package folders.
		/// </summary>
		public LocalRepository DataBase
		{
			get { return LocalRepository.Instance; }
		}

		/// <summary>
		/// The repository's packages that are not hidden, for the package view.
		/// </summary>
		public Update[] RepositoryPackages
		{
			get { return repositoryUpdates().ToArray(); }
		}

		/// <summary>
		/// The repository's hidden packages, for RestoreHidden.
		/// </summary>
		public Update[] HiddenPackages
		{
			get
			{
				List<Update> hidden = new List<Update>();
				foreach (Update update in LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Hidden))
				{
					if (update != null)
					{
						hidden.Add(update);
					}
				}
				return hidden.ToArray();
			}
		}

		/// <summary>
		/// Gives the packages the status (Active, Test, Archived or Draft) and saves the repository.
		/// </summary>
		public void ChangeStatus(Update[] updates, UpdateStatus status)
		{
			foreach (Update update in updates)
			{
				logger.Information("Status of " + update.Id + " " + update.Version + ": " + status);
				update.Status = status;
				LocalRepository.Instance.UpdatePackageToDatabase(update);
			}
			LocalRepository.Instance.SaveChanges();
		}

		/// <summary>
		/// Stores the systems of the packages as their Triplets now hold them (AssignSystem has
		/// changed them): a system gone is unassigned, a new one assigned, and the repository is
		/// saved. False when that fails; the caller rolls back.
		/// </summary>
		public bool AssginTriplets(Update[] updates)
		{
			try
			{
				foreach (Update update in updates)
				{
					List<Triplet> stored = storedTriplets(update);
					foreach (Triplet triplet in stored)
					{
						if (!update.Triplets.Contains(triplet))
						{
							LocalRepository.Instance.Unassign(update, triplet);
						}
					}
					foreach (Triplet triplet in update.Triplets)
					{
						if (!stored.Contains(triplet))
						{
							LocalRepository.Instance.Assign(update, triplet);
							stored.Add(triplet);
						}
					}
				}
				LocalRepository.Instance.SaveChanges();
				return true;
			}
			catch (Exception e)
			{
				logger.Error("The systems of the packages could not be saved", e);
				return false;
			}
		}

		/// <summary>
		/// The systems database.xml holds for the package (same id and version).
		/// </summary>
		private List<Triplet> storedTriplets(Update update)
		{
			List<Triplet> triplets = new List<Triplet>();
			foreach (System.Xml.XmlNode node in LocalRepository.Instance.Query.DocumentElement.ChildNodes)
			{
				if (node.Attributes == null || node.Attributes["id"] == null ||
					!String.Equals(node.Attributes["id"].Value, update.Id, StringComparison.OrdinalIgnoreCase) ||
					node.SelectSingleNode("Version") == null || node.SelectSingleNode("Version").InnerText != update.Version)
				{
					continue;
				}
				foreach (System.Xml.XmlNode system in node.SelectNodes("SystemCompatibility/System"))
				{
					Triplet triplet = new Triplet();
					triplet.MTM = system.Attributes["mtm"].Value;
					triplet.OS = system.Attributes["os"].Value;
					triplets.Add(triplet);
				}
			}
			return triplets;
		}

		/// <summary>
		/// Hides the packages, every version of their names, and saves the repository.
		/// </summary>
		public void HidePackages(Update[] updates)
		{
			foreach (Update update in updates)
			{
				logger.Information("Hiding " + update.Name);
				LocalRepository.Instance.HideUpdate(update);
			}
			LocalRepository.Instance.SaveChanges();
		}

		/// <summary>
		/// Gives the hidden packages back their earlier status (a package whose files are gone
		/// leaves the repository instead). Returns the packages still hidden; the caller saves.
		/// </summary>
		public Update[] Unhide(Update[] updates)
		{
			foreach (Update update in updates)
			{
				logger.Information("Unhiding " + update.Name);
				LocalRepository.Instance.UnHideUpdate(update);
			}
			return HiddenPackages;
		}

		/// <summary>
		/// Deletes the packages from the repository, entry and files, and saves it. Where the
		/// repository holds other versions of a package that are not being deleted,
		/// PreviousVersionFoundForDelete asks: Current deletes this version, AllFuture the other
		/// versions too, None (Cancel) keeps the package; ApplyAll gives the answer to the rest.
		/// Returns the packages deleted.
		/// </summary>
		public Update[] DeletePackages(Update[] updates)
		{
			List<Update> repository = repositoryUpdates();
			List<Update> deleted = new List<Update>();
			PreviousVersionFoundForDelete.PreviousVersionDeleteAction actionForAll = PreviousVersionFoundForDelete.PreviousVersionDeleteAction.None;

			foreach (Update update in updates)
			{
				List<Update> others = new List<Update>();
				foreach (Update stored in repository)
				{
					if (String.Equals(stored.Name, update.Name, StringComparison.OrdinalIgnoreCase) &&
						!containsUpdate(updates, stored) && !containsUpdate(deleted.ToArray(), stored))
					{
						others.Add(stored);
					}
				}

				PreviousVersionFoundForDelete.PreviousVersionDeleteAction action = PreviousVersionFoundForDelete.PreviousVersionDeleteAction.Current;
				if (others.Count > 0)
				{
					action = actionForAll;
					if (action == PreviousVersionFoundForDelete.PreviousVersionDeleteAction.None)
					{
						List<string> versions = new List<string>();
						foreach (Update other in others)
						{
							versions.Add(other.Version);
						}
						PreviousVersionFoundForDelete dialog = new PreviousVersionFoundForDelete(update.Description + " " + update.Version + " (" + String.Join(", ", versions.ToArray()) + ")");
						dialog.ShowDialog(mainFrame);
						action = dialog.Action;
						if (dialog.ApplyAll)
						{
							actionForAll = action;
						}
						dialog.Dispose();
					}
				}
				logger.Information("Deleting " + update.Id + " " + update.Version + ", action: " + action);
				if (action == PreviousVersionFoundForDelete.PreviousVersionDeleteAction.None)
				{
					continue;
				}

				LocalRepository.Instance.Delete(update);
				deleted.Add(update);
				if (action == PreviousVersionFoundForDelete.PreviousVersionDeleteAction.AllFuture)
				{
					foreach (Update other in others)
					{
						LocalRepository.Instance.Delete(other);
						deleted.Add(other);
					}
				}
			}
			if (deleted.Count > 0)
			{
				LocalRepository.Instance.SaveChanges();
			}
			return deleted.ToArray();
		}

		private static bool containsUpdate(Update[] updates, Update update)
		{
			foreach (Update u in updates)
			{
				if (String.Equals(u.Id, update.Id, StringComparison.OrdinalIgnoreCase) && u.Version == update.Version)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the report of the repository into the program's data folder and returns its
		/// path: a CSV file, one line a package (hidden ones too) with its name, title, version,
		/// severity, status and systems, under a line of column names.
		/// </summary>
		public string WriteReport()
		{
			List<Update> updates = repositoryUpdates();
			updates.AddRange(HiddenPackages);

			System.Text.StringBuilder report = new System.Text.StringBuilder();
			report.AppendLine(csvLine(ResourcesManager.GetString("TABLE_NAME_TEXT"), ResourcesManager.GetString("TABLE_TITLE_TEXT"),
				ResourcesManager.GetString("TABLE_VERSION_TEXT"), ResourcesManager.GetString("TABLE_SEVERITY_TEXT"),
				ResourcesManager.GetString("TABLE_STATUS_TEXT"), ResourcesManager.GetString("TABLE_TRIPLET_TEXT")));
			foreach (Update update in updates)
			{
				List<string> systems = new List<string>();
				foreach (Triplet triplet in update.Triplets)
				{
					systems.Add(triplet.ToString("-"));
				}
				report.AppendLine(csvLine(update.Id, update.Description, update.Version, update.Severity.ToString(),
					update.Status.ToString(), String.Join(" ", systems.ToArray())));
			}

			string file = SettingsManager.SettingsManager.AppDataFolder + "Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv";
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, report.ToString(), System.Text.Encoding.UTF8);
			logger.Information("Report of " + updates.Count + " packages written to " + file);
			return file;
		}

		private static string csvLine(params string[] fields)
		{
			for (int i = 0; i < fields.Length; i++)
			{
				string field = (fields[i] == null) ? "" : fields[i];
				if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
				{
					field = "\"" + field.Replace("\"", "\"\"") + "\"";
				}
				fields[i] = field;
			}
			return String.Join(",", fields);
		}

		/// <summary>
		/// Writes the report and tells the user where, with CreateReportConfirmation.
		/// </summary>
		public void CreateReport()
		{
			string file;
			try
			{
				file = WriteReport();
			}
			catch (Exception e)
			{
				logger.Error("The report could not be written", e);
				ShowDialogUnableToContinue(ResourcesManager.GetString("CR_UNABLE_TO_WRITE_TEXT"), UnableToContinueType.ERROR);
				return;
			}
			CreateReportConfirmation dialog = new CreateReportConfirmation(file);
			dialog.ShowDialog(mainFrame);
			dialog.Dispose();
		}

		/// <summary>
		/// Shows the download history (HistoryDB): title in the masthead, status the text of a
		/// package downloaded in full.
		/// </summary>
		public void ShowDialogDownloadHistory(string status, string title)
		{
			List<string[]> entries;
			try
			{
				entries = Velnelix.Io.HistoryDB.Instance.GetAllEntries();
			}
			catch (Exception e)
			{
				logger.Error("The download history could not be read", e);
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_UNABLE_TO_OPEN_FILE", "DownloadHistory.xml"), UnableToContinueType.ERROR);
				return;
			}
			DownloadHistory dialog = new DownloadHistory(status, title, entries);
			dialog.ShowDialog(mainFrame);
			dialog.Dispose();
		}

		#endregion

		#region Get new packages

		/// <summary>
		/// Searches the content server for the systems on a worker thread, with the progress on
		/// the DownloadPackages screen. Then the pick list shows the packages found, or
		/// NoPackagesFoundForCriteria says that there are none.
		/// </summary>
		public void QueryRepository(Triplet[] systems)
		{
			logger.Information("Searching the content server for " + systems.Length + " systems");
			GuiModel.RequestResponseResult = new Hashtable();
			runTask(new SearchTask(systems), ResourcesManager.GetString("SNP_SEARCH_DESC_TEXT"),
				ResourcesManager.GetString("SNP_SEARCH_STEP_TEXT"), new Action<Task, Exception>(searchFinished));
		}

		private void searchFinished(Task task, Exception error)
		{
			Hashtable results = ((SearchTask)task).QueryResults;
			GuiModel.RequestResponseResult = (results == null) ? new Hashtable() : new Hashtable(results);

			if (error != null && !(questException(error) is NoResultsFoundException))
			{
				logger.Error("The search has failed", error);
				ShowDialogUnableToContinue(getQuestErrorMessage(error), UnableToContinueType.ERROR);
				CurrentScreen = GuiScreen.SelectSystemsToSearch;
				return;
			}
			if (taskCancelled)
			{
				logger.Information("The search was cancelled");
				CurrentScreen = GuiScreen.SelectSystemsToSearch;
				return;
			}

			// The packages hidden during this session are not offered again.
			List<Update> candidates = new List<Update>();
			if (error == null && task.Response != null)
			{
				foreach (Update update in task.Response)
				{
					if (!isHiddenForSession(update))
					{
						candidates.Add(update);
					}
				}
			}
			logger.Information("The search found " + candidates.Count + " packages");

			if (candidates.Count > 0)
			{
				model.CandidateUpdates = candidates.ToArray();
				CurrentScreen = GuiScreen.SelectPackages;
			}
			else
			{
				model.NotFoundPackagesMessage = ResourcesManager.GetString("SNP_NO_PACKAGES_FOUND_TEXT");
				CurrentScreen = GuiScreen.NoPackagesFoundForCriteria;
				releaseGetNewPackages();
			}
		}

		/// <summary>
		/// Getting new packages ends on this screen, so its navigation item is no longer the
		/// selected one: choosing it again starts a new search.
		/// </summary>
		private void releaseGetNewPackages()
		{
			if (mainFrame.NavPane != null)
			{
				mainFrame.NavPane.GetNewPackages.Selected = false;
			}
		}

		private bool isHiddenForSession(Update update)
		{
			foreach (Update hidden in model.HiddenUpdatesForSession)
			{
				if (String.Equals(hidden.Name, update.Name, StringComparison.OrdinalIgnoreCase) && hidden.Version == update.Version)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Downloads the packages ticked on the pick list: first the licence notice (unless the
		/// user turned it off), the licences of the packages that show theirs, and what to do
		/// where an earlier version is in the repository; then the download on a worker thread,
		/// with the progress on the DownloadPackages screen, and the summary. Declining or
		/// cancelling a licence leaves the user on the pick list.
		/// </summary>
		public void DownloadPackages(Update[] updates)
		{
			if (model.DisplayLicenseNotice)
			{
				LicenseNotice notice = new LicenseNotice(NlsResources.Instance.LoadLicense(NlsResources.Instance.License));
				notice.ShowDialog(mainFrame);
				LicenseNotice.LicenseResponse answer = notice.ReturnCode;
				bool doNotShow = notice.ApplyAll;
				notice.Dispose();
				if (answer != LicenseNotice.LicenseResponse.Accept)
				{
					logger.Information("The license notice was not accepted");
					return;
				}
				if (doNotShow)
				{
					model.DisplayLicenseNotice = false;
				}
			}

			List<Update> licensed = new List<Update>();
			foreach (Update update in updates)
			{
				if (update.DisplayLicense == Telrevex.XmlPackageProcessor.DisplayUpdateLicense.Display && update.LicenseAvailable)
				{
					licensed.Add(update);
				}
			}
			if (licensed.Count > 0)
			{
				LicenseAgreement agreement = new LicenseAgreement(licensed.ToArray());
				DialogResult result = agreement.ShowDialog(mainFrame);
				ArrayList accepted = agreement.SelectedUpdates;
				agreement.Dispose();
				if (result != DialogResult.Yes)
				{
					logger.Information("The license agreement was cancelled");
					return;
				}
				// A package whose licence is not accepted is not downloaded.
				List<Update> kept = new List<Update>();
				foreach (Update update in updates)
				{
					if (!licensed.Contains(update) || accepted.Contains(update))
					{
						kept.Add(update);
					}
				}
				updates = kept.ToArray();
			}

			updates = askPreviousVersions(updates);
			if (updates.Length == 0)
			{
				logger.Information("No package is left to download");
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_NO_SELECTED_PACKAGES"), 2);
				return;
			}

			logger.Information("Downloading " + updates.Length + " packages");
			model.SelectedUpdates = updates;
			runTask(new DownloadTask(updates), ResourcesManager.GetString("SNP_DOWNLOAD_DESC_TEXT"),
				ResourcesManager.GetString("SNP_DOWNLOAD_STEP_TEXT"), new Action<Task, Exception>(downloadFinished));
		}

		/// <summary>
		/// Where the repository holds an earlier version of a package, asks PreviousVersionFound
		/// what to do, unless the setting PreviousVersionFoundAction names the action or the user
		/// chose to apply an answer to all packages. Archive and OverWrite are done after the
		/// download; a new version hidden (Hide, HideAll) is not downloaded, nor is one whose
		/// question was cancelled. Returns the packages to download.
		/// </summary>
		private Update[] askPreviousVersions(Update[] updates)
		{
			previousVersions.Clear();
			previousVersionActions.Clear();
			List<Update> repository = repositoryUpdates();
			PreviousVersionFound.PreviousVersionAction actionForAll = previousVersionFoundAction();
			List<Update> download = new List<Update>();

			foreach (Update update in updates)
			{
				List<Update> earlier = new List<Update>();
				foreach (Update stored in repository)
				{
					if (String.Equals(stored.Name, update.Name, StringComparison.OrdinalIgnoreCase) &&
						new Velnelix.Beans.Version(stored.Version).CompareTo(new Velnelix.Beans.Version(update.Version)) < 0)
					{
						earlier.Add(stored);
					}
				}
				if (earlier.Count == 0)
				{
					download.Add(update);
					continue;
				}

				PreviousVersionFound.PreviousVersionAction action = actionForAll;
				if (action == PreviousVersionFound.PreviousVersionAction.None)
				{
					PreviousVersionFound dialog = new PreviousVersionFound(update.Description + " (" + earlier[0].Version + ")");
					dialog.ShowDialog(mainFrame);
					action = dialog.Action;
					if (dialog.ApplyAll)
					{
						actionForAll = action;
					}
					dialog.Dispose();
				}
				logger.Information("Previous version of " + update.Name + " found, action: " + action);

				switch (action)
				{
					case PreviousVersionFound.PreviousVersionAction.Archive:
					case PreviousVersionFound.PreviousVersionAction.OverWrite:
						previousVersions[update.Id + " " + update.Version] = earlier;
						previousVersionActions[update.Id + " " + update.Version] = action;
						download.Add(update);
						break;
					case PreviousVersionFound.PreviousVersionAction.Hide:
						model.AddSessionHiddenUpdates(update);
						break;
					case PreviousVersionFound.PreviousVersionAction.HideAll:
						model.AddSessionHiddenUpdates(update);
						try
						{
							LocalRepository.Instance.AddNewHiddenUpdateToDatabase(update);
							LocalRepository.Instance.SaveChanges();
						}
						catch (Exception e)
						{
							logger.Error("The package " + update.Name + " could not be hidden", e);
						}
						break;
				}
			}
			return download.ToArray();
		}

		/// <summary>
		/// The repository's packages that are not hidden.
		/// </summary>
		private List<Update> repositoryUpdates()
		{
			List<Update> updates = new List<Update>();
			try
			{
				foreach (UpdateStatus status in new UpdateStatus[] { UpdateStatus.Active, UpdateStatus.Archived, UpdateStatus.Test, UpdateStatus.Draft })
				{
					foreach (Update update in LocalRepository.Instance.GetPackagesByStatus(status))
					{
						if (update != null)
						{
							updates.Add(update);
						}
					}
				}
			}
			catch (Exception e)
			{
				logger.Error("The packages of the repository could not be read", e);
			}
			return updates;
		}

		/// <summary>
		/// The answer to PreviousVersionFound that the settings give for every package
		/// (Preferences\UserSettings\General\PreviousVersionFoundAction: Archive, OverWrite,
		/// Hide or HideAll); None, the default, asks each time.
		/// </summary>
		private PreviousVersionFound.PreviousVersionAction previousVersionFoundAction()
		{
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\General"))
				{
					string value = (key == null) ? null : key.GetValue("PreviousVersionFoundAction") as string;
					if (!String.IsNullOrEmpty(value))
					{
						return (PreviousVersionFound.PreviousVersionAction)Enum.Parse(typeof(PreviousVersionFound.PreviousVersionAction), value.Trim(), true);
					}
				}
			}
			catch (Exception e)
			{
				logger.Error("The setting PreviousVersionFoundAction is not valid", e);
			}
			return PreviousVersionFound.PreviousVersionAction.None;
		}

		private void downloadFinished(Task task, Exception error)
		{
			if (error != null)
			{
				logger.Error("The download has failed", error);
				ShowDialogUnableToContinue(ResourcesManager.GetString("SNP_DOWNLOAD_ERROR_TEXT", getQuestErrorMessage(error)), UnableToContinueType.ERROR);
			}

			List<Update> downloaded = new List<Update>();
			if (task.Response != null)
			{
				foreach (Update update in task.Response)
				{
					downloaded.Add(update);
				}
			}
			logger.Information("The download returned " + downloaded.Count + " packages");

			// The earlier versions are archived or removed only once the new one is in.
			try
			{
				bool changed = false;
				foreach (Update update in downloaded)
				{
					string key = update.Id + " " + update.Version;
					if (update.StatusDownload != DownloadStatus.Downloaded || !previousVersions.ContainsKey(key))
					{
						continue;
					}
					foreach (Update earlier in previousVersions[key])
					{
						if (previousVersionActions[key] == PreviousVersionFound.PreviousVersionAction.Archive)
						{
							earlier.Status = UpdateStatus.Archived;
							LocalRepository.Instance.UpdatePackageToDatabase(earlier);
						}
						else
						{
							LocalRepository.Instance.Delete(earlier);
						}
						changed = true;
					}
				}
				if (changed)
				{
					LocalRepository.Instance.SaveChanges();
				}
			}
			catch (Exception e)
			{
				logger.Error("The previous versions could not be archived or removed", e);
			}

			if (downloaded.Count == 0)
			{
				CurrentScreen = GuiScreen.SelectPackages;
				return;
			}
			model.DownloadedUpdates = downloaded.ToArray();
			CurrentScreen = GuiScreen.DownloadSummary;
			releaseGetNewPackages();
		}

		/// <summary>
		/// Stops the running search or download at its next step; the DownloadPackages screen's
		/// Cancel.
		/// </summary>
		public void CancelDownloadPackages()
		{
			if (runningTask != null)
			{
				logger.Information("Cancelling " + runningTask.Name);
				taskCancelled = true;
				runningTask.Cancel();
				IProgressScreen screen = mainFrame.CurrentScreen as IProgressScreen;
				if (screen != null)
				{
					screen.CancelEnable = false;
				}
			}
		}

		/// <summary>
		/// Shows the DownloadPackages screen and runs the task on a worker thread. A timer on the
		/// UI thread feeds the screen from the task's Progress and, when the task has ended, hands
		/// it to finished with the exception it ended with (null when none).
		/// </summary>
		private void runTask(Task task, string description, string step, Action<Task, Exception> finished)
		{
			runTask(GuiScreen.DownloadPackages, task, description, step, finished);
		}

		/// <summary>
		/// As runTask, with the progress on the given progress screen.
		/// </summary>
		private void runTask(GuiScreen progressScreen, Task task, string description, string step, Action<Task, Exception> finished)
		{
			CurrentScreen = progressScreen;
			IProgressScreen screen = (IProgressScreen)mainFrame.CurrentScreen;
			screen.ProgressPane.DescriptionText = description;
			screen.ProgressPane.StepsTexts = new string[] { ResourcesManager.GetString("SNP_SEARCH_STEP_TEXT"), ResourcesManager.GetString("SNP_DOWNLOAD_STEP_TEXT") };
			screen.ProgressPane.CurrentStepText = step;
			screen.ProgressPane.OverallProgressText = ResourcesManager.GetString("SNP_OVERALL_PROGRESS_TEXT");
			screen.ProgressPane.OverallProgress = 0;
			screen.ProgressPane.TaskProgressText = "";
			screen.ProgressPane.TaskProgress = 0;
			screen.CancelEnable = true;
			if (mainFrame.NavPane != null)
			{
				mainFrame.NavPane.Enabled = false;
			}

			runningTask = task;
			taskCancelled = false;
			Exception error = null;
			System.Threading.Thread worker = new System.Threading.Thread(delegate()
			{
				try
				{
					task.StartExecution();
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			worker.IsBackground = true;
			worker.Start();

			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate(object sender, EventArgs e)
			{
				if (worker.IsAlive)
				{
					showProgress(task, screen);
					return;
				}
				timer.Stop();
				timer.Dispose();
				worker.Join();
				runningTask = null;
				if (mainFrame.NavPane != null)
				{
					mainFrame.NavPane.Enabled = true;
				}
				finished(task, error);
			};
			timer.Start();
		}

		/// <summary>
		/// Copies the task's progress to the screen. Progress reads the step that is running, so
		/// there is nothing to show before the first one starts.
		/// </summary>
		private void showProgress(Task task, IProgressScreen screen)
		{
			if (task.CurrentProcess == null)
			{
				return;
			}
			try
			{
				TaskEvent progress = task.Progress;
				screen.ProgressPane.OverallProgress = Math.Max(0, Math.Min(100, progress.Progress));
				if (progress.Event != null)
				{
					screen.ProgressPane.TaskProgress = Math.Max(0, Math.Min(100, progress.Event.Progress));
					string text = progress.Event.ProcessName;
					if (progress.Event.DownloadEvent != null && !String.IsNullOrEmpty(progress.Event.DownloadEvent.Title))
					{
						text = progress.Event.DownloadEvent.Title;
					}
					else if (progress.Event.ExportEvent != null && !String.IsNullOrEmpty(progress.Event.ExportEvent.CurrentUpdateDescription))
					{
						text = progress.Event.ExportEvent.CurrentUpdateDescription;
					}
					screen.ProgressPane.TaskProgressText = (text == null) ? "" : text;
				}
			}
			catch (Exception e)
			{
				// The worker changes the steps while this reads them; the next tick reads again.
				logger.Warning("The progress could not be read: " + e.Message);
			}
		}

		/// <summary>
		/// The Telrevex.Helpcenter.Quest exception behind a failure, looking through the
		/// exceptions it was wrapped in; null when there is none.
		/// </summary>
		private Exception questException(Exception error)
		{
			for (Exception e = error; e != null; e = e.InnerException)
			{
				if (e.GetType().Namespace == typeof(NoResultsFoundException).Namespace)
				{
					return e;
				}
			}
			return null;
		}

		/// <summary>
		/// What to tell the user about a failed search or download.
		/// </summary>
		private string getQuestErrorMessage(Exception error)
		{
			Exception e = questException(error);
			if (e is MovedPermanentlyException)
			{
				return ResourcesManager.GetString("SNP_SERVER_MOVED_TEXT", ((MovedPermanentlyException)e).Url);
			}
			if (e is MovedTemporarilyException)
			{
				return ResourcesManager.GetString("SNP_SERVER_MOVED_TEXT", ((MovedTemporarilyException)e).Url);
			}
			if (e is CatalogNotFoundException)
			{
				return ResourcesManager.GetString("SNP_CATALOG_NOT_FOUND_TEXT");
			}
			if (e is CatalogErrorException)
			{
				return ResourcesManager.GetString("SNP_CATALOG_ERROR_TEXT");
			}
			if (e is InvalidCertificateException)
			{
				return ResourcesManager.GetString("SNP_INVALID_CERTIFICATE_TEXT");
			}
			if (e is NoResultsFoundException)
			{
				return ResourcesManager.GetString("SNP_NO_PACKAGES_FOUND_TEXT");
			}
			return ResourcesManager.GetString("SNP_SERVER_ERROR_TEXT");
		}

		#endregion

		#region Import packages

		/// <summary>
		/// The packages found by the last search of a folder; the ones not imported are removed
		/// from the repository again.
		/// </summary>
		private Update[] importCandidates = new Update[0];

		/// <summary>
		/// Looks for the packages in Model.PackageDirectoryLocation (and its subfolders when
		/// Model.SearchSubFolder) on a worker thread, with the progress on the ImportCopyProgress
		/// screen: their descriptors are copied into the repository through the index repository
		/// downloader, and the incomplete ones refused. Then ImportReview lists them, or
		/// NoPackagesFoundForCriteria says that there are none.
		/// </summary>
		public void SearchRepositoryPackages()
		{
			logger.Information("Searching " + model.PackageDirectoryLocation + " for packages to import");
			GuiModel.RequestResponseResult = new Hashtable();
			Task task;
			Engine.Engine.Instance.Downloader = Telrevex.Delivery.Model.EnumDownloaders.INDEX_REPOSITORY;
			try
			{
				task = new RepositorySearchTask(model.PackageDirectoryLocation, model.SearchSubFolder);
			}
			finally
			{
				Engine.Engine.Instance.Downloader = Telrevex.Delivery.Model.EnumDownloaders.HTTPS;
			}
			runTask(GuiScreen.ImportDownload, task, ResourcesManager.GetString("IMPORT_SEARCH_DESC_TEXT"),
				ResourcesManager.GetString("IMPORT_SEARCH_STEP_TEXT"), new Action<Task, Exception>(repositorySearchFinished));
			setImportSteps();
		}

		private void repositorySearchFinished(Task task, Exception error)
		{
			List<Update> candidates = new List<Update>();
			if (task.Response != null)
			{
				foreach (Update update in task.Response)
				{
					candidates.Add(update);
				}
			}
			importCandidates = candidates.ToArray();

			if (error != null || taskCancelled)
			{
				if (error != null)
				{
					logger.Error("The search for packages to import has failed", error);
					ShowDialogUnableToContinue(ResourcesManager.GetString("IMPORT_SEARCH_ERROR_TEXT", error.Message), UnableToContinueType.ERROR);
				}
				removeImportCandidates();
				CurrentScreen = GuiScreen.ImportPackages;
				return;
			}
			logger.Information("The search found " + candidates.Count + " packages to import");

			if (candidates.Count > 0)
			{
				model.CandidateUpdates = importCandidates;
				CurrentScreen = GuiScreen.ImportReview;
			}
			else
			{
				model.NotFoundPackagesMessage = ResourcesManager.GetString("IMPORT_NO_PACKAGES_FOUND_TEXT", model.PackageDirectoryLocation);
				CurrentScreen = GuiScreen.NoPackagesFoundForCriteria;
				releaseImportPackages();
			}
		}

		/// <summary>
		/// Copies the packages ticked on ImportReview from their folder into the repository
		/// through the index repository downloader, on a worker thread with the progress on the
		/// ImportCopyProgress screen; database.xml holds them afterwards. The import ends on that
		/// screen, which then tells how many were imported.
		/// </summary>
		public void DownloadRepositoryPackages(Update[] updates)
		{
			logger.Information("Importing " + updates.Length + " packages");
			model.SelectedUpdates = updates;
			Task task;
			Engine.Engine.Instance.Downloader = Telrevex.Delivery.Model.EnumDownloaders.INDEX_REPOSITORY;
			try
			{
				task = new DownloadTask(updates);
			}
			finally
			{
				Engine.Engine.Instance.Downloader = Telrevex.Delivery.Model.EnumDownloaders.HTTPS;
			}
			runTask(GuiScreen.ImportDownload, task, ResourcesManager.GetString("IMPORT_COPY_HEADING_TEXT"),
				ResourcesManager.GetString("IMPORT_COPY_STEP_TEXT"), new Action<Task, Exception>(repositoryDownloadFinished));
			setImportSteps();
		}

		private void repositoryDownloadFinished(Task task, Exception error)
		{
			if (error != null)
			{
				logger.Error("The import has failed", error);
				ShowDialogUnableToContinue(ResourcesManager.GetString("IMPORT_COPY_ERROR_TEXT", error.Message), UnableToContinueType.ERROR);
			}
			int imported = 0;
			if (task.Response != null)
			{
				foreach (Update update in task.Response)
				{
					if (update.StatusDownload == DownloadStatus.Downloaded)
					{
						imported++;
					}
				}
			}
			logger.Information(imported + " of " + model.SelectedUpdates.Length + " packages were imported");
			removeImportCandidates();

			IProgressScreen screen = mainFrame.CurrentScreen as IProgressScreen;
			if (screen != null)
			{
				screen.ProgressPane.OverallProgress = 100;
				screen.ProgressPane.TaskProgress = 100;
				screen.ProgressPane.TaskProgressText = ResourcesManager.GetString("IMPORT_COPY_DONE_TEXT", imported.ToString(), model.SelectedUpdates.Length.ToString());
				screen.CancelEnable = false;
			}
			releaseImportPackages();
		}

		/// <summary>
		/// Leaves the import without importing: ImportPackages' and ImportReview's Cancel.
		/// </summary>
		public void CancelImportPackages()
		{
			logger.Information("The import was cancelled");
			removeImportCandidates();
			releaseImportPackages();
			CurrentScreen = GuiScreen.SelectSystemsToSearch;
		}

		/// <summary>
		/// Stops the running search or copy of the import; ImportCopyProgress' Cancel.
		/// </summary>
		public void CancelRepositoryDownload()
		{
			CancelDownloadPackages();
		}

		private void setImportSteps()
		{
			IProgressScreen screen = (IProgressScreen)mainFrame.CurrentScreen;
			screen.ProgressPane.StepsTexts = new string[] { ResourcesManager.GetString("IMPORT_SEARCH_STEP_TEXT"), ResourcesManager.GetString("IMPORT_COPY_STEP_TEXT") };
		}

		/// <summary>
		/// The search copied the descriptor of each package found into its folder in the
		/// repository; the folders of the ones that are not in the repository now go again.
		/// </summary>
		private void removeImportCandidates()
		{
			string repository = SettingsManager.SettingsManager.Instance.LocalRepositoryLocation;
			foreach (Update update in importCandidates)
			{
				try
				{
					if (!LocalRepository.Instance.ExistPackage(update) && update.Id != "" && Tools.IsValidFileName(update.Id) &&
						Directory.Exists(repository + "\\" + update.Id))
					{
						Directory.Delete(repository + "\\" + update.Id, true);
					}
				}
				catch (Exception e)
				{
					logger.Error("The folder of " + update.Id + " could not be removed", e);
				}
			}
			importCandidates = new Update[0];
		}

		/// <summary>
		/// The import ends here, so its navigation item is no longer the selected one.
		/// </summary>
		private void releaseImportPackages()
		{
			if (mainFrame.NavPane != null)
			{
				mainFrame.NavPane.ImportPackages.Selected = false;
			}
		}

		#endregion

		#region Export updates

		/// <summary>
		/// Exports the updates chosen on ExportView (each once, whatever the systems it was chosen
		/// for) into Model.ExportDirectory on a worker thread, with the progress on the
		/// ExportProgress screen, which tells at the end how many were exported; ExportDB records
		/// each, for the export history.
		/// </summary>
		public void ExportUpdates(Dictionary<Triplet, List<TinyUpdate>> updates)
		{
			model.ExportDictionary = updates;
			List<TinyUpdate> export = new List<TinyUpdate>();
			foreach (List<TinyUpdate> list in updates.Values)
			{
				foreach (TinyUpdate update in list)
				{
					if (!export.Exists(delegate(TinyUpdate u) { return u.Id == update.Id && u.Version == update.Version; }))
					{
						export.Add(update);
					}
				}
			}
			logger.Information("Exporting " + export.Count + " updates into " + model.ExportDirectory);
			ExportDB.Instance.Entries.Clear();
			runTask(GuiScreen.ExportProgress, new ExportUpdatesTask(model.ExportDirectory, export), ResourcesManager.GetString("EXPORT_PROGRESS_HEADING_TEXT"),
				ResourcesManager.GetString("EXPORT_STEP_TEXT"), new Action<Task, Exception>(exportFinished));
			IProgressScreen screen = (IProgressScreen)mainFrame.CurrentScreen;
			screen.ProgressPane.StepsTexts = new string[] { ResourcesManager.GetString("EXPORT_STEP_TEXT") };
		}

		private void exportFinished(Task task, Exception error)
		{
			if (error != null)
			{
				logger.Error("The export has failed", error);
				ShowDialogUnableToContinue(ResourcesManager.GetString("EXPORT_ERROR_TEXT", error.Message), UnableToContinueType.ERROR);
			}
			List<TinyUpdate> exported = new List<TinyUpdate>();
			if (task.Response != null)
			{
				foreach (TinyUpdate update in task.Response)
				{
					exported.Add(update);
				}
			}
			model.ExportedUpdates = exported;
			int total = task.Request.Count;
			logger.Information(exported.Count + " of " + total + " updates were exported");

			IProgressScreen screen = mainFrame.CurrentScreen as IProgressScreen;
			if (screen != null)
			{
				screen.ProgressPane.OverallProgress = 100;
				screen.ProgressPane.TaskProgress = 100;
				screen.ProgressPane.TaskProgressText = ResourcesManager.GetString("EXPORT_DONE_TEXT", exported.Count.ToString(), total.ToString());
				screen.CancelEnable = false;
			}
			if (mainFrame.NavPane != null)
			{
				mainFrame.NavPane.ExportUpdates.Selected = false;
			}
			if (leaveExport)
			{
				leaveExport = false;
				CurrentScreen = GuiScreen.SelectSystemsToSearch;
			}
		}

		private bool leaveExport;

		/// <summary>
		/// Stops the running export after the update being exported; ExportProgress' Cancel. When
		/// leave is true the export's screens are left for SelectSystemsToSearch once it has
		/// stopped, else ExportProgress stays with what was exported.
		/// </summary>
		public void CancelExportUpdates(bool leave)
		{
			leaveExport = leave && runningTask != null;
			CancelDownloadPackages();
		}

		#endregion
	}
}
