using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized URL text.
	/// </summary>
	[Serializable]
	public class UrlTextElement : IElement
	{
		private Language id;
		private string desc;

		public Language Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Desc
		{
			get
			{
				return desc;
			}
			set
			{
				desc = value;
			}
		}

		public override bool Equals(object obj)
		{
			UrlTextElement urlText = obj as UrlTextElement;
			bool ret = false;
			if (urlText != null)
			{
				ret = this.Id == urlText.Id &&
					this.Desc == urlText.Desc;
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
				return "Desc";
			}
		}

		#endregion
	}
}
