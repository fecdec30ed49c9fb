using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// A device queried by an _Ioctl rule; Index -1 means the device has no index.
	/// </summary>
	[Serializable]
	public class DeviceElement : IElement
	{
		private DeviceType type;
		private int index = -1;
		private string parameter;

		public DeviceType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public bool HasIndex
		{
			get
			{
				return index != -1;
			}
		}

		public string Parameter
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}
		}

		public override bool Equals(object obj)
		{
			DeviceElement element = obj as DeviceElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Type == element.Type &&
					this.Index == element.Index &&
					this.Parameter == element.Parameter;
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
				return "Device";
			}
		}

		#endregion
	}
}
