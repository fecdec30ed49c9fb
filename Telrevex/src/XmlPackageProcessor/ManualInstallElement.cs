using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Manual install type, default language and command lines.
	/// </summary>
	[Serializable]
	public class ManualInstallElement : IElement
	{
		private ManualInstallType type;
		private Language def;
		private CmdlineElement[] cmdline;

		public ManualInstallType Type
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

		public Language Default
		{
			get
			{
				return def;
			}
			set
			{
				def = value;
			}
		}

		public CmdlineElement[] Cmdline
		{
			get
			{
				return cmdline;
			}
			set
			{
				cmdline = value;
			}
		}

		public override bool Equals(object obj)
		{
			ManualInstallElement manualInstall = obj as ManualInstallElement;
			bool ret = false;
			if (manualInstall != null)
			{
				ret = this.Type == manualInstall.Type &&
					this.Default == manualInstall.Default &&
					Misc.CompareArrays(this.Cmdline, manualInstall.Cmdline);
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
				return "ManualInstall";
			}
		}

		#endregion
	}
}
