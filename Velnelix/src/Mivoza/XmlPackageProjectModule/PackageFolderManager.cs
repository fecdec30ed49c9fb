using System;
using System.IO;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// The folder of the package being edited: its files, their size and CRC, and removing files
	/// that no list names.
	/// </summary>
	public class PackageFolderManager
	{
		private string packageFolderPath;
		private string descriptorName;

		/// <summary>
		/// The manager of the folder that holds the descriptor file.
		/// </summary>
		public PackageFolderManager(string descriptorPath)
		{
			FileInfo descriptor = new FileInfo(descriptorPath);
			this.packageFolderPath = descriptor.DirectoryName;
			this.descriptorName = descriptor.Name;
		}

		public string PackageFolderPath
		{
			get { return packageFolderPath; }
		}

		public string DescriptorName
		{
			get { return descriptorName; }
		}

		/// <summary>
		/// The paths of the files in the package folder (not its subfolders).
		/// </summary>
		public string[] GetFilesInFolder()
		{
			if (packageFolderPath == null || !Directory.Exists(packageFolderPath))
			{
				return new string[0];
			}
			return Directory.GetFiles(packageFolderPath);
		}

		/// <summary>
		/// The size of the file, or -1 when it does not exist.
		/// </summary>
		public long GetFileSize(string path)
		{
			FileInfo file = new FileInfo(path);
			return file.Exists ? file.Length : -1;
		}

		/// <summary>
		/// The SHA-1 of the file in upper-case hex, as descriptors give it, or "" when it does not
		/// exist.
		/// </summary>
		public string GetFileCrc(string path)
		{
			if (!File.Exists(path))
			{
				return "";
			}
			using (FileStream stream = File.OpenRead(path))
			{
				return Tools.GetSha1Code(stream);
			}
		}

		/// <summary>
		/// Whether the package folder holds a file of that name.
		/// </summary>
		public bool ContainsFile(string name)
		{
			return File.Exists(Path.Combine(packageFolderPath, name));
		}

		/// <summary>
		/// Deletes the file of that name from the package folder.
		/// </summary>
		public void RemoveFile(string name)
		{
			string path = Path.Combine(packageFolderPath, name);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
