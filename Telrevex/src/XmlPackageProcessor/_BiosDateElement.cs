using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the BIOS date against the listed dates.
	/// </summary>
	[Serializable]
	public class _BiosDateElement : IRule
	{
		private DateTime[] date;
		private string[] comment;

		public DateTime[] Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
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
			_BiosDateElement element = obj as _BiosDateElement;
			bool ret = false;
			if (element != null)
			{
				ret = StructuralComparisons.StructuralEqualityComparer.Equals(this.Date, element.Date);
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
				return "_BiosDate";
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
