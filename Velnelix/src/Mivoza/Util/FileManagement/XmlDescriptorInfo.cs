/*
 * Holds a descriptor's file name, its package folder name and the location containing that folder,
 * and exposes them through TvpbFileInfo with the XmlDescriptor file type.
 */
namespace Velnelix.Mivoza.Util.FileManagement
{
	/// <summary>
	/// Summary description for XmlDescriptorInfo.
	/// </summary>
	public struct XmlDescriptorInfo : TvpbFileInfo
	{
		private string descriptorName;
		private string packageFolderName;
		private string locationPath;

		public XmlDescriptorInfo(string descriptorName, string packageFolderName, string locationPath)
		{
			this.descriptorName = descriptorName;
			this.packageFolderName = packageFolderName;
			this.locationPath = locationPath;
		}
		#region Public Properties
		public string PackageFolderName
		{
			get { return this.packageFolderName; }
		}

		public string LocationPath
		{
			get { return this.locationPath; }
		}

		public string FileName
		{
			get { return this.descriptorName; }
		}

		public string FullName
		{
			// Joins the three parts with backslashes, so location C:\Pkgs, folder Pkg and name
			// Pkg.xml give C:\Pkgs\Pkg\Pkg.xml.
			get { return this.locationPath + @"\" + this.packageFolderName + @"\" + this.descriptorName ; }
		}

		public TvpbFileInfoType FileType
		{
			get { return TvpbFileInfoType.XmlDescriptor;}
		}
		#endregion
		
	}
}
