using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized summary text.
	/// </summary>
	[Serializable]
	public class TextElement : IElement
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
			TextElement text = obj as TextElement;
			bool ret = false;
			if (text != null)
			{
				ret = this.Id == text.Id &&
					this.Desc == text.Desc;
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
