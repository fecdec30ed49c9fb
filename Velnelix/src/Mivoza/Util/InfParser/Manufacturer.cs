using System;
using System.Collections;

namespace Velnelix.Mivoza.Util.InfParser
{
	/// <summary>
	/// Manufacturer item that wraps name and label for manufacturer
	/// </summary>
	public class Manufacturer
	{
		#region Private members
		private string label;
		private string manufactureName;
		private ArrayList deviceCollection;
		#endregion

		#region Public Attributes
		/// <summary>
		/// Get the Device list that comes from this manufacturer
		/// </summary>
		public ArrayList DeviceCollection
		{
			get
			{
				return deviceCollection;
			}
		}

		/// <summary>
		/// Gets device count for this manufacturer
		/// </summary>
		public int Count
		{
			get
			{
				return deviceCollection.Count;
			}
		}

		/// <summary>
		/// manufacture name
		/// </summary>
		public string Name
		{
			get
			{
				return manufactureName;
			}
		}

		/// <summary>
		/// manufacture label
		/// </summary>
		public string Label
		{
			get
			{
				return label;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Default constructor
		/// </summary>
		public Manufacturer(string name,string label)
		{
			this.manufactureName=name;
			this.label=label;
			deviceCollection=new ArrayList();
		}

		/// <summary>
		/// Adds device to collection
		/// </summary>
		/// <param name="device"></param>
		public void AddDevice(Device device)
		{
			// Devices that are null or have an empty name are ignored silently.
			if(device!=null && string.Compare(device.Name,"")!=0)
			{
				// Contains uses Equals, while the merge below matches by Name, so a device that is
				// equal but named differently is merged into nothing.
				if(!deviceCollection.Contains(device))
				{
					deviceCollection.Add(device);
				}
				else
				{
					foreach(Device d in deviceCollection)
					{
						if(d.Name==device.Name)
						{
							// Hardware ids are merged without duplicates into the device already
							// stored.
							foreach(string Id in device.HardwareIdCollection)
							{
								if(!d.HardwareIdCollection.Contains(Id))
								{
									d.HardwareIdCollection.Add(Id);
								}
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns string representation
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Lists and combo boxes display the label, not the name.
			return this.label;
		}
		#endregion Public Methods
	}//Class End
}//NameSpace End
