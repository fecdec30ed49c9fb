/*
 * Asks a native export for the proxy list that an autoconfiguration script gives for a URL, and
 * turns its semicolon-separated answer into an ArrayList of ConnectionType entries. RunAutoScript
 * runs the native call on a delegate and polls until it completes. It then does one of three
 * things: falls back to a direct connection, rejects one of four known error strings with
 * AutoScriptEvaluationException, or parses each entry through InsertToConnectionList. The logger
 * and the result list are static and shared by every call. Logger must be assigned before
 * RunAutoScript, which logs on every path.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;

namespace Telrevex.ConnectionSettings
{
    public class AutoScriptEngine
    {
        /// <summary>
        /// These are the exact strings the native call returns in place of a proxy list on failure;
        /// IsThereAnyErrorAutoScript recognizes only these four.
        /// </summary>
        private const string JSPROXY_LIBRARY_LOAD_ERROR = "JSPROXY_LIBRARY_LOAD_ERROR";
        private const string INITIALIZE_AUTO_PROXY_DLL_ERROR = "INITIALIZE_AUTO_PROXY_DLL_ERROR";
        private const string DEINITIALIZE_AUTO_PROXY_DLL_ERROR = "DEINITIALIZE_AUTO_PROXY_DLL_ERROR";
        private const string INTERNET_PROXY_INFO_ERROR = "INTERNET_PROXY_INFO_ERROR";

        [DllImport("Tools.dll", EntryPoint = "GetURLProxy")]
        public static extern string GetURLProxy(string url, string host, string pac);

        /// <summary>
        /// Has the same signature as GetURLProxy, so the native call can be started with
        /// BeginInvoke and collected with EndInvoke.
        /// </summary>
        private delegate string MyDelegate(string url, string host, string pac);

        /// <summary>
        /// Rebuilt at the start of every RunAutoScript call and filled by InsertToConnectionList,
        /// which is why that helper takes no list argument.
        /// </summary>
        private static ArrayList connectionList;
        private static Telrevex.Log.ILogger logger;

        /// <summary>
        /// Runs the Autoscript engine defined in the AutoScriptEngine.dll
        /// </summary>
        /// 
        public static ArrayList RunAutoScript(string serverUrl, string serverHost, string pacFile)
        {
            connectionList = new ArrayList();

            string configurationString = null;
            char[] seps = { ';' };
            MyDelegate d;
            IAsyncResult r;

            try
            {
                d = new MyDelegate(AutoScriptEngine.GetURLProxy);
                // Polling IsCompleted every 500 ms blocks the caller as a direct call would;
                // EndInvoke then returns the string or rethrows what the native call threw.
                r = d.BeginInvoke(serverUrl, serverHost, pacFile, null, null);
                while (!r.IsCompleted)
                {
                    Thread.Sleep(500);
                }
                configurationString = d.EndInvoke(r);
            }
            catch (System.Exception e)
            {
                // Any failure of the native call leaves configurationString null, so the next
                // branch falls back to a direct connection instead of propagating the exception.
                logger.Error("An error ocurred while executing the autoconfiguration script", e);
            }
            if (configurationString == null)
            {
                connectionList.Add(ConnectionType.DirectConnection());
                logger.Information("Autoconfiguration script returned a NULL");
            }
            else if (!IsThereAnyErrorAutoScript(configurationString))
            {
                logger.Information("Autoconfiguration script returned: " + configurationString);
                // For example, "PROXY host:8080; DIRECT" splits into "PROXY host:8080" and "
                // DIRECT", giving a proxy entry and then a direct entry. An empty answer gives one
                // empty entry and so an empty list.
                string[] connections = configurationString.Split(seps);
                foreach (string connection in connections)
                {
                    InsertToConnectionList(connection);
                }
            }
            else
            {
                throw new AutoScriptEvaluationException("Error executing autoconfiguration script file");
            }
            return connectionList;
        }

        /// <summary>
        /// Determines if the input is an Error returned by the Autoscript engine
        /// </summary>
        /// <param name="configurationString">The configurationString.</param>
        /// <returns>True or False</returns>
        private static bool IsThereAnyErrorAutoScript(string configurationString)
        {
            // Matching is exact and case-sensitive, so an error code inside a longer string is not
            // recognized and goes to the parsing path.
            switch (configurationString)
            {
                case JSPROXY_LIBRARY_LOAD_ERROR: logger.Information("Auto-Script-Engine returned: " + JSPROXY_LIBRARY_LOAD_ERROR);
                    return true;

                case INITIALIZE_AUTO_PROXY_DLL_ERROR: logger.Information("Auto-Script-Engine returned: " + INITIALIZE_AUTO_PROXY_DLL_ERROR);
                    return true;

                case DEINITIALIZE_AUTO_PROXY_DLL_ERROR: logger.Information("Auto-Script-Engine returned: " + DEINITIALIZE_AUTO_PROXY_DLL_ERROR);
                    return true;

                case INTERNET_PROXY_INFO_ERROR: logger.Information("Auto-Script-Engine returned: " + INTERNET_PROXY_INFO_ERROR);
                    return true;

                default: return false;
            }
        }

        private static void InsertToConnectionList(string connection)
        {
            // Keywords are tested by substring search in the order DIRECT, PROXY, SOCKS. An entry
            // containing DIRECT anywhere becomes a direct connection, and an entry with none of
            // the keywords is dropped.
            connection = connection.Trim();
            if (connection.IndexOf("DIRECT") >= 0)
            {
                connectionList.Add(ConnectionType.DirectConnection());
            }
            else if (connection.IndexOf("PROXY") >= 0)
            {
                // The address passed on is everything from the first space, leading space
                // included, so "PROXY host:8080" yields " host:8080". A PROXY or SOCKS entry must
                // therefore contain a space.
                connectionList.Add(ConnectionType.ProxyConnection(connection.Substring(connection.IndexOf(" "))));
            }
            else if (connection.IndexOf("SOCKS") >= 0)
            {
                connectionList.Add(ConnectionType.SocksConnection(connection.Substring(connection.IndexOf(" "))));
            }
        }

        /// <summary>
        /// Write-only; sets the static logger that every method here uses.
        /// </summary>
        public static Telrevex.Log.ILogger Logger
        {
            set { AutoScriptEngine.logger = value; }
        }
    }
}
