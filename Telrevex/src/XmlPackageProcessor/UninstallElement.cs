using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Uninstall type, default language, return codes and PnP ids, commands or command lines.
	/// </summary>
	[Serializable]
	public class UninstallElement : IElement
	{
		private UninstallType type;
		private Language def;
		private string rc;
		private string[] pnpid;
		private string[] command;
		private CmdlineElement[] cmdline;

		public UninstallType Type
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

		public string[] PNPID
		{
			get
			{
				return pnpid;
			}
			set
			{
				pnpid = value;
			}
		}

		public string[] Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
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
			UninstallElement uninstall = obj as UninstallElement;
			bool ret = false;
			if (uninstall != null)
			{
				ret = this.Type == uninstall.Type &&
					this.Default == uninstall.Default &&
					this.RC == uninstall.RC &&
					Misc.CompareArrays(this.PNPID, uninstall.PNPID) &&
					Misc.CompareArrays(this.Command, uninstall.Command) &&
					Misc.CompareArrays(this.Cmdline, uninstall.Cmdline);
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
				return "Uninstall";
			}
		}

		#endregion
	}
}
