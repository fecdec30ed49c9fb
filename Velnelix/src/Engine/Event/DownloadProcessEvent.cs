using System;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Engine.Event
{
	/// <summary>
	/// IEvent represents an download process event
	/// </summary>
	public class DownloadProcessEvent:AbstractEvent
	{
		/// <summary>
		/// bytes downloaded until the time 
		/// </summary>
		private long bytesDownloaded;

		/// <summary>
		/// bytes remaining until the download has been completed
		/// </summary>
		private long bytesRemaining;

		/// <summary>
		/// total bytes to download
		/// </summary>
		private long totalBytesToDownload;

		/// <summary>
		/// Index of numbers of file downloaded til the time
		/// </summary>
		private long index;

		/// <summary>
		/// String Title of File is downloading
		/// For example : Package.Downloading.Spanish.xml
		/// </summary>
		private String title;

		/// <summary>
		/// Total of files to download
		/// </summary>
		private long totalDownloads;
		
		/// <summary>
		/// Total bytes from the list of updates to download
		/// </summary>
		private long totalBytesFromList;
		
		/// <summary>
		/// Overall percentage. The other counters in this class do not calculate it.
		/// </summary>
		private long totalPercent;

		
		/// <summary>
		/// Constructor for DownloadProcessEvent
		/// </summary>
		public DownloadProcessEvent ()
		{
		}
		
		public long TotalPercent
		{
			get
			{
				return totalPercent;
			}
			
			set
			{
				totalPercent = value;
			}
		}
		
		public long TotalBytesFromList
		{
			get
			{
				return this.totalBytesFromList;
			}
			
			set
			{
				this.totalBytesFromList = value;
			}
		}
		
		public long TotalDownloads
		{
			get
			{
				return totalDownloads;
			}
			
			set
			{
				totalDownloads = value;
			}
		}
		public string Title
		{
			set
			{
				title = value;
			}
			get
			{
				return title;
			}
		}
		public long Index
		{
			set
			{
				index = value;
			}
			get
			{
				return index;
			}
		}
		public long BytesDownloaded
		{
			set
			{
				bytesDownloaded = value;
			}
			get
			{
				return bytesDownloaded;
			}
		}
		/// <summary>
		/// The spelling BytesRemainig is part of the public name, so callers must use it as is.
		/// </summary>
		public long BytesRemainig
		{
			set
			{
				bytesRemaining = value;
			}
			get 
			{
				return bytesRemaining;
			}
		}
		public long TotalBytesToDownload
		{
			set
			{
				totalBytesToDownload = value;
			}
			get 
			{
				return totalBytesToDownload;
			}
		}
	}
}
