/*
 * Finds package descriptor .xml files in a repository folder and returns them as Descriptor
 * records with a path, size and file name. GetPackagesFromFolder walks each subfolder of the share
 * through FindFile. It keeps only files whose name starts with their folder's name, and descends
 * only into folders that have no such file. Results gather in the static FileList, which is reset
 * on each call. GetPackages instead takes every .xml file, either in the share itself or, through
 * GetPackagesFromSubfolder, in the whole tree.
 */
using System;
using System.IO;
using System.Collections;
using Telrevex.Helpcenter.Quest;
using Telrevex.Log;
using System.Globalization;

namespace Telrevex.Helpcenter.LocalRepository
{
	/// <summary>
	/// Searches a local repository folder for package descriptor files.
	/// </summary>
	public class RepositoryFolderSearch
	{

		#region Logger

		private static ILogger logger = null;

		/// <summary>
		/// Gets the logger for the class
		/// </summary>
		public static ILogger Logger
		{
			get
			{
				return logger;
			}
			set
			{
				logger = value;
			}
		}

		#endregion

        #region sfolderDelegate
        public static string CurrentSearchingFolder = null;
        /// <summary>
        /// When set, it is called with each folder path FindFile visits, before that folder's files
        /// are read.
        /// </summary>
        public static searchingFolderDelegate sfolderDelegate = null;

        #endregion
		/// <summary>
		/// Only subfolders are searched, not the files in shareName itself. No subfolders gives
		/// null rather than an empty array, and a subfolder that fails is logged and skipped.
		/// </summary>
		public static Descriptor[] GetPackagesFromFolder(string shareName)
		{
			// search the share
			string[] arr = Directory.GetDirectories(shareName);
			
			FileList = new ArrayList();

			if(arr.Length == 0)
			{
				// The local repository is empty
				logger.Warning("The local repository folder is empty, an exception is going to be thrown");
				return null;
			}
			for(int i = 0 ; i < arr.Length ; i++)
			{
				try
				{
					FindFile(arr[i], shareName);
				}
				catch(Exception e)
				{
					logger.Error("An error ocurred while accesing a directory under " + shareName + " for the directory " + arr[i], e);
					Console.WriteLine("An error ocurred while accesing the repository contents. Message->"+ e.Message);
				}
			}
			return (FileList.ToArray(typeof(Descriptor)) as Descriptor[]);
		}

		private static ArrayList FileList;
		/// <summary>
		/// Matching ignores case: in folder PkgA, pkga.xml and PKGA_en.xml match but other.xml does
		/// not.
		/// </summary>
		private static void FindFile(string folder, string shareName)
		{
            if (sfolderDelegate != null)
                sfolderDelegate(folder);

			DirectoryInfo dInfo = new DirectoryInfo (folder);
			ArrayList ar = new ArrayList(dInfo.GetFiles());
			Descriptor desc = new Descriptor();
			bool anyFile = false;
			foreach (FileInfo fileInfo in ar) 
			{
				if(
						(fileInfo.Extension.ToLower(CultureInfo.InvariantCulture) == XML_EXTENSION) && 
						(fileInfo.Name.ToLower(CultureInfo.InvariantCulture).StartsWith(dInfo.Name.ToLower(CultureInfo.InvariantCulture)))
				  )
				{
					logger.Information("Adding to candidate list->" + fileInfo.FullName);
					desc = new Descriptor();
					string url = fileInfo.FullName.ToLower(CultureInfo.InvariantCulture);
					string share = shareName.ToLower(CultureInfo.InvariantCulture);
					// Url is the lowercased full path minus the share's length, with a leading
					// backslash; share C:\repo and file C:\Repo\PkgA\pkga.xml give \pkga\pkga.xml.
					desc.Url = url.Substring(share.Length);
					desc.Url = desc.Url.StartsWith(@"\") ? desc.Url : @"\"+desc.Url;
					desc.Size = (int) fileInfo.Length;
					desc.FileName = fileInfo.Name;
					FileList.Add(desc);
					anyFile = true;
				}
			}
			// Subfolders are searched only when this folder held no matching file.
			if(!anyFile)
			{
				string[] arr = Directory.GetDirectories(folder);
				foreach (string dir in arr)
					FindFile(dir, shareName);
			}
		}

		/// <summary>
		/// Unlike FindFile, this takes every .xml file with no name-prefix check, and stores the
		/// full path as the Url, as the file system gives it.
		/// </summary>
		private static ArrayList GetFiles(string shareName)
		{
			ArrayList l = new ArrayList();
			Descriptor desc = new Descriptor();
			DirectoryInfo dInfo = new DirectoryInfo (shareName);
			ArrayList ar = new ArrayList(dInfo.GetFiles());
			foreach (FileInfo fileInfo in ar) 
			{
				if(string.Compare(fileInfo.Extension,XML_EXTENSION,true,CultureInfo.InvariantCulture) == 0)
					{
					desc = new Descriptor();
					desc.Url = fileInfo.FullName;
					desc.Size = (int) fileInfo.Length;
					// FileName is lowercased here, unlike in FindFile.
					desc.FileName = fileInfo.Name.ToLower();
					l.Add(desc);
				}
			}
			return l;
		}

		/// <summary>
		/// Depth-first: a folder's own files are added before its subfolders' files, all into the
		/// same list that is returned.
		/// </summary>
		public static ArrayList GetPackagesFromSubfolder(string shareName, ArrayList descriptorList)
		{
			string[] arr = Directory.GetDirectories(shareName);
			descriptorList.AddRange(GetFiles(shareName));
			foreach (string dir in arr)
				descriptorList = GetPackagesFromSubfolder(dir, descriptorList);
			return descriptorList;
		}

		public static Descriptor[] GetPackages(string shareName, bool searchPackageInSubfolder)
		{
			ArrayList l = new ArrayList();
			if(!searchPackageInSubfolder)
			{
				l = GetFiles(shareName);
			}
			else
			{
				l = GetPackagesFromSubfolder(shareName, new ArrayList());
			}
			return (l.ToArray(typeof(Descriptor)) as Descriptor[]);
		}

		private const string XML_EXTENSION		= ".xml";
	}
}
