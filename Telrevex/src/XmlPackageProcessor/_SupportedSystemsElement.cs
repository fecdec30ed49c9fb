using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the system against the listed supported systems.
	/// </summary>
	[Serializable]
	public class _SupportedSystemsElement : IRule
	{
		private string[] system;
		private string[] comment;

		public string[] System
		{
			get
			{
				return system;
			}
			set
			{
				system = value;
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
			_SupportedSystemsElement element = obj as _SupportedSystemsElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.System, element.System);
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
				return "_SupportedSystems";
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
