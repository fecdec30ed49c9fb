using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Raw inner XML of the Preload element, kept as text.
	/// </summary>
	[Serializable]
	public class PreloadElement : IElement
	{
		private string comment;

		public string Comment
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
			PreloadElement preload = obj as PreloadElement;
			bool ret = false;
			if (preload != null)
			{
				ret = this.Comment == preload.Comment;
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
				return "Preload";
			}
		}

		#endregion
	}
}
