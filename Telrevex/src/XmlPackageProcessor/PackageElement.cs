/*
 * Models one package descriptor: identifying strings, flags, and typed child elements such as
 * title, detection rules, install steps, dependencies and files. Properties are plain get/set
 * pairs, except PCDDescriptorVersion, which reads the shared PCDDescriptorVersionValue instance
 * instead of a field. Equals compares only a fixed set of child elements. ToString serializes
 * through XmlEngine, and ElementName gives the "Package" tag.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PackageElement.
	/// </summary>
	[Serializable]
	public class PackageElement : IElement
	{
		private bool hide;
		/// <summary>
		/// An array, so a package can carry several comment strings.
		/// </summary>
		private string[] comment;
		private string id;
		private string priority;
		private string name;
        /// <summary>
        /// Defaults to false. Like update, it is not part of Equals.
        /// </summary>
        private bool isNewUpdate = false;
        private object update = null;
		private string version;
		private TitleElement title;
		private SummaryElement summary;
		private DetectVersionElement detectVersion;
		private SeverityElement severity;
		private SeverityOverrideElement severityOverride;
		private VendorElement vendor;
		private ExtractCommandElement extractCommand;
		private ReleaseDateElement releaseDate;
		private DiskSpaceNeededElement diskSpaceNeeded;
		private RebootElement reboot;
		private TargetAppsElement targetApps;
		private PreloadElement preload;
		private InstallElement install;
        private ManualInstallElement manualInstall;
        //add URL
        private URLElement url;
        //add Extras/Images
        private ExtrasImagesElement images;
        
        //add Uninstall
        private UninstallElement uninstall;
        private DetectInstallElement detectInstall;
		private DependenciesElement dependencies;
		private FilesElement files;
		private PublishingInfoElement publishingInfo;
		
		/// <summary>
		/// A public field rather than a property; Equals ignores it.
		/// </summary>
		public bool compatiblePackage;

        /// <summary>
        /// Every package returns the same value, because it comes from the process-wide singleton.
        /// Null comes back until something sets it there.
        /// </summary>
        public string PCDDescriptorVersion
        {
            get
            {
                PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;
                if (pcd.PCDDescriptorVersion != null)
                    return pcd.PCDDescriptorVersion;
                else
                    return null;
            }
        }

		/// <summary>
		/// Hide, Id, Priority, Name and Version are left out of Equals, so two packages that differ
		/// only in these compare equal.
		/// </summary>
		public bool Hide
		{
			get
			{
				return hide;
			}
			set
			{
				hide = value;
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string[] Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

		public string Priority
		{
			get
			{
				return priority;
			}
			set
			{
				priority = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

        public bool IsNewUpdate
        {
            get
            {
                return isNewUpdate;
            }
            set
            {
                isNewUpdate = value;
            }
        }
        /// <summary>
        /// Typed as object, so any value can be stored, and callers must cast it back.
        /// </summary>
        public object Update
        {
            get
            {
                return update;
            }
            set
            {
                update = value;
            }
        }

		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public TitleElement Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public SummaryElement Summary
		{
			get
			{
				return summary;
			}
			set
			{
				summary = value;
			}
		}

		public DetectVersionElement DetectVersion
		{
			get
			{
				return detectVersion;
			}
			set
			{
				detectVersion = value;
			}
		}

		public SeverityElement Severity
		{
			get
			{
				return severity;
			}
			set
			{
				severity = value;
			}
		}

		public SeverityOverrideElement SeverityOverride
		{
			get
			{
				return severityOverride;
			}
			set
			{
				severityOverride = value;
			}
		}

		public VendorElement Vendor
		{
			get
			{
				return vendor;
			}
			set
			{
				vendor = value;
			}
		}

		public ExtractCommandElement ExtractCommand 
		{
			get
			{
				return extractCommand;
			}
			set
			{
				extractCommand = value;
			}
		}

		public ReleaseDateElement ReleaseDate
		{
			get
			{
				return releaseDate;
			}
			set
			{
				releaseDate = value;
			}
		}

		public DiskSpaceNeededElement DiskSpaceNeeded
		{
			get
			{
				return diskSpaceNeeded;
			}
			set
			{
				diskSpaceNeeded = value;
			}
		}

		/// <summary>
		/// Not compared in Equals.
		/// </summary>
		public RebootElement Reboot 
		{
			get
			{
				return reboot;
			}
			set
			{
				reboot = value;
			}
		}

		public TargetAppsElement TargetApps
		{
			get
			{
				return targetApps;
			}
			set
			{
				targetApps = value;
			}
		}

		public PreloadElement Preload
		{
			get
			{
				return preload;
			}
			set
			{
				preload = value;
			}
		}

        //add URL
        public URLElement Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }
        
        //add Extras/Images
        public ExtrasImagesElement ExtrasImages
        {
            // Not compared in Equals, unlike Url.
            get
            {
                return images;
            }
            set
            {
                images = value;
            }
        }

		public InstallElement Install
		{
			get
			{
				return install;
			}
			set
			{
				install = value;
			}
		}

        /// <summary>
        /// Left out of Equals, while Install is compared.
        /// </summary>
        public ManualInstallElement ManualInstall
		{
			get
			{
                return manualInstall;
			}
			set
			{
                manualInstall = value;
			}
		}

	

        //add UninstallElement
        public UninstallElement Uninstall
		{
			get
			{
				return uninstall;
			}
			set
			{
				uninstall = value;
			}
        }

        public DetectInstallElement DetectInstall
        {
            get { return detectInstall; }
            set { detectInstall = value; }
        }

		public DependenciesElement Dependencies
		{
			get
			{
				return dependencies;
			}
			set
			{
				dependencies = value;
			}
		}

		public FilesElement Files
		{
			get
			{
				return files;
			}
			set
			{
				files = value;
			}
		}

		public PublishingInfoElement PublishingInfo
		{
			get
			{
				return publishingInfo;
			}
			set
			{
				publishingInfo = value;
			}
		}


		/// <summary>
		/// Compares eighteen child elements through object.Equals. That call returns true for two
		/// nulls, false for null against a set value, and otherwise uses the child's own Equals.
		/// Identity and flag fields are skipped. For example, two packages with different Id values
		/// but equal Title, Files and other compared elements are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			PackageElement package = obj as PackageElement;
			bool ret = false;
			if (package != null)
			{
				// Severity is read through its field, not its property; both give the same value.
				ret = object.Equals(this.Title, package.Title) &&
					object.Equals(this.DetectVersion, package.DetectVersion) && 
					object.Equals(this.Summary, package.Summary) &&
					object.Equals(this.severity, package.severity) &&
					object.Equals(this.SeverityOverride, package.SeverityOverride) &&
					object.Equals(this.ExtractCommand, package.ExtractCommand) &&
					object.Equals(this.Vendor, package.Vendor) &&
					object.Equals(this.ReleaseDate, package.ReleaseDate) &&
					object.Equals(this.Preload, package.Preload) &&
					object.Equals(this.DiskSpaceNeeded, package.DiskSpaceNeeded) &&
					object.Equals(this.TargetApps, package.TargetApps) &&
					object.Equals(this.Install, package.Install) &&
					object.Equals(this.Url, package.Url) && 
					object.Equals(this.Uninstall, package.Uninstall) &&
					object.Equals(this.DetectInstall, package.DetectInstall) &&
					object.Equals(this.Dependencies, package.Dependencies) &&
					object.Equals(this.Files, package.Files) &&
					object.Equals(this.PublishingInfo, package.PublishingInfo);
			}
			return ret;

		}

		/// <summary>
		/// Returns the XML serialization from XmlEngine.
		/// </summary>
		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		/// <summary>
		/// The hash comes from the base object, not from the fields Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		#region IElement Members

		/// <summary>
		/// Fixed element name reported through IElement.
		/// </summary>
		public string ElementName
		{
			get
			{
				return "Package";
			}
		}

		#endregion
	}
}
