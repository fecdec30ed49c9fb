using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the operating system native language, kept as NativeLanguage names.
	/// </summary>
	[Serializable]
	public class _OSNLangElement : IRule
	{
		private string[] langs;
		private string[] comment;

		public string[] Langs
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
			_OSNLangElement element = obj as _OSNLangElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Langs, element.Langs);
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
				return "_OSNLang";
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
