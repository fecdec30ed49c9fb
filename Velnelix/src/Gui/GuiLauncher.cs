using System;
using Velnelix.Beans;
using Velnelix.Gui.Messages;
using Velnelix.Log;
using Velnelix.SettingsManager;
using Velnelix.Nls;
using Telrevex.Log;

namespace Velnelix.Gui
{
	/// <summary>
	/// This class provides the entry points used to launch a single
	/// instance of the Update Retriever GUI on a given screen.
	/// </summary>
	public class GuiLauncher
	{
		/// <summary>
		/// Logger for the Velnelix.Gui namespace
		/// </summary>
		static ILogger logger = LogManager.Logger;
		
        static string GUI = "GUI";
		
		/// <summary>
		/// Constructs an instance of GuiController and starts the Welcome
		/// screen.  Intended to be the first point of entry to Update
		/// Retriever.
		/// </summary>
		public static void LaunchGuiWelcome()
		{
			try
			{
				// loadNlsResources catches every exception itself, so a settings exception raised
				// while loading NLS is reported as a language-file failure. The settings catch
				// blocks below only see exceptions from the later steps.
				if(loadNlsResources())
				{
                    // Only the welcome entry sets InvokeStyle to GUI. The pick-list and
                    // download-summary entries leave it as it is.
                    SettingsManager.SettingsManager.Instance.InvokeStyle = GuiLauncher.GUI;
					// CreateInstance must run before Instance is read, or there is no controller
					// to fetch.
					GuiController.CreateInstance();
					GuiController controller = GuiController.Instance;
					controller.StartGUI(GuiScreen.Welcome,true);

				}
				else
				{
					displayNlsErrorMessage();
				}

			}
			catch (SettingsManagerRebootException re)
			{
				//Restart is asserted by this code so that Update Retriever
				//can properly repair a missing or damaged registry
				logger.Error("Settings Manager exception",re);
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_ERROR_MESSAGE");
				
                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
				// The restart is requested before Exit so that a new process starts and can repair
				// the registry. Exit then ends this process right away, and nothing after this
				// catch runs.
				Engine.Engine.RestartApplication();
				Environment.Exit(0);
			}
			catch (SettingsManagerShutDownException se)
			{
				//Notify the user and shutdown	
				logger.Error("Fatal exception thrown by the settings manager",se);
				// This is a shutdown case, unlike the reboot case above. The user is told, no
				// restart is requested, and the method simply returns.
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_FAILURE_MESSAGE");

                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (Exception e)
			{
				// This fallback text is hard-coded English and does not read NlsResources, so it
				// can be shown whatever caused the failure.
				logger.Error("Unexpected exception found",e);
				string attentionString = "Update Retriever could not start properly.";
				VelnelixMessageBox.ShowMessage(attentionString, "","Update Retriever", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Constructs an instance of GuiController and starts the package
		/// selection screen with the given candidate updates.
		/// </summary>
		public static void LaunchPickListScreen(Update[] updates)
		{
			try
			{
                if (loadNlsResources())
				{
					GuiController.CreateInstance();
					GuiController controller = GuiController.Instance;	
					// The candidates must be on the model before StartGUI, because the selection
					// screen is opened from that model.
					controller.Model.CandidateUpdates = updates;
					controller.StartGUI(GuiScreen.SelectPackages,false);

				}
				else
				{
					displayNlsErrorMessage();
				}

			}
			catch (SettingsManagerRebootException re)
			{
				//Restart is asserted by this code so that Update Retriever
				//can properly repair a missing or damaged registry
				logger.Error("Settings Manager exception",re);
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_ERROR_MESSAGE");
				
                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
				Engine.Engine.RestartApplication();
				Environment.Exit(0);
			}
			catch (SettingsManagerShutDownException se)
			{
				//Notify the user and shutdown	
				logger.Error("Fatal exception thrown by the settings manager",se);
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_FAILURE_MESSAGE");

                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (Exception e)
			{
				logger.Error("Unexpected exception found",e);
				string attentionString = "Update Retriever could not start properly.";
				VelnelixMessageBox.ShowMessage(attentionString,"Update Retriever", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Constructs an instance of GuiController and starts the download
		/// summary screen with the given downloaded updates.
		/// </summary>
		public static void LaunchDownloadSummaryScreen(Update[] updates)
		{
			try
			{
                if (loadNlsResources())
				{ 					
					GuiController.CreateInstance();
					GuiController controller = GuiController.Instance;
					// The downloaded updates must be on the model before StartGUI opens the
					// summary screen.
					controller.Model.DownloadedUpdates = updates;
					controller.StartGUI(GuiScreen.DownloadSummary,false);

				}
				else
				{
					displayNlsErrorMessage();
				}

			}
			catch (SettingsManagerRebootException re)
			{
				//Restart is asserted by this code so that Update Retriever
				//can properly repair a missing or damaged registry
				logger.Error("Settings Manager exception",re);
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_ERROR_MESSAGE");
				
                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
				Engine.Engine.RestartApplication();
				Environment.Exit(0);
			}
			catch (SettingsManagerShutDownException se)
			{
				//Notify the user and shutdown	
				logger.Error("Fatal exception thrown by the settings manager",se);
				string attentionString = NlsResources.Instance.TranslatedStrings.GetString("REGISTRY_FAILURE_MESSAGE");

                VelnelixMessageBox.ShowMessage(attentionString, NlsResources.Instance.NoTranslatedStrings["PRODUCT_NAME_TEXT"]
                    , "", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
			catch (Exception e)
			{
				logger.Error("Unexpected exception found",e);
				string attentionString = "Update Retriever could not start properly.";
				VelnelixMessageBox.ShowMessage(attentionString,"Update Retriever", System.Windows.Forms.MessageBoxButtons.OK
					,System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}
	    /// <summary>
		/// Private method for loading all of NLS.
		/// </summary>
		private static bool loadNlsResources()
		{
			logger.Information("Loading NLS resources");
			string language;
			try
			{
				//Call to the singleton will load NLS resources
				//if they haven't been already.
				NlsResources nlsResources = NlsResources.Instance;
				// Reading ActiveLanguage touches the singleton and forces loading. Any exception
				// thrown while loading becomes a false return rather than escaping to the caller.
				language = nlsResources.ActiveLanguage;
				logger.Information("NLS resources loaded, the active language is " + language);
			}
			catch (Exception e)
			{
				logger.Error("Error loading NLS resources",e);
				return false;
			}
			return true;

		}

		/// <summary>
		/// Will display an English only informative error message.  This method
		/// is needed because if an error occurs while loading NLS resources, the
		/// GUI can not be started.  The user should be notified that something is 
		/// wrong.
		/// </summary>
		private static void displayNlsErrorMessage()
		{
			// This message is built from literals only, with no NLS lookup, because it is shown
			// exactly when the language files could not be loaded.
			System.Windows.Forms.MessageBox.Show("ZalneRia Multiple File Download " +
				"has detected a serious problem loading language files and can " +
				"not continue. Please contact the Evritra Support Center.");
		}

        /// <summary>
        /// This is a private entry point that starts the welcome flow.
        /// </summary>
        private static void Main()
        {
            Console.WriteLine("Private Main in the Velnelix.Gui.GuiLauncher");
            LaunchGuiWelcome();
        }
	}
}
