/*
 * Holds Manufacturer objects in insertion order and attaches devices to them. Entries are
 * deduplicated by label, but devices are matched by name, both ignoring case, so a manufacturer
 * must be added before its devices.
 */
using System.Collections;

namespace Velnelix.Mivoza.Util.InfParser
{
	public class ManufacturerCollection
	{
		private ArrayList manufacturersCollection;

		public ManufacturerCollection()
		{
			manufacturersCollection = new ArrayList();
		}

		public void AddManufacturer( string name, string label )
		{
			// don't add duplicate manufacturers
			foreach( Manufacturer m in manufacturersCollection )
			{
				if( string.Compare( m.Label, label, true ) == 0 )
				{
					return;
				}
			}

			Manufacturer man = new Manufacturer( name, label );
			manufacturersCollection.Add( man );
		}

		/// <summary>
		/// Only the first manufacturer whose name matches gets the device. If no name matches, the
		/// device is dropped without error.
		/// </summary>
		public void AddDeviceToManufacturer( string manufacturerName, Device device )
		{
			foreach( Manufacturer man in manufacturersCollection )
			{
				if( string.Compare( man.Name, manufacturerName, true ) == 0 )
				{
					man.AddDevice( device );
					return;
				}
			}
		}

		public ArrayList Collection
		{
			get
			{
				return manufacturersCollection;
			}
		}
	}
}
