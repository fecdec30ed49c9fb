using System;
using System.Collections;

namespace Velnelix.Mivoza.Util.InfParser
{
	/// <summary>
	/// Device of an INF manufacturer section: its name, description and hardware ids
	/// </summary>
	public class Device
	{
		#region Private members
		private string name;
		private string deviceDescriptor;
		private ArrayList hardwareIdCollection;
		#endregion

		#region Public Attributes
		/// <summary>
		/// Device name (the %key% of the strings section)
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Device description from the strings section
		/// </summary>
		public string DeviceDescriptor
		{
			get
			{
				return deviceDescriptor;
			}
			set
			{
				deviceDescriptor = value;
			}
		}

		/// <summary>
		/// Hardware ids of the device
		/// </summary>
		public ArrayList HardwareIdCollection
		{
			get
			{
				return hardwareIdCollection;
			}
			set
			{
				hardwareIdCollection = value != null ? value : new ArrayList();
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Default constructor
		/// </summary>
		public Device(string name)
		{
			this.name = name;
			this.hardwareIdCollection = new ArrayList();
		}

		/// <summary>
		/// Two devices are equal when their names are, so Manufacturer merges their ids.
		/// </summary>
		public override bool Equals(object obj)
		{
			Device device = obj as Device;
			return device != null && device.Name == this.name;
		}

		public override int GetHashCode()
		{
			return this.name != null ? this.name.GetHashCode() : 0;
		}

		/// <summary>
		/// Lists and combo boxes display the description, or the name when it has none.
		/// </summary>
		public override string ToString()
		{
			return this.deviceDescriptor != null ? this.deviceDescriptor : this.name;
		}
		#endregion Public Methods
	}//Class End
}//NameSpace End
