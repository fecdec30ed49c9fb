using System;
using System.Collections;
using System.Net;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using Telrevex.Log;
using SocksSSLConnector;

namespace Telrevex.ConnectionSettings
{
    /// <summary>
    /// This class eases the job of getting the connection settings for a given HTTP/FTP/Gopher request. The class checks for direct connection, proxy connection,
    /// PAC connection and SOCKS connection.
    /// 
    /// If the box has a proxy configured with authentication, the user is prompted for credentials when dialogs are enabled;
    /// otherwise an authentication exception is thrown.
    /// 
    /// The resulting connection settings are returned by the <code>GetConnectionForURL</code> method.
    /// Authentication if any, is automatically set in the HTTP request if this is not a SOCKS connection.
    /// </summary>
    public class ConnectionSettings:IConnectionSettings
    {
        /// <summary>
        /// Static, so turning dialogs off affects every instance; when false a 407 throws
        /// ProxyAuthenticationException instead of prompting.
        /// </summary>
        private static bool showDialog = true;
        private Telrevex.Log.ILogger logger;
        private ConnectionSettingsBean connectionSettingsBean;
        private ArrayList connectionList;
        private Form owner;
        private Icon icon;
        private string dialogTitle;
        private string dialogHeading;
        private string dialogUser;
        private string dialogPassword;
        private string dialogSavePassword;
        private string dialogOK;
        private string dialogCancel;
        private string user;
        private string pssword;
        private string userAgent;
        /// <summary>
        /// Passed to the authenticator as its failure limit for the prompt.
        /// </summary>
        private int maxAttempts = 3;
        /// <summary>
        /// Keeps the last ProxyServer value read from the registry; when the value is absent it
        /// keeps the previous call's value.
        /// </summary>
        private string proxyServer="";
        
        
        /// <summary>
        /// This method gets tokenzed proxy strings and creates a Connection instance for each proxy string
        /// </summary>
        /// <param name="proxy"></param>
        private void GetProxyType(string proxy)
        {

            // Each semicolon-separated entry becomes one Connection, tried later in the same
            // order.
            char[] delimiters = new char[] { ';' };
            string[] proxies = proxy.Split(delimiters);

            foreach (string str in proxies)
            {
                // The scheme sits at the start of an entry; the "http" test alone also matches
                // "https" and "http=" entries, so any entry starting with "http" becomes a proxy
                // connection.
                if (str.Trim().StartsWith("http"))
                {
                    connectionList.Add(ConnectionType.ProxyConnection(str));
                }
                else if (str.Trim().StartsWith("socks"))
                {
                    // Any entry starting with "socks" is treated as a SOCKS proxy.
                    connectionList.Add(ConnectionType.SocksConnection(str));
                }
                else if (!str.Trim().StartsWith("ftp") && !str.Trim().StartsWith("gopher"))
                {
                    connectionList.Add(ConnectionType.ProxyConnection(str));
                }
            }

        }
        /// <summary>
        /// This method tries to connect to the specified URL with the defined proxies.
        /// The URL may be HTTP,HTTPS, FTP or Gopher
        /// </summary>
        /// <param name="uri"></param>
        private void Connect(System.Uri uri)
        {
            try
            {
                // Connections are tried in list order and the first success returns; a failure on
                // one moves on to the next.
                for (int i = 0; i < connectionList.Count; i++)
                {
                    Connection connection = (Connection)connectionList[i];
                    try
                    {
                        switch (connection.ConnectionType)
                        {
                            case CONNECTION_TYPE.SOCK:
                                // A SOCKS attempt that returns false is turned into an exception,
                                // caught below, so the loop still moves on.
                                if (SocksConnection(uri, connection)) return;
                                else throw new SocksConnectionException("Unable to connect to the Socks Server");
                            case CONNECTION_TYPE.DIRECT:
                            case CONNECTION_TYPE.PROXY:
                                if (HttpAndDirectConnection(uri, connection)) return;
                                break;
                            default:
                                logger.Warning(string.Format("Uknown connection type: {0}", connection.ConnectionType));
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error(e.Message, e);
                        // With a single candidate its exception is rethrown as is; with several,
                        // errors are only logged, except a canceled or failed authentication,
                        // which ends the attempts.
                        if (connectionList.Count == 1 || e is ProxyAuthenticationCanceledException || e is ProxyAuthenticationException) throw e;
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            // Reached when every candidate failed or was skipped, including an empty list.
            throw new ProxyConnectionException("Unable to connect to the server");
        }

        private bool SocksConnection(System.Uri uri, Connection connection)
        {
            bool success = false;
        
            try
            {
                // Proxy string is built in the "socks=host:port" form passed to the connector.
                string proxyString = string.Format("socks={0}:{1}",connection.HostIP,connection.HostPort);
                
                SocksConnector socks = new SocksConnector();
               
                socks.url = uri.ToString();
                socks.ProxyName(proxyString);
                socks.ServerName(uri.Host);
                socks.ObjectName(uri.AbsolutePath);
                socks.SocksWebConnect(); 
                if (userAgent != null && userAgent != string.Empty)
                {
                    // Header line is appended after SocksWebConnect and before SocksWebRequest, so
                    // it goes out with the request.
                    string str = "User-Agent: " + userAgent + "\r\n";
                    socks.AddRequestHeaders(str);
                }
                if ( socks.SocksWebRequest() )
                {
                    // The bean is filled only after a successful request; on failure it keeps
                    // whatever earlier attempts stored.
                    socks.CloseInternetHandles();
                    //fill the objet so the socks connection can be accessed from othe upstream code
                    connectionSettingsBean.ConnectionType = CONNECTION_TYPE.SOCK;
                    connectionSettingsBean.HostAddress = connection.HostIP;
                    connectionSettingsBean.HostPort = connection.HostPort;
                    connectionSettingsBean.NeedsAuthentication = false;
                    connectionSettingsBean.StoreCredentials = false;
                    success = true;
                }
              

            }
            catch (Exception)
            {
                // Any failure, including a null connection field or uri part, surfaces as
                // SocksConnectionException and loses the original exception.
                throw new SocksConnectionException("Error conecting to socks server");
            }
            return success;

        }

        private bool HttpAndDirectConnection(System.Uri uri, Connection connection)
        {
            bool isError = false;
            WebRequest request = null;
            WebResponse response = null;
            logger.Information(string.Format("proxy: {0} port: {1}", connection.HostIP, connection.HostPort));
            try
            {
                // The bean is overwritten at the start of every attempt, so after a success it
                // describes the connection that succeeded.
                connectionSettingsBean.ConnectionType = connection.ConnectionType;
                connectionSettingsBean.HostAddress = connection.HostIP;
                connectionSettingsBean.HostPort = connection.HostPort;
                connectionSettingsBean.StoreCredentials = false;
                connectionSettingsBean.NeedsAuthentication = false;

                // An ftp url gives an FtpWebRequest, so the request is kept as a WebRequest.
                request = WebRequest.Create(uri);
                if (userAgent != null && userAgent != string.Empty && request is HttpWebRequest)
                {
                    ((HttpWebRequest)request).UserAgent = userAgent;
                }

                if (connection.ConnectionType == CONNECTION_TYPE.PROXY)
                {
                    request.Proxy = new WebProxy(connection.HostIP, connection.HostPort);
                }
                else if (connection.ConnectionType == CONNECTION_TYPE.DIRECT)
                {
                    // An empty proxy forces a direct request even if a system default proxy
                    // exists.
                    request.Proxy = GlobalProxySelection.GetEmptyWebProxy();
                    
                }
                Console.WriteLine(request.Proxy);
              
               
                // Credentials are attached only when a user name was set beforehand; the bean then
                // records them and marks authentication as needed.
                if (user != null && user.Length > 0)
                {
                    request.Proxy.Credentials = connectionSettingsBean.NetworkCredential(user, pssword);
                    connectionSettingsBean.User = user;
                    connectionSettingsBean.Password = pssword;
                    connectionSettingsBean.NeedsAuthentication = true;
                }
                // HEAD (for ftp, the file's date) with a 30 000 ms timeout checks reachability
                // without downloading the body.
                request.Method = request is HttpWebRequest ? "HEAD" : WebRequestMethods.Ftp.GetDateTimestamp;
                request.Timeout = 30 * 1000;
                response = request.GetResponse();
                
                // Despite its name, isError true means the attempt counts as a success and Connect
                // stops there.
                isError = true;
 
            }
            catch (WebException wex)
            {
                int statusCode = 0;
                // A 407 may arrive wrapped in an inner WebException, so its status code is read
                // from the inner response first.
                if ( wex.InnerException != null && wex.InnerException is WebException )
                {
                    WebException iex = wex.InnerException as WebException;
                    if (iex.Response != null) statusCode = (int)((HttpWebResponse)iex.Response).StatusCode;
                }
                // No response and no inner 407 means the proxy itself could not be reached.
                if (statusCode != 407 && wex.Response == null) throw new ProxyConnectionException("Cannot connect to the proxy server");
                // An ftp server's error answer, like an HTTP one, shows the server was reached.
                HttpStatusCode statusCode1 = statusCode == 407 ? HttpStatusCode.ProxyAuthenticationRequired : wex.Response is HttpWebResponse ? ((HttpWebResponse)wex.Response).StatusCode : HttpStatusCode.OK;
                if (statusCode1 == HttpStatusCode.ProxyAuthenticationRequired)
                {
                   
                    // With dialogs off a 407 fails at once instead of prompting.
                    if (!showDialog) throw new ProxyAuthenticationException("Error authenitcating with server");
                    logger.Information("Proxy Authentication required");
                    connectionSettingsBean.NeedsAuthentication = true;
                    ProxyAuthenticator pba = new ProxyAuthenticator();
                    pba.Owner = owner;
                    pba.MaxFail = maxAttempts;
                    pba.DialogTitle = dialogTitle;
                    pba.DialogHeading = dialogHeading;
                    pba.DialogUser = dialogUser;
                    pba.DialogPassword = dialogPassword;
                    pba.DialogSavePassword = dialogSavePassword;
                    pba.DialogOk = dialogOK;
                    pba.DialogCancel = dialogCancel;
                    pba.DialogIcon = icon;
                    pba.Logger = logger;

                    // The authenticator works on the shared bean, and on success the bean holds
                    // the user and password that worked.
                    if ( !pba.Authenticate(uri, connectionSettingsBean) )
                    {
                        if (pba.Canceled) throw new ProxyAuthenticationCanceledException("The user canceled the authetincation");
                        throw new ProxyAuthenticationException("Error authenitcating with server");
                    }

                    // Stored in static fields of ProxyAuthenticator, so they stay visible after
                    // this call.
                    ProxyAuthenticator.Proxy_user = connectionSettingsBean.User;
                    ProxyAuthenticator.Proxy_password = connectionSettingsBean.Password;

                    isError = true;
                   
                }
                else isError = true;
                
            }
            catch (Exception e)
            {
                logger.Error("System exception at HttpAndDirectConnection", e);
                throw e;
            }
            finally
            {
               
                // Closing the response releases the connection even when an exception propagates.
                if (response != null) response.Close();
            }
            return isError;
        }

        /// <summary>
        /// Sets the username for authentication
        /// </summary>
        public string User
        {
            set
            {
                user = value;
            }
        }

        /// <summary>
        /// Sets the password for authentication
        /// </summary>
        public string Password
        {
            set
            {
                pssword = value;
            }
        }

        /// <summary>
        /// Sets the logger to the class
        /// </summary>
        public ILogger Logger
        {
            set
            {
                logger = value;
            }
        }

        /// <summary>
        /// Sets the showDialog flag. If this is true is necessary to set all
        /// the dialog properties
        /// </summary>
        public static bool ShowDialog
        {
            set
            {

                showDialog = value;
            }
        }

        /// <summary>
        /// Sets the max number of authentication attempts before probating the user
        /// </summary>
        public int MaxFail
        {
            set
            {
                maxAttempts = value;
            }
        }
        /// <summary>
        /// Sets the Icon for the dialog box prompting for connection settings
        /// </summary>
        public Icon DialogIcon
        {
            set
            {
                icon = value;
            }
        }
        /// <summary>
        /// Sets the title for the dialog box prompting for connection settings
        /// </summary>
        public string DialogTitle
        {
            set
            {
                dialogTitle = value;
            }
        }
        /// <summary>
        /// Sets the heading for the dialog box prompting for connection settings
        /// </summary>
        public string DialogHeading
        {
            set
            {
                dialogHeading = value;
            }
        }
        /// <summary>
        /// Sets the text message for the dialog box user input
        /// </summary>
        public string DialogUser
        {
            set
            {
                dialogUser = value;
            }
        }
        /// <summary>
        /// Sets the text message for the dialog box password input
        /// </summary>
        public string DialogPassword
        {
            set
            {
                dialogPassword = value;
            }
        }
        /// <summary>
        /// Sets the text message for save password check
        /// </summary>
        public string DialogSavePassword
        {
            set
            {
                dialogSavePassword = value;
            }
        }
        /// <summary>
        /// Sets the text message for the dialog box buttons OK
        /// </summary>
        public string DialogOk
        {
            set
            {
                dialogOK = value;
            }
        }
        /// <summary>
        /// Sets the text message for the dialog box buttons cancel
        /// </summary>
        public string DialogCancel
        {
            set
            {
                dialogCancel = value;
            }
        }

        /// <summary>
        /// Gets/sets the owner for dialog prompting for connection settings
        /// </summary>
        public Form Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Sets the user agent sent with the requests
        /// </summary>
        public string UserAgent
        {
            set
            {
                userAgent = value;
            }
        }
      

        /// <summary>
        /// Gets the Connection settings (type,proxy,port,authentication,username,password, etc)
        /// for the specified URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public ConnectionSettingsBean GetConnectionForURL(string url)
        {

            // Stays 0 when ProxyEnable is missing, which selects the direct branch unless a PAC
            // script exists.
            int proxyEnabled = 0;
            string autoConfigURL = "";

            //client's attributes
            connectionSettingsBean = new ConnectionSettingsBean();
            // Fresh bean and list on every call, so results never carry over from a previous URL.
            connectionList = new ArrayList();

            System.Uri uri = null;
            try
            {
                uri = new System.Uri(url);
 
            }
            catch ( FormatException fe) 
            {
                logger.Error("Invalid Uri Format",fe);
                // Rethrown without the inner exception; only the log keeps the original details.
                throw new FormatException("Invalid Uri Format");
                
            }
            catch ( ArgumentNullException ae) 
            {
                logger.Error("Uri set to null reference",ae);
                throw new ArgumentNullException("Url set to null reference");
            }

            //Open HKCU\Software\Microsoft\Windows\CurrentVersion\Internet Settings
            Microsoft.Win32.RegistryKey settings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
            //Read AutoConfigURL key and ProxyEnable values from Internet Settings
            if (settings != null)
            {
                if (settings.GetValue("AutoConfigURL") != null) autoConfigURL = (string)settings.GetValue("AutoConfigURL");
                if (settings.GetValue("ProxyEnable") != null) proxyEnabled = (int)settings.GetValue("ProxyEnable");
                if (settings.GetValue("ProxyServer") != null) proxyServer = (string)settings.GetValue("ProxyServer");
            }
            // Precedence: a PAC script beats the manual proxy setting, which beats a direct
            // connection.
            if (autoConfigURL != null && autoConfigURL.Trim().Length > 0)
            {
                logger.Information("AutoConfiguration script found");
                AutoScriptEngine.Logger = logger;
                // The PAC engine replaces the list built above with the proxies it chose for this
                // URL.
                connectionList = AutoScriptEngine.RunAutoScript(uri.ToString(), uri.Host, autoConfigURL);
                Connect(uri); //connect to the specified URL with the given proxy information
            }
            else if (proxyEnabled > 0 && proxyServer != null && proxyServer.Trim() != string.Empty)
            {
                logger.Information(" proxy found " + proxyServer);
                GetProxyType(proxyServer);
                Connect(uri); //connect to the specified URL with the given proxy information
            }
            else
            {
                // The direct branch makes no test request; the bean is returned with its default
                // values.
                connectionList.Add(ConnectionType.DirectConnection());
                logger.Information("Direct connection found");
            }
            return connectionSettingsBean;

        }


    }
}
