using System;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Beans {
    /// <summary>
    /// The few facts of a repository package that the export needs, read from database.xml only.
    /// </summary>
    [Serializable]
    public class TinyUpdate {
        private string id;
        private string name;
        private string title;
        private Version version;
        private SeverityType severity;
        private long size;
        private string path;

        public string Id {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Title {
            get { return this.title; }
            set { this.title = value; }
        }

        public Version Version {
            get { return this.version; }
            set { this.version = value; }
        }

        public SeverityType Severity {
            get { return this.severity; }
            set { this.severity = value; }
        }

        public long Size {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// Absolute path of the descriptor.
        /// </summary>
        public string Path {
            get { return this.path; }
            set { this.path = value; }
        }
    }
}
