using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Install type, default language, return codes and INF or command-line entries.
	/// </summary>
	[Serializable]
	public class InstallElement : IElement
	{
		private InstallType type;
		private Language def;
		private string rc;
		private string rcFailure;
		private ReturnCodeType returnType;
		private INFCmdElement[] infCmd;
		private CmdlineElement[] cmdline;

		public InstallType Type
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

		public string RC
		{
			get
			{
				return rc;
			}
			set
			{
				rc = value;
			}
		}

		public string RCfailure
		{
			get
			{
				return rcFailure;
			}
			set
			{
				rcFailure = value;
			}
		}

		public ReturnCodeType ReturnType
		{
			get
			{
				return returnType;
			}
			set
			{
				returnType = value;
			}
		}

		public INFCmdElement[] INFCmd
		{
			get
			{
				return infCmd;
			}
			set
			{
				infCmd = value;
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
			InstallElement install = obj as InstallElement;
			bool ret = false;
			if (install != null)
			{
				ret = this.Type == install.Type &&
					this.Default == install.Default &&
					this.RC == install.RC &&
					this.RCfailure == install.RCfailure &&
					this.ReturnType == install.ReturnType &&
					Misc.CompareArrays(this.INFCmd, install.INFCmd) &&
					Misc.CompareArrays(this.Cmdline, install.Cmdline);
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
				return "Install";
			}
		}

		#endregion
	}
}
