using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized title text.
	/// </summary>
	[Serializable]
	public class DescElement : IElement
	{
		private Language id;
		private string descValue;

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

		public string Value
		{
			get
			{
				return descValue;
			}
			set
			{
				descValue = value;
			}
		}

		public override bool Equals(object obj)
		{
			DescElement desc = obj as DescElement;
			bool ret = false;
			if (desc != null)
			{
				ret = this.Id == desc.Id &&
					this.Value == desc.Value;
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
