/*
 * Opens the package editor as a modal dialog over the main frame, on a new project from a template
 * or on an existing update's descriptor. Once the dialog closes, user32 calls move focus back to
 * the main frame. The editor form and the current project module are kept in static fields that
 * ActionManager fills. Static helpers show error and save-changes message boxes with translated
 * texts. Failures while opening are logged and not rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telrevex.Log;
using Telrevex.Nls;
using Velnelix.Beans;
using Velnelix.Gui;
using Velnelix.Gui.Messages;
using Velnelix.Log;
using Velnelix.SettingsManager;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Util;
using Velnelix.Mivoza.XmlPackageProjectModule;

namespace Velnelix.Mivoza.Gui
{
	/// <summary>
	/// Class that allows main creation/run of the application.
	/// </summary>
	public class GuiManager
	{    
		#region -> methods <-
		/// <summary>
		/// These user32 imports are used after the editor closes to give the main frame focus and
		/// activation again.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);
		
		[DllImport("user32.dll")]  
		public static extern bool SetForegroundWindow(IntPtr hWnd);
		
		[DllImport("user32.dll")]
		public static extern bool SetActiveWindow(IntPtr hWnd);
		
		[DllImport("user32.dll")]
		public static extern bool BringWindowToTop(IntPtr hWnd);
		#endregion
		#region -> properties <-
		/// <summary>
		/// xmlpackage MainForm singleton instance.
		/// </summary>
		public static MainForm MainForm
		{
			get
			{
				return mainForm;
			}
		}

		
		/// <summary>
		/// ProjectModule property.
		/// </summary>
		public static IProjectModule ProjectModule
		{
			get
			{
				return projectModule;
			}
			set
			{
				projectModule = value;
			}
		}
		#endregion
		#region->Method->
		/// <summary>
		/// Run the xmlpackage MainForm.
		/// </summary>
		/// <param name="update">Can indicates if the Run will be done for New Project for Existing Package beign Update.</param>
		public static void RunMainForm(Update update)
		{
			Application.EnableVisualStyles();
			
			try
			{
				// Without an update a blank project is started; in both branches the form is
				// created first so openProject can attach the project to it.
				if( update == null)
				{
					mainForm = new MainForm();
					ApplicationSettings.CurrentFormHandle = mainForm.MainGui.Handle;
					ActionManager.NewProject(null);
					// ProjectModule stays null when NewProject finds no template, and then no
					// dialog is shown.
					if(ProjectModule != null)
					{
						IntPtr mainWindow = GuiController.Instance.MainFrame.Handle;
						// ShowDialog blocks until the editor closes; only then do the four focus
						// calls run.
						mainForm.ShowDialog(GuiController.Instance.MainFrame);
						SetFocus(mainWindow);
						SetActiveWindow(mainWindow);
						SetForegroundWindow(mainWindow);
						BringWindowToTop(mainWindow);
					}					
				}
				else
				{
					mainForm = new MainForm();
					ApplicationSettings.CurrentFormHandle = mainForm.MainGui.Handle;
					ActionManager.OpenProject(update);
					if(ProjectModule != null)
					{
						IntPtr mainWindow = GuiController.Instance.MainFrame.Handle;
						mainForm.ShowDialog(GuiController.Instance.MainFrame);
						SetFocus(mainWindow);
						SetActiveWindow(mainWindow);
						SetForegroundWindow(mainWindow);
						BringWindowToTop(mainWindow);
					}
				}
			}
			catch(Exception exception)
			{
				// Errors are only logged, so the caller cannot tell whether the editor opened.
				logger.Error("Error opening the project",exception);
			}
		}
		#endregion
		#region -> Manage the Error Dialogs<-
		/// <summary>
		/// Set by RunMainForm and read through MainForm; each run replaces the previous form.
		/// </summary>
		private static MainForm mainForm = null;
		private static IProjectModule projectModule = null;
		/// <summary>
		/// This method can be invoked by external client to show the error
		/// </summary>
		public static void ShowErrorMessage(string msg, string caption)
		{
			VelnelixMessageBox.ShowMessage(msg, caption, caption,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static DialogResult AskForSaveChanges()
		{
			// Returns Yes, No or Cancel; the SAVE_CHANGES_TEXT string is passed as both the second
			// and the third argument.
			return VelnelixMessageBox.ShowMessage(
					transTexts["save_changes_QUESTION_TEXT"], 
					transTexts["SAVE_CHANGES_TEXT"], 
					transTexts["SAVE_CHANGES_TEXT"],
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);
		}

		public static void ShowNlsErrorMessage()
		{
			// Fixed English text is used here because the translated strings could not be loaded.
			VelnelixMessageBox.ShowMessage("Content Authoring Tool has detected a serious problem loading language files and can not continue. \n                            Please contact the Evritra Support Center", 
										"Error loading language", "Error loading language", 
										MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Initialized when the class is first used, so the language resources must be loadable by
		/// then.
		/// </summary>
		private static StringRepository transTexts = Velnelix.Nls.NlsResources.Instance.TranslatedStrings;

		private static ILogger logger = LogManager.Logger;

		#endregion
	}
}
