using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the system vendor against the listed names.
	/// </summary>
	[Serializable]
	public class _SystemVendorElement : IRule
	{
		private string[] name;
		private string[] comment;

		public string[] Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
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
			_SystemVendorElement element = obj as _SystemVendorElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Name, element.Name);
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
				return "_SystemVendor";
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
