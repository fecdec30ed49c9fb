using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Reboot behaviour after the install.
	/// </summary>
	[Serializable]
	public class RebootElement : IElement
	{
		private RebootType type;

		public RebootType Type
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

		public override bool Equals(object obj)
		{
			RebootElement reboot = obj as RebootElement;
			bool ret = false;
			if (reboot != null)
			{
				ret = this.Type == reboot.Type;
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
				return "Reboot";
			}
		}

		#endregion
	}
}
