using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Default language and localized summary texts.
	/// </summary>
	[Serializable]
	public class SummaryElement : IElement
	{
		private Language def;
		private TextElement[] descs;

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

		public TextElement[] Descs
		{
			get
			{
				return descs;
			}
			set
			{
				descs = value;
			}
		}

		public override bool Equals(object obj)
		{
			SummaryElement summary = obj as SummaryElement;
			bool ret = false;
			if (summary != null)
			{
				ret = this.Default == summary.Default &&
					Misc.CompareArrays(this.Descs, summary.Descs);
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
				return "Summary";
			}
		}

		#endregion
	}
}
