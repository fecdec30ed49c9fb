/*
 * Asks the user for proxy credentials and tests them with a HEAD request through an HTTP proxy,
 * retrying until an attempt gets through, the user cancels, or the attempt limit is reached.
 * Authenticate drives the loop, and each Connect shows the login dialog on the owner form's UI
 * thread, builds a WebProxy from the settings bean's host and port, and copies the entered values
 * into that bean. Owner and Logger must be set before Authenticate runs.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Drawing;

using Telrevex.Log;

namespace Telrevex.ConnectionSettings
{
	public class ProxyAuthenticator
    {
        /// <summary>
        /// Static, so these values are shared by every instance.
        /// </summary>
        static string proxy_user=string.Empty;
        static string proxy_password=string.Empty;

        private bool canceled;
		/// <summary>
		/// Each attempt shows the dialog once, so with the default of 3 the user is prompted at
		/// most three times.
		/// </summary>
		private int maxAttempts =3;
		private Icon icon;
		private string dialogTitle;
		private string dialogHeading;
		private string dialogUser;
		private string dialogPassword;
		private string dialogSavePassword;
		private string dialogOk;
		private string dialogCancel;
		private LoginInfo loginDialog;
		private Form owner;
		private ILogger logger;

		#region properties
		public Icon DialogIcon{set{icon = value;}}
		public string DialogTitle{set{dialogTitle = value;}}
		public string DialogHeading{set{dialogHeading = value;}}
		public string DialogUser{set{dialogUser = value;}}
		public string DialogPassword{set{dialogPassword = value;}}
		public string DialogSavePassword{set{dialogSavePassword = value;}}
		public string DialogOk{set{dialogOk = value;}}
		public string DialogCancel{set{dialogCancel = value;}}
		public ILogger Logger{set{logger = value;}}

		public bool Canceled
		{
			get { return canceled; }
		}

		public Form Owner
		{
			get {return owner;}
			set 
			{
				if (value == null)
				{
					throw new NullReferenceException("The owner can not be null");
				}
				owner = value;
			}
		}

		public int MaxFail{set{maxAttempts = value;}}
        public static string Proxy_user
        {
             get{return proxy_user;}
             set{proxy_user = value;}
        }
        public static string Proxy_password
        {
             get{return proxy_password;}
             set{proxy_password = value;}
        }
		#endregion
     
        #region methods
		public ProxyAuthenticator()
        {
		}
		
        /// <summary>
        /// The loop ends on the first successful Connect, on cancel, or after maxAttempts failures;
        /// a MaxFail of zero or less skips the loop and returns false at once.
        /// </summary>
        public bool Authenticate(Uri uri, ConnectionSettingsBean connectionSettingsBean)
		{
			int attempts = 0;
			// Cleared so that a cancel from an earlier call does not end this one.
			canceled = false;
			while ((attempts < maxAttempts) && !canceled)
			{
				if (Connect(uri, connectionSettingsBean))
				{
					return true;
				}
				attempts += 1;
			}
			logger.Information("Could not authenticate to the Http proxy server");
			return false;
		}
		
        /// <summary>
        /// True only for a WebException carrying a response whose status is anything but 407 Proxy
        /// Authentication Required, meaning the request got past the proxy; null, other exception
        /// types, or no response give false.
        /// </summary>
        private bool ExceptionForAuthRequired(Exception exc)
		{
            bool result = false;
			if (exc is WebException)
			{
				WebException webExc = (exc as WebException);
				if (webExc.Response != null)
				{
                    HttpStatusCode status = ((HttpWebResponse)webExc.Response).StatusCode;
					Console.WriteLine(((HttpWebResponse)webExc.Response).StatusDescription);
					Console.WriteLine(webExc.Status);
					Console.WriteLine(status);
                    if (status !=HttpStatusCode.ProxyAuthenticationRequired)
                    {
                	   result = true;
                    }
				}
			}
			return result;
		}
		
        private bool Connect(Uri uri, ConnectionSettingsBean connection)
        {
            System.Net.HttpWebRequest webRequest = null;
            System.Net.HttpWebResponse webResponse = null;
            
			string proxyHost = connection.HostAddress;
        	int proxyPort = connection.HostPort;
            bool connected = false;
            try
            {
                webRequest = (HttpWebRequest) System.Net.HttpWebRequest.Create(uri);
                
                webRequest.Method = "HEAD";
				// if invalid username or password, user should be promped again until success or cancel. 
				LoginDialog.Logger = logger;
				// Invoke runs LoadDialog synchronously on the owner's UI thread, so loginDialog is
				// filled before the next line reads it.
				owner.Invoke(new MethodInvoker(LoadDialog));

				if (loginDialog.UserCanceled)
				{
					canceled = true;
					logger.Information("The user pressed cancel");
					// Caught below: it is not a WebException and has no inner one, so it is logged
					// as an error, Connect returns false, and canceled stops the Authenticate
					// loop.
					throw new ProxyAuthenticationException("User Cancel authentication");
				}

                WebProxy proxy= new WebProxy(proxyHost,proxyPort);
                proxy.Credentials=connection.NetworkCredential(loginDialog.UserName, loginDialog.Password);
                webRequest.Proxy=proxy;
                // Set before the request, so after a failed attempt the bean still holds that
                // attempt's values.
                connection.User = loginDialog.UserName; 
                connection.Password = loginDialog.Password;
                connection.StoreCredentials = loginDialog.SavePassword;
                
                webResponse = (HttpWebResponse) webRequest.GetResponse();


                connected = true;

            }
            catch (Exception exc)
            {
                // A 404 from the target, for example, still proves the proxy accepted the
                // credentials, so it counts as connected.
                if ( ExceptionForAuthRequired(exc.InnerException) || ExceptionForAuthRequired(exc) )
                {
                    connected = true;
                    connection.User = loginDialog.UserName;
					connection.Password = loginDialog.Password;
                    
                }
                else
                {
					logger.Error("Could not authenticate to the server", exc);
                }         
            }
            finally
            {
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            return connected;
        }
		

		#endregion

		private void LoadDialog()
		{

			loginDialog = LoginDialog.GetLoginInfo(owner, icon, dialogTitle, dialogHeading,
				dialogUser, dialogPassword, dialogSavePassword, dialogOk, dialogCancel);
		}
	}
}
