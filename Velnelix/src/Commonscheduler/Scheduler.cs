using System;
using System.Collections.Generic;
using System.Text;
using Telrevex.FileDownloader;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Task;
using Velnelix.Gui;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Velnelix.Log;
using Velnelix.Notification;

namespace Velnelix.Commonscheduler
{
    /// <summary>
    /// The unattended run that /SCHEDULER starts; the constructor does the whole run. With
    /// SchedulerAbility YES it searches the content server for the configured systems, downloads
    /// what it found when NotifyOptions is DOWNLOAD, records the run date and saves the settings,
    /// then tells as NotifyMode says: EMAIL mails the administrator the packages, SCREEN opens the
    /// download summary (after a download) or the pick list, NONE tells nobody. With
    /// SchedulerAbility NO it does nothing.
    /// </summary>
    public class Scheduler
    {
        #region ... Constants ...

        // The values of Preferences\UserSettings\Scheduler\NotifyMode and NotifyOptions.
        public const string NOTIFY_NONE = "NONE";
        public const string NOTIFY_EMAIL = "EMAIL";
        public const string NOTIFY_SCREEN = "SCREEN";
        public const string OPTIONS_NONE = "NONE";
        public const string OPTIONS_DOWNLOAD = "DOWNLOAD";

        private const string YES = "YES";
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        #endregion
        #region ... Variables ...

        private ILogger logger = LogManager.Logger;
        private Velnelix.SettingsManager.SettingsManager settings = Velnelix.SettingsManager.SettingsManager.Instance;

        #endregion
        #region ... Constructor ...

        public Scheduler()
        {
            if (!YES.Equals(settings.SchedulerAbility, StringComparison.OrdinalIgnoreCase))
            {
                logger.Information("The scheduler is disabled (SchedulerAbility " + settings.SchedulerAbility + "); nothing to do");
                return;
            }
            logger.Information("The scheduled run starts: NotifyMode " + settings.SchedulerNotifyMode + ", NotifyOptions " + settings.SchedulerNotifyOptions);

            Update[] updates = new Update[0];
            bool downloaded = false;
            try
            {
                updates = Search();
                if (updates.Length > 0 && OPTIONS_DOWNLOAD.Equals(settings.SchedulerNotifyOptions, StringComparison.OrdinalIgnoreCase))
                {
                    updates = Download(updates);
                    downloaded = true;
                }
            }
            catch (Exception e)
            {
                logger.Error("The scheduled search or download has failed", e);
            }
            finally
            {
                settings.SchedulerLastRunDate = DateTime.Now.ToString(DATE_FORMAT);
                settings.Close();
            }

            if (updates.Length == 0)
            {
                logger.Information("The scheduled run found no new packages");
                return;
            }
            if (NOTIFY_EMAIL.Equals(settings.SchedulerNotifyMode, StringComparison.OrdinalIgnoreCase))
            {
                SendMail(updates, downloaded);
            }
            else if (NOTIFY_SCREEN.Equals(settings.SchedulerNotifyMode, StringComparison.OrdinalIgnoreCase))
            {
                if (downloaded)
                {
                    GuiLauncher.LaunchDownloadSummaryScreen(updates);
                }
                else
                {
                    GuiLauncher.LaunchPickListScreen(updates);
                }
            }
            logger.Information("The scheduled run ends");
        }

        #endregion
        #region ... Methods and Functions ...

        /// <summary>
        /// The new packages the content server has for the configured systems.
        /// </summary>
        private Update[] Search()
        {
            Triplet[] systems = settings.Systems;
            logger.Information("Searching the content server for " + systems.Length + " systems");
            SearchTask search = new SearchTask(systems);
            search.StartExecution();
            List<Update> found = new List<Update>();
            foreach (Update update in search.Response)
            {
                found.Add(update);
            }
            logger.Information("The search found " + found.Count + " packages");
            return found.ToArray();
        }

        /// <summary>
        /// Downloads the packages into the repository; each comes back with its StatusDownload.
        /// </summary>
        private Update[] Download(Update[] updates)
        {
            logger.Information("Downloading " + updates.Length + " packages");
            DownloadTask download = new DownloadTask(updates);
            download.StartExecution();
            List<Update> result = new List<Update>();
            foreach (Update update in download.Response)
            {
                result.Add(update);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Mails the administrator one line a package, "name - title - Vversion", under what
        /// happened to it, and the archived versions of the same packages in the repository.
        /// </summary>
        private void SendMail(Update[] updates, bool downloaded)
        {
            StringBuilder done = new StringBuilder();
            StringBuilder failed = new StringBuilder();
            StringBuilder archived = new StringBuilder();
            foreach (Update update in updates)
            {
                string line = update.Name + " - " + update.Description + " - V" + update.Version + "\r\n";
                if (downloaded && update.StatusDownload == DownloadStatus.Failed)
                {
                    failed.Append(line);
                    continue;
                }
                done.Append(line);
                try
                {
                    string text = LocalRepository.Instance.GetArchivedUpdateEmailText(update);
                    if (text.Length > 0)
                    {
                        archived.Append(text + "\r\n");
                    }
                }
                catch (Exception e)
                {
                    logger.Warning("The archived versions of " + update.Name + " could not be read: " + e.Message);
                }
            }

            StringBuilder body = new StringBuilder();
            if (done.Length > 0)
            {
                body.Append(ResourcesManager.GetString(downloaded ? "SCH_MAIL_DOWNLOADED_TEXT" : "SCH_MAIL_FOUND_TEXT") + "\r\n\r\n" + done + "\r\n");
            }
            if (failed.Length > 0)
            {
                body.Append(ResourcesManager.GetString("SCH_MAIL_FAILED_TEXT") + "\r\n\r\n" + failed + "\r\n");
            }
            if (archived.Length > 0)
            {
                body.Append(ResourcesManager.GetString("SCH_MAIL_ARCHIVED_TEXT") + "\r\n\r\n" + archived + "\r\n");
            }
            try
            {
                Mail.Instance.Send(ResourcesManager.GetString("SCH_MAIL_SUBJECT_TEXT"), body.ToString());
                logger.Information("The administrator was mailed about " + updates.Length + " packages");
            }
            catch (Exception e)
            {
                logger.Error("The administrator could not be mailed", e);
            }
        }

        #endregion
    }
}
