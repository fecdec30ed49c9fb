using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Telrevex.FileDownloader;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Localrepository;

namespace Velnelix.Beans {
    /// <summary>
    /// A package: its descriptor (Package) and what database.xml keeps about it. Serializable,
    /// because the screens deep-copy updates with BinaryFormatter.
    /// </summary>
    [Serializable]
    public class Update {
        private const string Separator = "\\";
        private static ILogger logger = Velnelix.Log.LogManager.Logger;

        private string id;
        private string name;
        private string version;
        private string description;
        private string fileName;
        private string localPath;
        private string url;
        private PackageElement package;
        private List<Triplet> triplets = new List<Triplet>();
        private UpdateStatus status = UpdateStatus.Active;
        private UpdateStatus previousStatus = UpdateStatus.Active;
        private SeverityType severity = SeverityType.Default;
        private DisplayUpdateLicense displayLicense = DisplayUpdateLicense.Default;
        private DownloadStatus statusDownload;
        private long size;
        private UpdateOriginType type = UpdateOriginType.Quest;

        #region Constructors
        /// <summary>
        /// An empty update, filled through its properties.
        /// </summary>
        public Update() {
        }

        /// <summary>
        /// Reads the descriptor at descriptorPath (absolute). URL becomes the descriptor's folder,
        /// where the files it lists are expected.
        /// </summary>
        /// @throw InvalidUpdateException when the descriptor can not be loaded
        public Update(string descriptorPath) {
            int index = descriptorPath.LastIndexOfAny(new char[] { '\\', '/' });
            this.localPath = descriptorPath;
            this.fileName = descriptorPath.Substring(index + 1);
            this.url = descriptorPath.Substring(0, index + 1);
            this.LoadPackage();

            try {
                this.id = this.package.Id.ToLower();
                this.name = this.package.Name;
                this.version = this.package.Version;
                this.description = GetTitle(this.package.Title);
                if (this.package.Severity != null) {
                    this.severity = this.package.Severity.Type;
                }
                this.displayLicense = this.LicenseAvailable ? DisplayUpdateLicense.Display : DisplayUpdateLicense.NotDisplay;
                if (this.package.Files != null) {
                    this.size = GetSize(this.package.Files.Installers) + GetSize(this.package.Files.Readmes) +
                                GetSize(this.package.Files.Licenses) + GetSize(this.package.Files.Externals);
                }
            } catch (Exception e) {
                throw new InvalidUpdateException("Invalid descriptor: " + descriptorPath, e);
            }
        }

        /// <summary>
        /// Reads a Package node of database.xml and the descriptor it points to.
        /// </summary>
        /// @throw InvalidUpdateException when the node or its descriptor can not be read
        public Update(XPathNavigator packageNode) {
            string relativePath = null;
            this.Load(packageNode, ref relativePath);
        }

        /// <summary>
        /// As Update(XPathNavigator); localPath receives the node's LocalPath as stored (relative
        /// to the repository), also when the constructor throws.
        /// </summary>
        /// @throw InvalidUpdateException when the node or its descriptor can not be read
        public Update(XPathNavigator packageNode, ref string localPath) {
            this.Load(packageNode, ref localPath);
        }
        #endregion

        #region Properties
        public string Id {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Name {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Version {
            get { return this.version; }
            set { this.version = value; }
        }

        /// <summary>
        /// The title shown for the package (the description attribute in database.xml).
        /// </summary>
        public string Description {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// File name of the descriptor, e.g. "pkg1abc_2_.xml".
        /// </summary>
        public string FileName {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Absolute path of the descriptor.
        /// </summary>
        public string LocalPath {
            get { return this.localPath; }
            set { this.localPath = value; }
        }

        /// <summary>
        /// Folder the package files are fetched from, ending with a separator.
        /// </summary>
        public string URL {
            get { return this.url; }
            set { this.url = value; }
        }

        public PackageElement Package {
            get { return this.package; }
            set { this.package = value; }
        }

        public List<Triplet> Triplets {
            get { return this.triplets; }
            set { this.triplets = value; }
        }

        public UpdateStatus Status {
            get { return this.status; }
            set { this.status = value; }
        }

        public UpdateStatus PreviousStatus {
            get { return this.previousStatus; }
            set { this.previousStatus = value; }
        }

        public SeverityType Severity {
            get { return this.severity; }
            set { this.severity = value; }
        }

        public DisplayUpdateLicense DisplayLicense {
            get { return this.displayLicense; }
            set { this.displayLicense = value; }
        }

        public DownloadStatus StatusDownload {
            get { return this.statusDownload; }
            set { this.statusDownload = value; }
        }

        /// <summary>
        /// Bytes of all the files the descriptor lists.
        /// </summary>
        public long Size {
            get { return this.size; }
            set { this.size = value; }
        }

        public UpdateOriginType Type {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// True when the descriptor lists a license.
        /// </summary>
        public bool LicenseAvailable {
            get { return this.Files != null && this.Files.Licenses != null && this.Files.Licenses.Count > 0; }
        }
        #endregion

        #region Files
        /// <summary>
        /// The descriptor itself: URL + FileName into the package folder.
        /// </summary>
        public List<FileToDownloadBean> GetXmlFiles() {
            List<FileToDownloadBean> files = new List<FileToDownloadBean>();
            FileToDownloadBean bean = new FileToDownloadBean();
            bean.ServerPath = this.url + this.fileName;
            bean.LocalPath = this.PackageFolder + this.fileName;
            files.Add(bean);
            return files;
        }

        public List<FileToDownloadBean> GetInstallerFiles() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Installers, false);
        }

        /// <summary>
        /// Every license file, in all languages.
        /// </summary>
        public List<FileToDownloadBean> GetLicense() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Licenses, false);
        }

        /// <summary>
        /// Every readme file, in all languages.
        /// </summary>
        public List<FileToDownloadBean> GetReadme() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Readmes, false);
        }

        public List<FileToDownloadBean> GetExternalFiles() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Externals, false);
        }

        /// <summary>
        /// The license in the descriptor's default language, the one shown to the user.
        /// </summary>
        public List<FileToDownloadBean> GetLicenseFiles() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Licenses, true);
        }

        /// <summary>
        /// The readme in the descriptor's default language, the one shown to the user.
        /// </summary>
        public List<FileToDownloadBean> GetReadmeFiles() {
            return this.GetFiles((this.Files == null) ? null : this.Files.Readmes, true);
        }
        #endregion

        /// <summary>
        /// Appends this update to database.xml as a Package node, in the order LocalRepository
        /// reads (Version 2nd). LocalPath is stored relative to the repository, e.g.
        /// "\pkg1abc\pkg1abc_2_.xml".
        /// </summary>
        public void GetElement(XmlDocument repoDoc) {
            XmlElement node = repoDoc.CreateElement("Package");
            node.SetAttribute("id", this.id);
            node.SetAttribute("name", this.name);
            node.SetAttribute("description", this.description);

            AppendChild(node, "Type", this.type.ToString());
            AppendChild(node, "Version", this.version);
            if (this.package != null && this.package.ReleaseDate != null) {
                AppendChild(node, "ReleaseDate", this.package.ReleaseDate.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            AppendChild(node, "Size", this.size.ToString(CultureInfo.InvariantCulture));
            AppendChild(node, "Status", this.status.ToString());
            AppendChild(node, "PreviousStatus", this.previousStatus.ToString());
            AppendChild(node, "LocalPath", this.RelativeLocalPath);
            AppendChild(node, "Severity", this.severity.ToString());
            AppendChild(node, "DisplayLicense", this.displayLicense.ToString());
            AppendChild(node, "FileName", this.fileName);

            XmlElement systems = AppendChild(node, "SystemCompatibility", null);
            if (this.triplets != null) {
                foreach (Triplet triplet in this.triplets) {
                    XmlElement system = AppendChild(systems, "System", null);
                    system.SetAttribute("mtm", triplet.MTM);
                    system.SetAttribute("os", triplet.OS);
                }
            }

            repoDoc.DocumentElement.AppendChild(node);
        }

        #region private methods
        private FilesElement Files {
            get { return (this.package == null) ? null : this.package.Files; }
        }

        /// <summary>
        /// The package folder in the repository, "&lt;repo&gt;\&lt;id&gt;\", as a full path: the
        /// repository may be named relative to the working folder, and the downloader's free-space
        /// check (and File.Exists under Mono) need the full one.
        /// </summary>
        private string PackageFolder {
            get { return Path.GetFullPath(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation) + Separator + this.id + Separator; }
        }

        /// <summary>
        /// LocalPath without the repository location; a descriptor outside the repository is
        /// stored where the package folder keeps it, "\&lt;id&gt;\&lt;FileName&gt;".
        /// </summary>
        private string RelativeLocalPath {
            get {
                string repository = SettingsManager.SettingsManager.Instance.LocalRepositoryLocation;
                if (this.localPath == null || !this.localPath.StartsWith(repository, StringComparison.OrdinalIgnoreCase)) {
                    return Separator + this.id + Separator + this.fileName;
                }
                string relative = this.localPath.Substring(repository.Length).Replace('/', '\\');
                return relative.StartsWith(Separator) ? relative : Separator + relative;
            }
        }

        private void Load(XPathNavigator packageNode, ref string localPath) {
            // A copy: the caller's navigator must stay on the Package node.
            XPathNavigator node = packageNode.Clone();
            XPathNodeIterator systems = null;

            try {
                localPath = node.SelectSingleNode("LocalPath").Value;
                this.id = node.GetAttribute("id", "");
                this.name = node.GetAttribute("name", "");
                this.description = node.GetAttribute("description", "");
                this.version = node.SelectSingleNode("Version").Value;
                this.fileName = node.SelectSingleNode("FileName").Value;
                this.type = (UpdateOriginType)Enum.Parse(typeof(UpdateOriginType), node.SelectSingleNode("Type").Value, true);
                this.status = (UpdateStatus)Enum.Parse(typeof(UpdateStatus), node.SelectSingleNode("Status").Value, true);
                this.previousStatus = (UpdateStatus)Enum.Parse(typeof(UpdateStatus), node.SelectSingleNode("PreviousStatus").Value, true);
                this.severity = (SeverityType)Enum.Parse(typeof(SeverityType), node.SelectSingleNode("Severity").Value, true);
                this.displayLicense = (DisplayUpdateLicense)Enum.Parse(typeof(DisplayUpdateLicense), node.SelectSingleNode("DisplayLicense").Value, true);
                string sizeText = node.SelectSingleNode("Size").Value;
                this.size = (sizeText.Length == 0) ? 0 : long.Parse(sizeText, CultureInfo.InvariantCulture);
                systems = node.Select("SystemCompatibility/System");
            } catch (Exception e) {
                throw new InvalidUpdateException("Invalid package in the database: " + localPath, e);
            }

            // Out of the try: a failing setting or description lookup is no fault of this package.
            this.localPath = SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + localPath;
            this.url = this.localPath.Substring(0, this.localPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            while (systems.MoveNext()) {
                Triplet triplet = new Triplet();
                triplet.MTM = systems.Current.GetAttribute("mtm", "");
                triplet.OS = systems.Current.GetAttribute("os", "");
                triplet.Desc = Gui.Util.Tools.GetDescriptionFromMTOS(triplet.ToString("-"));
                this.triplets.Add(triplet);
            }

            this.LoadPackage();
        }

        /// @throw InvalidUpdateException when the descriptor at LocalPath can not be loaded
        private void LoadPackage() {
            try {
                PackageProcessor processor = new PackageProcessor();
                processor.Logger = logger;
                processor.File = this.localPath;
                processor.LoadFromFile();
                this.package = processor.Package;
            } catch (Exception e) {
                logger.Error("The descriptor can not be loaded: " + this.localPath, e);
                this.package = null;
            }

            if (this.package == null) {
                throw new InvalidUpdateException("The descriptor can not be loaded: " + this.localPath);
            }
        }

        private List<FileToDownloadBean> GetFiles(FileList list, bool defaultOnly) {
            List<FileToDownloadBean> files = new List<FileToDownloadBean>();
            if (list == null) {
                return files;
            }

            for (int i = 0; i < list.Count; i++) {
                FileElement file = list[i];
                if (defaultOnly && file.Id != list.Default) {
                    continue;
                }
                FileToDownloadBean bean = new FileToDownloadBean();
                bean.ServerPath = this.url + file.Name;
                bean.LocalPath = this.PackageFolder + file.Name;
                bean.CRC = file.CRC;
                // The reader gives -1 for an empty Size; 0 lets the downloader ask the server.
                bean.Size = (file.Size > 0) ? file.Size : 0;
                files.Add(bean);
            }
            return files;
        }

        private static long GetSize(FileList list) {
            long total = 0;
            if (list != null) {
                for (int i = 0; i < list.Count; i++) {
                    if (list[i].Size > 0) {
                        total += list[i].Size;
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// The title in its default language, else the first one.
        /// </summary>
        internal static string GetTitle(TitleElement title) {
            if (title == null || title.Descs == null || title.Descs.Length == 0) {
                return "";
            }
            foreach (DescElement desc in title.Descs) {
                if (desc.Id == title.Default) {
                    return desc.Value;
                }
            }
            return title.Descs[0].Value;
        }

        private static XmlElement AppendChild(XmlElement parent, string name, string text) {
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            if (text != null) {
                child.InnerText = text;
            }
            parent.AppendChild(child);
            return child;
        }
        #endregion
    }
}
