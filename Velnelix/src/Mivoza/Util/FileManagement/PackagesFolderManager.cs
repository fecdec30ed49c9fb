/*
 * Builds the package, temporary and templates folder paths from ApplicationSettings by joining
 * with a backslash, creates missing folders, and collects XML descriptor files from package
 * subfolders. Both descriptor lookups go through getXmlDescriptorInfoInFolder, which returns null
 * on any failure or when nothing qualifies. Invalid-package details live in static fields shared
 * by every caller.
 */
using System.Collections;
using System.IO;
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.Util;

namespace Velnelix.Mivoza.Util.FileManagement
{
	/// <summary>
	/// Summary description for PackagesFolderManager.
	/// </summary>
	public class PackagesFolderManager
	{
		#region Public Properties
		public static string DefaultPackagesFolderPath
		{
			get { return ApplicationSettings.DefaultPackagesFolder; }
		}
		public static string TemporaryFolderPath
		{
			get	{ return DefaultPackagesFolderPath + @"\" + ApplicationSettings.TemporaryFolderName; }
		}
		public static string PackagesFolder
		{
			get	{ return ApplicationSettings.PackagesFolder; }
		}
		public static string TemplatesFolderPath
		{
			get	{ return PackagesFolder + @"\" + ApplicationSettings.TemplatesFolderName; }
		}
		public static string InvalidPackagePath
		{
			get	{ return invalidPackagePath; }
			set { invalidPackagePath = value; }
		}
		public static ArrayList InvalidPackageList
		{
			get { return invalidPackageList; } 
			// Assigning appends the value to the shared list instead of replacing it, and reading
			// returns that same list.
			set { invalidPackageList.Add(value); }
		}
		public static bool HasInvalidPackage
		{
			get{ return hasInvalidPackage;}
			set{ hasInvalidPackage = value;}
		}
		#endregion

		#region Public Methods
		public static bool PackagesFolderExists()
		{
			return Directory.Exists(PackagesFolder);
		}

		public static bool ExistsPackage(string packageName)
		{
			return Directory.Exists(PackagesFolder + @"\" + packageName);
		}

		public static string[] GetDescriptorPath(string packageName)
		{
			DirectoryInfo packageDirInfo = new DirectoryInfo(PackagesFolder + @"\" + packageName);
			System.IO.FileInfo[] fileInfos = getXmlDescriptorInfoInFolder(packageDirInfo);
			// A folder that is missing or unreadable, or that has no qualifying descriptors,
			// yields an empty array rather than null.
			if ((fileInfos == null) || (fileInfos.Length == 0))
			{
				return new string[0];
			}

			string[] descriptorPath = new string[fileInfos.Length];
			int index=0;
			foreach (System.IO.FileInfo descriptorInfo in fileInfos)
			{
				descriptorPath[index] = descriptorInfo.FullName;
				index++;
			}
			return descriptorPath;
		}

		public static void CreateDefaultPackagesFolder()
		{
			if (!Directory.Exists(DefaultPackagesFolderPath))
			{
				Directory.CreateDirectory(DefaultPackagesFolderPath);
			}
			// Runs even when the packages folder already exists, so the temporary folder inside it
			// is still created if missing.
			CreateTemporaryFolder();
		}

		public static void CreateTemporaryFolder()
		{
			if (!Directory.Exists(TemporaryFolderPath))
			{
				Directory.CreateDirectory(TemporaryFolderPath);
			}
		}
		public static void CreateTemplatesFolder()
		{
			if (!Directory.Exists(TemplatesFolderPath))
			{
				Directory.CreateDirectory(TemplatesFolderPath);
			}
		}
		public static System.IO.FileInfo[] GetXmlDescriptorsInfo()
		{
			DirectoryInfo packagesFolderInfo = new DirectoryInfo(PackagesFolder);
			DirectoryInfo[] packageFolders = new DirectoryInfo[0];
			// Any failure listing the packages folder, including its absence, leaves the empty
			// array, so no descriptors are returned instead of an exception.
			try 
			{
				packageFolders = packagesFolderInfo.GetDirectories();
			} 
			catch(System.Exception)
			{
			}

			ArrayList descriptors = new ArrayList();
			foreach (DirectoryInfo packageFolder in packageFolders)
			{
				// The templates folder is skipped by an exact, case-sensitive comparison of full
				// paths, so it matches only when FullName is spelled like TemplatesFolderPath.
				if (string.Compare(packageFolder.FullName, TemplatesFolderPath) != 0)
				{
					System.IO.FileInfo[] descriptorInfos = getXmlDescriptorInfoInFolder(packageFolder);
					if (descriptorInfos != null)
					{
						foreach (System.IO.FileInfo descriptorInfo in descriptorInfos)
						{
							descriptors.Add(descriptorInfo);
						}
					}
				}
			}

			return (System.IO.FileInfo[])descriptors.ToArray(typeof(System.IO.FileInfo));
		}

		public static System.IO.FileInfo[] GetTemplatesInfo()
		{
			try
			{
				DirectoryInfo templateFolderInfo = new DirectoryInfo(TemplatesFolderPath);
				FileInfo[] templateFileInfos = templateFolderInfo.GetFiles("*.xml");				
				//Add space to the head.
				FileInfo[] totalTemplateInfos = new FileInfo[templateFileInfos.Length + 2];
				// Templates start at index 2 and slots 0 and 1 stay null. For example, three
				// templates give an array of length 5 holding them at 2 to 4.
				System.Array.Copy(templateFileInfos, 0, totalTemplateInfos, 2, templateFileInfos.Length);

				return totalTemplateInfos;
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				// A missing templates folder still returns the two null leading slots, giving
				// callers the same layout with no templates.
				System.IO.FileInfo[] nullTemplateInfos = new System.IO.FileInfo[2];
				return nullTemplateInfos;
			}
		}
		#endregion

		#region Auxiliar Methods
		private static System.IO.FileInfo[] getXmlDescriptorInfoInFolder(DirectoryInfo dirInfo)
		{
			try
			{
				System.IO.FileInfo[] descriptorInfos = dirInfo.GetFiles("*.xml");
				// All XML files in the folder are checked first. Only when that check returns none
				// is the file named after the folder, such as Pkg\Pkg.xml, checked on its own.
				descriptorInfos = MultipleDescriptors.GetValidXmlDescriptors(descriptorInfos);
				if (descriptorInfos.Length > 0)
				{
					return descriptorInfos;
				}
				descriptorInfos = dirInfo.GetFiles(dirInfo.Name + ".xml");
				descriptorInfos = MultipleDescriptors.GetValidXmlDescriptors(descriptorInfos);
				if (descriptorInfos.Length > 0)
				{
					return descriptorInfos;
				}
			}
			catch(System.Exception)
			{
			}
		
			// Reached on any exception or when neither lookup yields a descriptor; both callers
			// treat null as no descriptors.
			return null;
		}
		#endregion

		private static	bool hasInvalidPackage = false;
		private static ArrayList invalidPackageList = new ArrayList();
		private static	string invalidPackagePath = null;


	}
}
