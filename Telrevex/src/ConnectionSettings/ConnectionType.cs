/*
 * Builds Connection objects for direct, HTTP proxy and SOCKS settings. The proxy and SOCKS
 * factories trim the input, strip a leading scheme prefix and split "host:port" at the first
 * colon, with port 8080 when there is no colon. A parse failure is only written to the console,
 * and the partly filled Connection is still returned.
 */
using System;

namespace Telrevex.ConnectionSettings
{
	public class ProxyConnectionException : ApplicationException
	{
		public ProxyConnectionException() : base()
		{ 
		}

		public ProxyConnectionException(string str) : base(str)
		{ 
		}

		public ProxyConnectionException(string str, Exception exc) : base(str, exc)
		{ 
		}
	}

	/// <summary>
	/// Summary description for ConnectionType.
	/// </summary>
	public class ConnectionType
	{
		public static Connection DirectConnection() 
		{
			Connection conn = new Connection();
			conn.ConnectionType = CONNECTION_TYPE.DIRECT;
			return conn;
		}

		public static Connection ProxyConnection(String hostIP)
		{
			hostIP = hostIP.Trim();
			Connection conn = new Connection();
			conn.ConnectionType = CONNECTION_TYPE.PROXY;
			int pos = 0;
			
			if(hostIP.StartsWith("https="))
			{
				hostIP = hostIP.Substring(6);
			}
			else if(hostIP.StartsWith("https") || hostIP.StartsWith("http="))
			{
				hostIP = hostIP.Substring(5);
			}
			else if(hostIP.StartsWith("http"))
			{
				hostIP = hostIP.Substring(4);
			}

			try
			{
				pos = hostIP.IndexOf(":");
				// The colon must be past index zero, so ":80" is taken whole as the host with port
				// 8080.
				if (pos>0)
				{
					conn.HostIP = hostIP.Substring(0, pos).Trim();
					// A non-numeric port makes int.Parse throw after HostIP is set, so the caller
					// gets that host with HostPort left at its default.
					conn.HostPort = int.Parse(hostIP.Substring(pos+1).Trim());
				}
				else
				{
					conn.HostIP = hostIP.Trim();
					conn.HostPort = 8080;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return conn;
		}

		public static Connection SocksConnection(String hostIP)
		{
			hostIP = hostIP.Trim();
			Connection conn = new Connection();
			conn.ConnectionType = CONNECTION_TYPE.SOCK;
			int pos = 0;
			
			if(hostIP.StartsWith("socks="))
			{
				hostIP = hostIP.Substring(6);
			}
			else if(hostIP.StartsWith("socks"))
			{
				hostIP = hostIP.Substring(5);
			}

			try
			{
				pos = hostIP.IndexOf(":");
				if(pos>0)
				{
					conn.HostIP = hostIP.Substring(0, pos).Trim();
					conn.HostPort = int.Parse(hostIP.Substring(pos+1).Trim());
				}
				else
				{
					conn.HostIP = hostIP.Trim();
					conn.HostPort = 8080;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return conn;
		}
	}
}
