using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the operating system language.
	/// </summary>
	[Serializable]
	public class _OSLangElement : IRule
	{
		private Language[] langs;
		private string[] comment;

		public Language[] Langs
		{
			get
			{
				return langs;
			}
			set
			{
				langs = value;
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
			_OSLangElement element = obj as _OSLangElement;
			bool ret = false;
			if (element != null)
			{
				ret = StructuralComparisons.StructuralEqualityComparer.Equals(this.Langs, element.Langs);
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
				return "_OSLang";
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
