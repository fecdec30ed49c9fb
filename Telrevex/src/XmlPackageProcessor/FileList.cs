/*
 * A typed ElementList of FileElement entries. It is tagged with a FileListType fixed at
 * construction and with a settable default Language.
 */
using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for FileList.
	/// </summary>
	[Serializable]
	public class FileList : ElementList
	{
		private FileListType type;
		private Language defaultLanguage;

		public FileList (FileListType type)
		{
			this.type = type;
		}

		public FileList(FileListType type, FileElement[] files)
		{
			// Copies the given array into a new ArrayList, replacing the empty one the base
			// constructor made.
			this.list = new ArrayList(files);
			this.type = type;
		}

		public FileListType Type
		{
			get
			{
				return type;
			}
		}

		public Language Default
		{
			get
			{
				return defaultLanguage;
			}
			set
			{
				defaultLanguage = value;
			}
		}

		/// <summary>
		/// Setting at or past the end appends, as addElementAt does.
		/// </summary>
		public FileElement this [int i]
		{		
			set
			{
				addElementAt(i, value);
			}
			get
			{
				return ((FileElement)getElementAt(i));
			}
		}
	}
}
