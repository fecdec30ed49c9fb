using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This class defines an exception when the conversion to/from xml is failed
	/// Summary description for PackageConversionException.
	/// </summary>
	public class PackageConversionException : System.Exception
	{
		/// <summary>
		/// Signals a failed conversion of a package to or from XML.
		/// </summary>
		public PackageConversionException()
		{
		}

		public PackageConversionException(string msg) : base(msg)
		{
		}

		/// <summary>
		/// Wrap the serializer's error as innerException to keep its details.
		/// </summary>
		public PackageConversionException(string msg, System.Exception innerException) : base(msg, innerException)
		{
		}
	}
}
