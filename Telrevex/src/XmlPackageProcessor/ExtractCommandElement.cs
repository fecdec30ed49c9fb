using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Command line that extracts the package.
	/// </summary>
	[Serializable]
	public class ExtractCommandElement : IElement
	{
		private string command;

		public string Command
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

		public override bool Equals(object obj)
		{
			ExtractCommandElement extract = obj as ExtractCommandElement;
			bool ret = false;
			if (extract != null)
			{
				ret = this.Command == extract.Command;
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
				return "ExtractCommand";
			}
		}

		#endregion
	}
}
