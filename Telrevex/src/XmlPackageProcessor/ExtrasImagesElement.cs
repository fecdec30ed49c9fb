using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Default language and image files of the ImageFiles element.
	/// </summary>
	[Serializable]
	public class ExtrasImagesElement : IElement
	{
		private Language def;
		private FileElement[] imageFiles;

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

		public FileElement[] ImageFiles
		{
			get
			{
				return imageFiles;
			}
			set
			{
				imageFiles = value;
			}
		}

		public override bool Equals(object obj)
		{
			ExtrasImagesElement images = obj as ExtrasImagesElement;
			bool ret = false;
			if (images != null)
			{
				ret = this.Default == images.Default &&
					Misc.CompareArrays(this.ImageFiles, images.ImageFiles);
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
				return "ImageFiles";
			}
		}

		#endregion
	}
}
