using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Velnelix.Beans;

namespace Velnelix.Io
{
    /// <summary>
    /// The download history: every update the program downloaded, with the time, kept in
    /// DownloadHistory.xml in the program's data folder.
    /// </summary>
    public class HistoryDB
    {
        private static HistoryDB instance;
        private readonly string file = Velnelix.SettingsManager.SettingsManager.AppDataFolder + "DownloadHistory.xml";

        private HistoryDB() { }

        public static HistoryDB Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HistoryDB();
                }
                return instance;
            }
        }

        private XmlDocument Load()
        {
            XmlDocument history = new XmlDocument();
            if (File.Exists(this.file))
            {
                history.Load(this.file);
            }
            else
            {
                history.AppendChild(history.CreateElement("DownloadHistory"));
            }
            return history;
        }

        /// <summary>
        /// Adds the updates to the history with the current time.
        /// </summary>
        public void Record(Update[] updates)
        {
            XmlDocument history = Load();
            string now = DateTime.Now.ToString("s");
            foreach (Update update in updates)
            {
                XmlElement entry = history.CreateElement("Update");
                entry.SetAttribute("date", now);
                entry.SetAttribute("id", update.Id);
                entry.SetAttribute("name", update.Name);
                entry.SetAttribute("version", update.Version);
                entry.SetAttribute("status", update.StatusDownload.ToString());
                history.DocumentElement.AppendChild(entry);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(this.file));
            history.Save(this.file);
        }

        /// <summary>
        /// The recorded downloads, oldest first: for each one its date, id, name, version and
        /// download status, as Record wrote them.
        /// </summary>
        public List<string[]> GetAllEntries()
        {
            List<string[]> entries = new List<string[]>();
            foreach (XmlElement entry in Load().DocumentElement.SelectNodes("Update"))
            {
                entries.Add(new string[] { entry.GetAttribute("date"), entry.GetAttribute("id"), entry.GetAttribute("name"),
                    entry.GetAttribute("version"), entry.GetAttribute("status") });
            }
            return entries;
        }
    }
}
