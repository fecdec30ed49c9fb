using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Release date of the package.
	/// </summary>
	[Serializable]
	public class ReleaseDateElement : IElement
	{
		private DateTime date;

		public DateTime Date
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

		public override bool Equals(object obj)
		{
			ReleaseDateElement releaseDate = obj as ReleaseDateElement;
			bool ret = false;
			if (releaseDate != null)
			{
				ret = this.Date == releaseDate.Date;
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
				return "ReleaseDate";
			}
		}

		#endregion
	}
}
