using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Localized file entry with name, CRC, size and which of CRC and size are present.
	/// </summary>
	[Serializable]
	public class FileElement : IElement
	{
		private Language id;
		private string name;
		private string crc;
		private long size;
		private RMLicenseCRCSizeType isExist;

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

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string CRC
		{
			get
			{
				return crc;
			}
			set
			{
				crc = value;
			}
		}

		public long Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		public RMLicenseCRCSizeType IsExist
		{
			get
			{
				return isExist;
			}
			set
			{
				isExist = value;
			}
		}

		public override bool Equals(object obj)
		{
			FileElement file = obj as FileElement;
			bool ret = false;
			if (file != null)
			{
				ret = this.Id == file.Id &&
					this.Name == file.Name &&
					this.CRC == file.CRC &&
					this.Size == file.Size &&
					this.IsExist == file.IsExist;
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
				return "File";
			}
		}

		#endregion
	}
}
