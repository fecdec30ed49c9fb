using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized command line, optionally run in the user context.
	/// </summary>
	[Serializable]
	public class CmdlineElement : IElement
	{
		private Language id;
		private bool userContext;
		private string commad;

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

		public bool UserContext
		{
			get
			{
				return userContext;
			}
			set
			{
				userContext = value;
			}
		}

		public string Commad
		{
			get
			{
				return commad;
			}
			set
			{
				commad = value;
			}
		}

		public override bool Equals(object obj)
		{
			CmdlineElement cmdline = obj as CmdlineElement;
			bool ret = false;
			if (cmdline != null)
			{
				ret = this.Id == cmdline.Id &&
					this.UserContext == cmdline.UserContext &&
					this.Commad == cmdline.Commad;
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
				return "Cmdline";
			}
		}

		#endregion
	}
}
