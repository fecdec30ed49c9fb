using System;
using Telrevex.UNC_Authenticator;

namespace Velnelix.UNC.Autenticator
{
    /// <summary>
    /// Connects the program to a repository folder, local or on a network share, through
    /// Telrevex's UNC authenticator; the repository downloader takes it as its IUncAuthenticator.
    /// </summary>
    public class UNCAuntenticator : IUncAuthenticator
    {
        private string appName;
        private bool showDialog = true;
        private bool connectToRepository = true;
        private UNCAuthenticator authenticator;

        public string AppName
        {
            set { this.appName = value; }
        }

        public bool ShowDialog
        {
            set { this.showDialog = value; }
        }

        /// <summary>
        /// Whether the folder is the repository (the default) or another one, such as the target
        /// of an export; the log tells which.
        /// </summary>
        public bool ConnectToRepository
        {
            set { this.connectToRepository = value; }
        }

        /// <summary>
        /// Connects to the share or folder; a folder that can't be reached throws
        /// ConnectionFailureException.
        /// </summary>
        public void Connect(string path)
        {
            Velnelix.Log.LogManager.Logger.Information("Connecting to " + (this.connectToRepository ? "the repository " : "the folder ") + path);
            this.authenticator = new UNCAuthenticator(this.appName, path);
            this.authenticator.Logger = Velnelix.Log.LogManager.Logger;
            this.authenticator.ShowDialog = this.showDialog;
            this.authenticator.Connect();
        }

        public void Disconnect()
        {
            if (this.authenticator != null)
            {
                this.authenticator.Disconnect();
            }
        }
    }
}
