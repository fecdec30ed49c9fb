/*
 * Implements the program entry point, which allows only one running instance through Singleton and
 * then dispatches on the command line. If another instance is running, a message is shown, except
 * in scheduler mode, where it exits silently. Otherwise LaunchApp turns off HTTP caching, records
 * the invoke style in the registry, and starts either the GUI welcome screen or the Scheduler.
 * Singleton.Dispose runs in finally on every path, including the early return.
 */
using System;
using System.Net;
using System.Net.Cache;
using Microsoft.Win32;
using Telrevex;
using Telrevex.Util;
using Velnelix;
using Velnelix.Commonscheduler;
using Velnelix.Gui;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;

namespace Velnelix {
  public class Startup {
    #region Private Constants
    private const string APPNAME = "UpdateRetriever";
    private const string SCHEDULER = "/SCHEDULER";
    private const string GUI = "/GUI";
    private const string UC_RUNTIME_REGISTRY_KEY = "SOFTWARE\\Evritra\\Update Retriever\\Preferences\\UCSettings\\RunTime";
    private const string INVOKE_STYLE_VALUE_NAME = "InvokeStyle";
    #endregion

    #region Static methods

    [STAThread]
    static void Main(string[] args) {
      try {

        // A second instance returns here without launching anything.
        if (!Singleton.AmIFirst(APPNAME)) {
          ShowSingletonMessage(args);
          return;
        }

        new Startup().LaunchApp(args);
      } catch (Exception e) {
        Console.WriteLine(e.Message.ToString());
        return;
      } finally {
        Singleton.Dispose();
      }
    }

    #endregion Static methods

    #region Startup methods

    private static void ShowSingletonMessage(string[] mode) {
      string modeName = "";
      // Slashes and dashes are stripped, so "/SCHEDULER" and "-SCHEDULER" both become "SCHEDULER"
      // for the comparison below.
      if (mode.Length > 0) {
        modeName = mode[0].Replace("/", "");
        modeName = modeName.Replace("-", "");
      }

      if (!StringUtilities.Compare(modeName, SCHEDULER.Substring(1), true)) {
        VelnelixMessageBox.ShowMessage(
          ResourcesManager.GetString("MSG_PREVIOUS_INSTANCE_RUNNING"),
                ResourcesManager.GetNoTranslatedString("PRODUCT_NAME_TEXT"),
          "",
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Hand);
      }
    }

    private static void SetInvokeStyle(string style) {
      try {
        // If the key is absent or cannot be opened for writing, the resulting exception is caught
        // and only printed, and launching continues.
        RegistryKey rk = Registry.LocalMachine.OpenSubKey(UC_RUNTIME_REGISTRY_KEY, true);
        rk.SetValue(INVOKE_STYLE_VALUE_NAME, style);
        rk.Close();
      } catch (Exception e) {
        Console.WriteLine("An error ocurred setting the Invoke Style value: " + e.Message);
        Console.WriteLine(e.StackTrace);
      }
    }

    public void LaunchApp(string[] args) {
      // Every HttpWebRequest in the process bypasses both reading and writing the cache.
      HttpWebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

      // With no arguments, the GUI starts. Exactly one argument must equal "/SCHEDULER" or "/GUI"
      // exactly (case-sensitive). Any other argument, or more than one, ends without launching.
      if (args.Length == 0) {
        SetInvokeStyle(GUI.Substring(1));
        GuiLauncher.LaunchGuiWelcome();
      } else if (args.Length == 1) {
        if (args[0].Equals(SCHEDULER)) {
          try {
            SetInvokeStyle(SCHEDULER.Substring(1));
            // Failures while constructing the Scheduler are printed and the method returns.
            new Scheduler();
          } catch (Exception e) {
            Console.WriteLine("An error has ocurred launching the scheduler. " + e.Message.ToString());
            return;
          }
        } else if (args[0].Equals(GUI)) {
          SetInvokeStyle(GUI.Substring(1));
          GuiLauncher.LaunchGuiWelcome();
        }
      }
    }
    #endregion
  }
}
