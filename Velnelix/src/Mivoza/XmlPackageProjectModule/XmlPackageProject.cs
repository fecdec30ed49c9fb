using System;
using System.IO;
using System.Windows.Forms;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Localrepository;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// The project of one package descriptor: loads it into the work area sections, saves them
	/// back through PackageProcessor, and tells whether there are unsaved changes.
	/// </summary>
	public class XmlPackageProject : IProjectModule
	{
		#region Declarations
		private static XmlPackageProject instance;

		private ILogger logger = Velnelix.Log.LogManager.Logger;
		private IMainGUI mainGUI;
		private IValuesProvider values;
		private WorkArea workArea;
		private PackageFolderManager folderManager;
		private PackageProcessor processor;
		private PackageElement package;
		private Update update;
		private string locationPath;
		private string temporaryFolderPath;
		private bool saved = true;
		private bool loading;

		public event EventHandler Change = new EventHandler(XmlPackageProject_EventHandler);
		public event EventHandler SectionSelect = new EventHandler(XmlPackageProject_EventHandler);
		#endregion

		#region Construction
		/// <summary>
		/// The project of the descriptor at descriptorPath; it becomes Instance. The folder
		/// manager is set before the work area is built, since FilesSection reads it.
		/// </summary>
		public XmlPackageProject(string descriptorPath)
		{
			instance = this;
			this.locationPath = descriptorPath;
			this.folderManager = new PackageFolderManager(descriptorPath);
			this.workArea = new WorkArea();
			foreach (IProjectSection section in workArea.Sections)
			{
				((IXmlPackageProjectControl)section).ContentChange += new EventHandler(this.section_ContentChange);
			}
		}

		private static void XmlPackageProject_EventHandler(object sender, EventArgs e)
		{
		}
		#endregion

		#region Properties
		public static XmlPackageProject Instance
		{
			get { return instance; }
		}

		public WorkArea WorkArea
		{
			get { return workArea; }
		}

		public PackageFolderManager FolderManager
		{
			get { return folderManager; }
		}

		/// <summary>
		/// The package as last loaded or saved.
		/// </summary>
		public PackageElement Package
		{
			get { return package; }
		}

		public string ProjectName
		{
			get { return package != null ? package.Name : ""; }
		}

		public bool Saved
		{
			get { return saved; }
		}

		public string LocationPath
		{
			get { return locationPath; }
			set { locationPath = value; }
		}

		public string FilePath
		{
			get { return locationPath; }
		}

		public IProjectSection[] Sections
		{
			get { return workArea.Sections; }
		}

		public IProjectAction[] Actions
		{
			get { return workArea.Actions; }
		}

		public IProjectSection CurrentSection
		{
			get { return workArea.CurrentSection; }
			set
			{
				workArea.CurrentSection = value;
				SectionSelect(this, EventArgs.Empty);
			}
		}

		public IValuesProvider Values
		{
			get { return values; }
			set { values = value; Tools.RegisterValuesProvider(value); }
		}

		public ILogger Logger
		{
			get { return logger; }
			set { logger = value; }
		}

		public UserControl ProjectWorkArea
		{
			get { return workArea; }
		}

		public string TemporaryFolderPath
		{
			get { return temporaryFolderPath; }
			set { temporaryFolderPath = value; }
		}

		public IMainGUI MainGUI
		{
			get { return mainGUI; }
			set { mainGUI = value; }
		}

		public bool GenerateId
		{
			get { return Velnelix.Mivoza.Util.ApplicationSettings.GenerateId; }
			set { Velnelix.Mivoza.Util.ApplicationSettings.GenerateId = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Loads the descriptor at LocationPath into the sections.
		/// </summary>
		public void Load()
		{
			processor = new PackageProcessor();
			processor.Logger = logger;
			processor.File = locationPath;
			processor.LoadFromFile();
			package = processor.Package;
			if (package == null)
			{
				throw new InvalidPackageException("The descriptor could not be read: " + locationPath);
			}
			loading = true;
			ActionManager.UpdateGui(package);
			loading = false;
			saved = true;
			if (workArea.CurrentSection == null)
			{
				CurrentSection = Sections[0];
			}
		}

		/// <summary>
		/// Loads the descriptor of the update; saving then also changes update.Package in place.
		/// </summary>
		public void Load(Update update)
		{
			this.update = update;
			Load();
		}

		public void LoadFromTemplate(string templatePath)
		{
			locationPath = templatePath;
			Load();
			saved = false;
		}

		/// <summary>
		/// Writes the sections into the package and the package to the descriptor file.
		/// </summary>
		public void Save()
		{
			ActionManager.UpdatePackage(package);
			processor.Package = package;
			processor.SaveToFile();
			package = processor.Package;
			if (update != null)
			{
				update.Package = package;
				update.Id = package.Id.ToLower();
				update.Name = package.Name;
				update.Version = package.Version;
				update.Description = Update.GetTitle(package.Title);
				if (package.Severity != null)
				{
					update.Severity = package.Severity.Type;
				}
				addUpdateDatabase();
			}
			saveValues();
			saved = true;
			Change(this, EventArgs.Empty);
		}

		public void ProcessKeyEvent(KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.S)
			{
				Save();
				e.Handled = true;
			}
		}

		public void Close()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Writes the saved values of the package opened from the repository into its entry in the
		/// repository database; the entry keeps the update's status, systems and local path.
		/// </summary>
		public void addUpdateDatabase()
		{
			if (update != null)
			{
				LocalRepository.Instance.UpdatePackageToDatabase(update);
				LocalRepository.Instance.SaveChanges();
			}
		}

		/// <summary>
		/// Remembers the values typed into the rule editors. Each editor hands in its own, which
		/// the provider adds to the saved ones at once: the provider keeps one editor's values at a
		/// time, and editors of packages closed earlier stay subscribed. The drop-downs then offer
		/// the new values.
		/// </summary>
		private void saveValues()
		{
			if (Tools.SaveValues != null)
			{
				foreach (SaveValues save in Tools.SaveValues.GetInvocationList())
				{
					save();
					((Velnelix.Mivoza.Gui.ValuesProvider)values).SaveValues();
				}
			}
			if (Tools.UpdateValues != null)
			{
				Tools.UpdateValues();
			}
		}

		/// <summary>
		/// Marks the project as changed and tells the listeners.
		/// </summary>
		public void FireChangeEvent()
		{
			if (!loading)
			{
				saved = false;
				Change(this, EventArgs.Empty);
			}
		}

		private void section_ContentChange(object sender, EventArgs e)
		{
			FireChangeEvent();
		}
		#endregion
	}
}
