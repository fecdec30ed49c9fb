/*
 * Copies package fields in both directions between a PackageElement and the editor work area, and
 * opens projects into the editor. UpdateGui fills the work area tabs from the package, and
 * UpdatePackage writes them back field by field; both act on the work area of
 * XmlPackageProject.Instance. OpenProject and NewProject build an XmlPackageProject, attach it to
 * the editor form and to GuiManager.ProjectModule through openProject, and only then load content
 * into it.
 */
using System;
using System.IO;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Mivoza.Gui;
using Velnelix.Mivoza.Util.FileManagement;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// The ActionManager is responsible for cooperate between the work area GUI's and the
	/// PackageElement object contains
	/// </summary>
	public class ActionManager
	{
		public static void UpdateGui(PackageElement package)
		{
			// A null package throws before any field is set, so the work area is never partly
			// filled.
			if(package == null)
			{
				throw new NullReferenceException("Package can not be null");
			}

			// Works on the singleton project's work area, not on a project passed in.
			WorkArea workArea = XmlPackageProject.Instance.WorkArea;

			//Identification.
			workArea.Identification.PackageHide		= package.Hide;
			workArea.Identification.PackageId		= package.Id;
			workArea.Identification.PackageName		= package.Name;
			workArea.Identification.PackageVersion	= package.Version;
			workArea.Identification.Vendor			= package.Vendor;
			workArea.Identification.ReleaseDate		= package.ReleaseDate;
			workArea.Identification.DiskSpaceNeeded	= package.DiskSpaceNeeded;
			workArea.Identification.Title			= package.Title;
			workArea.Identification.DetectVersion	= package.DetectVersion;
			workArea.Identification.Summary			= package.Summary;
			workArea.Identification.TargetApps		= package.TargetApps;

			//Dependencies.
			workArea.Dependencies.Dependencies		= package.Dependencies;

			//DetectInstall.
			workArea.DetectInstall.DetectInstall	= package.DetectInstall;

			//Severity.
			workArea.Severity.Severity				= package.Severity;
			workArea.Severity.SeverityOverride		= package.SeverityOverride;

			//Install.
			workArea.Install.Install					= package.Install;
			workArea.Install.ManualInstall			= package.ManualInstall;
			workArea.Install.Reboot					= package.Reboot;
			workArea.Install.ExtractCommand			= package.ExtractCommand;
			workArea.Install.Uninstall				= package.Uninstall;

			//File List.
			workArea.Files.Files					= package.Files;
		}

		/// <summary>
		/// Mirror of UpdateGui: a field added to one must be added to the other, or it will not
		/// survive a round trip through the editor.
		/// </summary>
		public static void UpdatePackage(PackageElement package)
		{
			if(package == null)
			{
				throw new NullReferenceException("The package can not be null");
			}

			WorkArea workArea = XmlPackageProject.Instance.WorkArea;

			//Identification.
			package.Id					= workArea.Identification.PackageId;
			package.Hide				= workArea.Identification.PackageHide;
			package.Name				= workArea.Identification.PackageName;
			package.Version				= workArea.Identification.PackageVersion;
			package.Vendor				= workArea.Identification.Vendor;
			package.ReleaseDate			= workArea.Identification.ReleaseDate;
			package.DiskSpaceNeeded		= workArea.Identification.DiskSpaceNeeded;
			package.Title				= workArea.Identification.Title;
			package.DetectVersion		= workArea.Identification.DetectVersion;
			package.Summary				= workArea.Identification.Summary;
			package.TargetApps			= workArea.Identification.TargetApps;

			//Dependencies.
			package.Dependencies		= workArea.Dependencies.Dependencies;

			//DetectInstall.
			package.DetectInstall		= workArea.DetectInstall.DetectInstall;

			//Severity.
			package.Severity			= workArea.Severity.Severity;
			package.SeverityOverride	= workArea.Severity.SeverityOverride;

			//Install.
			package.Install				= workArea.Install.Install;
			package.ManualInstall		= workArea.Install.ManualInstall;
			package.Reboot				= workArea.Install.Reboot;
			package.ExtractCommand		= workArea.Install.ExtractCommand;
			package.Uninstall			= workArea.Install.Uninstall;

			//File List.
			package.Files				= workArea.Files.Files;
		}

		/// <summary>
		/// Opens the descriptor of the update in a new project shown by the editor window, and
		/// makes it GuiManager.ProjectModule.
		/// </summary>
		public static void OpenProject(Update update)
		{
			// LocalPath is read first, so a null update throws before ProjectModule changes.
			XmlPackageProject project = new XmlPackageProject(update.LocalPath);
			// The project is attached before Load, so MainGUI, Values and ProjectModule are
			// already set while it loads.
			openProject(project);
			project.Load(update);
		}

		/// <summary>
		/// Starts a new project from the first template of the templates folder; without one no
		/// project is opened.
		/// </summary>
		public static void NewProject(Update update)
		{
			// Cleared first so that, when no template is found, callers see null and skip the
			// editor dialog.
			GuiManager.ProjectModule = null;
			string folder = PackagesFolderManager.TemplatesFolderPath;
			// A missing folder counts as empty; Directory.GetFiles guarantees no order, so which
			// template comes first is not fixed.
			string[] templates = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0];
			if (templates.Length > 0)
			{
				XmlPackageProject project = new XmlPackageProject(templates[0]);
				openProject(project);
				project.LoadFromTemplate(templates[0]);
			}
		}

		private static void openProject(XmlPackageProject project)
		{
			project.MainGUI = GuiManager.MainForm;
			project.Values = new ValuesProvider();
			// With no form created yet, the project is not attached to a form but still becomes
			// the ProjectModule.
			if (GuiManager.MainForm != null)
			{
				GuiManager.MainForm.Project = project;
			}
			GuiManager.ProjectModule = project;
		}

		public static void ReportChange()
		{
			// Raises the change event on the singleton project, not on the one held in
			// GuiManager.ProjectModule.
			XmlPackageProject.Instance.FireChangeEvent();
		}
	}
}
