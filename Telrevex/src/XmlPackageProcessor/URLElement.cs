using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Default language and localized URLs.
	/// </summary>
	[Serializable]
	public class URLElement : IElement
	{
		private Language def;
		private UrlTextElement[] descs;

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

		public UrlTextElement[] Descs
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
			URLElement url = obj as URLElement;
			bool ret = false;
			if (url != null)
			{
				ret = this.Default == url.Default &&
					Misc.CompareArrays(this.Descs, url.Descs);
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
				return "URL";
			}
		}

		#endregion
	}
}
