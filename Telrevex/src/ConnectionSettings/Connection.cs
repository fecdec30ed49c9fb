namespace Telrevex.ConnectionSettings
{
	/// <summary>
	/// This class stores connection related information used to access a resource we want to connect with.
	/// </summary>
	public class Connection {
		private CONNECTION_TYPE connectionType;
		/// <summary>
		/// Neither the host string nor the port is checked here; the port stays 0 until it is set.
		/// </summary>
		private string hostIP;
		private int hostPort;
		
		/// <summary>
		/// The blank constructor.
		/// </summary>
		public Connection() {}
		
		/// <summary>
		/// The property to access a ConnectionType
		/// </summary>
		public CONNECTION_TYPE ConnectionType {
			set { connectionType = value; }
			get { return connectionType; }
		}
		
		/// <summary>
		/// The property to set a host IP
		/// </summary>
		public string HostIP {
			set { hostIP = value; }
			get { return hostIP; }
		}
		
		/// <summary>
		/// The property to set a host port
		/// </summary>
		public int HostPort {
			set { hostPort = value; }
			get { return hostPort; }
		}
	}
}
