using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Vendor of the package, kept as text.
	/// </summary>
	[Serializable]
	public class VendorElement : IElement
	{
		private string vendorValue;

		public string VendorValue
		{
			get
			{
				return vendorValue;
			}
			set
			{
				vendorValue = value;
			}
		}

		public override bool Equals(object obj)
		{
			VendorElement vendor = obj as VendorElement;
			bool ret = false;
			if (vendor != null)
			{
				ret = this.VendorValue == vendor.VendorValue;
			}
			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "Vendor";
			}
		}

		#endregion
	}
}
