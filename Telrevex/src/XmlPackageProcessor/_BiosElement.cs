using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the BIOS level against the listed levels.
	/// </summary>
	[Serializable]
	public class _BiosElement : IRule
	{
		private string[] level;
		private string[] comment;

		public string[] Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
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
			_BiosElement element = obj as _BiosElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Level, element.Level);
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
				return "_Bios";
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
