using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Velnelix.DBs
{
    /// <summary>
    /// The export history. Entries holds the current export's entries; GetAllEntries gives
    /// every export recorded in ExportHistory.xml in the program's data folder; Record adds one
    /// to both.
    /// </summary>
    public class ExportDB
    {
        private static ExportDB instance;
        private readonly string file = Velnelix.SettingsManager.SettingsManager.AppDataFolder + "ExportHistory.xml";
        private readonly List<ExportHistoryEntry> entries = new List<ExportHistoryEntry>();

        private ExportDB() { }

        public static ExportDB Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExportDB();
                }
                return instance;
            }
        }

        public List<ExportHistoryEntry> Entries
        {
            get { return this.entries; }
        }

        /// <summary>
        /// Adds the entry to the current export's entries and to ExportHistory.xml.
        /// </summary>
        public void Record(ExportHistoryEntry entry)
        {
            lock (this.entries)
            {
                this.entries.Add(entry);
                List<ExportHistoryEntry> all = this.GetAllEntries();
                all.Add(entry);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this.file)));
                using (FileStream stream = File.Create(this.file))
                {
                    new XmlSerializer(typeof(List<ExportHistoryEntry>)).Serialize(stream, all);
                }
            }
        }

        public List<ExportHistoryEntry> GetAllEntries()
        {
            if (!File.Exists(this.file))
            {
                return new List<ExportHistoryEntry>();
            }
            using (FileStream stream = File.OpenRead(this.file))
            {
                return (List<ExportHistoryEntry>)new XmlSerializer(typeof(List<ExportHistoryEntry>)).Deserialize(stream);
            }
        }
    }
}
