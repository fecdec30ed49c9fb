using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that queries the listed devices through IOCTL.
	/// </summary>
	[Serializable]
	public class _IoctlElement : IRule
	{
		private DeviceElement[] devices;
		private string[] comment;

		public DeviceElement[] Devices
		{
			get
			{
				return devices;
			}
			set
			{
				devices = value;
			}
		}

		public string[] Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

		public override bool Equals(object obj)
		{
			_IoctlElement element = obj as _IoctlElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Devices, element.Devices);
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
				return "_Ioctl";
			}
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return RuleType.Method;
			}
		}

		#endregion
	}
}
