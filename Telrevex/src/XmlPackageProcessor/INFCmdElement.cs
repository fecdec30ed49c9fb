using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized INF install entry: INF file, manufacturer and device descriptions.
	/// </summary>
	[Serializable]
	public class INFCmdElement : IElement
	{
		private Language id;
		private string infFile;
		private string mfg;
		private string[] deviceDesc;

		public Language Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string INFfile
		{
			get
			{
				return infFile;
			}
			set
			{
				infFile = value;
			}
		}

		public string MFG
		{
			get
			{
				return mfg;
			}
			set
			{
				mfg = value;
			}
		}

		public string[] DeviceDesc
		{
			get
			{
				return deviceDesc;
			}
			set
			{
				deviceDesc = value;
			}
		}

		public override bool Equals(object obj)
		{
			INFCmdElement infCmd = obj as INFCmdElement;
			bool ret = false;
			if (infCmd != null)
			{
				ret = this.Id == infCmd.Id &&
					this.INFfile == infCmd.INFfile &&
					this.MFG == infCmd.MFG &&
					Misc.CompareArrays(this.DeviceDesc, infCmd.DeviceDesc);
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
				return "INFCmd";
			}
		}

		#endregion
	}
}
