using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Disk space the package needs, in bytes (-1 when not convertible).
	/// </summary>
	[Serializable]
	public class DiskSpaceNeededElement : IElement
	{
		private long space;

		public long Space
		{
			get
			{
				return space;
			}
			set
			{
				space = value;
			}
		}

		public override bool Equals(object obj)
		{
			DiskSpaceNeededElement diskSpace = obj as DiskSpaceNeededElement;
			bool ret = false;
			if (diskSpace != null)
			{
				ret = this.Space == diskSpace.Space;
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
				return "DiskSpaceNeeded";
			}
		}

		#endregion
	}
}
