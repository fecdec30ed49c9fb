/*
 * Holds the settings for reaching a host (connection type, address, port and optional credentials)
 * through plain get/set properties. It also turns a qualified user name into a NetworkCredential
 * with a separate domain.
 */
using System;
using System.Net;
using System.Windows.Forms;


namespace Telrevex.ConnectionSettings {
	public class ConnectionSettingsBean{
		private CONNECTION_TYPE type;
		private string hostAddress;
		private int hostPort;
		private bool needsAuthentication;
		private string user;
		private string password;
		private bool storecredentials;

		public ConnectionSettingsBean(){}

		public bool StoreCredentials{
			set { storecredentials = value; }
			get { return storecredentials; }
		}

		public CONNECTION_TYPE ConnectionType{
			set{ type = value; }
			get{ return type; }
		}

		public string HostAddress{
			set{ hostAddress = value; }
			get{ return hostAddress; }
		}

		public int HostPort{
			set{hostPort = value; }
			get{ return hostPort; }
		}

		public bool NeedsAuthentication{
			set{ needsAuthentication = value; }
			get{ return needsAuthentication; }
		}

		public string User{
			set{ user = value; }
			get{ return user; }
		}

		public string Password{
			set{ password = value; }
			get{ return password; }
		}

		public NetworkCredential NetworkCredential(string userName, string password) {
			int slash = userName.IndexOf(@"\");
			int at = userName.IndexOf("@");
			if (slash > 0) {
				string domain = userName.Substring(0, slash);
				userName = userName.Substring(slash + 1);
				return new NetworkCredential(userName, password, domain);
			} else if (at > 0) {
				string domain = userName.Substring(at + 1);
				userName = userName.Substring(0, at);
				return new NetworkCredential(userName, password, domain);
			} else {
				return new NetworkCredential(userName, password);
			}
		}
	}
}
