using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Installer, readme, licence and external file lists of the package.
	/// </summary>
	[Serializable]
	public class FilesElement : IElement
	{
		private FileList installers;
		private FileList readmes;
		private FileList licenses;
		private FileList externals;

		public FileList Installers
		{
			get
			{
				return installers;
			}
			set
			{
				installers = value;
			}
		}

		public FileList Readmes
		{
			get
			{
				return readmes;
			}
			set
			{
				readmes = value;
			}
		}

		public FileList Licenses
		{
			get
			{
				return licenses;
			}
			set
			{
				licenses = value;
			}
		}

		public FileList Externals
		{
			get
			{
				return externals;
			}
			set
			{
				externals = value;
			}
		}

		public override bool Equals(object obj)
		{
			FilesElement files = obj as FilesElement;
			bool ret = false;
			if (files != null)
			{
				ret = object.Equals(this.Installers, files.Installers) &&
					object.Equals(this.Readmes, files.Readmes) &&
					object.Equals(this.Licenses, files.Licenses) &&
					object.Equals(this.Externals, files.Externals);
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
				return "Files";
			}
		}

		#endregion
	}
}
