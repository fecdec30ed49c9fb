using System;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Screens;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Velnelix.Log;
using Velnelix.Nls;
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
				ShowDialogUnableToContinue(ResourcesManager.GetString("UTC_UNABLE_TO_OPEN_FILE"), 1);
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

		#endregion
	}
}
