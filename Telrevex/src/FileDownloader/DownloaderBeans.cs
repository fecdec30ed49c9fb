using System;
using System.IO;
using System.Collections;
using Telrevex.UNC_Authenticator;
using Telrevex.Log;
using Telrevex.Util;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// Orders beans by ServerPath, ignoring case; despite the name it sorts ascending, not in
	/// reverse.
	/// </summary>
	public class myReverserClass : IComparer  {

		int IComparer.Compare( Object x, Object y )  {
			FileToDownloadBean a = (FileToDownloadBean) x;
			FileToDownloadBean b = (FileToDownloadBean) y;
			return System.Collections.CaseInsensitiveComparer.Default.Compare( a.ServerPath, b.ServerPath );
		}   

	}

	public class DownloadReporter
	{
		protected downloadingDelegate downDelegate = null;

		public DownloadReporter()
		{
		}

		/// <summary>
		/// Reports the running byte count of the current file; does nothing when no delegate was
		/// supplied.
		/// </summary>
		protected void ReturnDownloadedSize(long size)
		{
			if(downDelegate != null)
				downDelegate(size);
		}
	}


	/// <summary>
	/// Summary description for IndexRepositoryDownloader.
	/// </summary>
	public class IndexRepositoryDownloader : DownloadReporter
	{
		private const string DOUBLE_SLASHES = @"\\";
		private IList filetodownloadbeanlist;
		private long downloadedbytes;
		private long totalbytes;
		private bool finished = false;
		private IUncAuthenticator unc;
		private int blockSize = 8192;
		private ILogger logger;
		private bool needCheckCRC = true;

		public IndexRepositoryDownloader()
		{
		}

		public IndexRepositoryDownloader(bool checkCRC)
		{
			needCheckCRC = checkCRC;
		}

		public ILogger Logger
		{
			get { return logger; }
			set { logger = value; }
		}

		public bool Finished
		{
			get{return finished;}
		}

		public IList FileToDownloadBeanList
		{
			get{ return filetodownloadbeanlist;}
			set{ filetodownloadbeanlist = value;}
		}

		public int Progress
		{
			get
			{
				if(TotalBytes != 0)
				{
					// Multiplies before dividing so the integer percentage is not truncated to
					// zero, e.g. 512*100/2048 = 25.
					return (int)((DownloadedBytes*100)/TotalBytes);
				}
				return 0;
			}

		}

		public long TotalBytes
		{
			get{ return totalbytes;}
			set{ totalbytes = value;}
		}

		public long DownloadedBytes
		{
			get{ return downloadedbytes;}
			set{ downloadedbytes = value;}
		}

		public long RemainingBytes
		{
			get{ return (TotalBytes - downloadedbytes);}
		}

		public int BlockSize
		{
			get { return blockSize;}
			set { blockSize = value;}
		}
		
		public IUncAuthenticator Authenticator
		{
			set { unc = value;}
		}

		/// <summary>
		/// Sums bean sizes into TotalBytes, which Reset clears before each download.
		/// </summary>
		public void SetTotalSize()
		{
			FileToDownloadBean bean = null;
			long totalBytesAux = 0;
			for(int i = 0; i < filetodownloadbeanlist.Count; i++)
			{
				// A cancel part-way leaves TotalBytes holding a partial sum and skips the disk
				// check.
				if(!Finished)
				{
					bean = (FileToDownloadBean) filetodownloadbeanlist[i];
					TotalBytes += bean.Size;
					totalBytesAux += bean.Size;
				}
				else
				{
					// Cancel :)
					return;
				}
			}

			// DISK VERIFICATION
			if(bean != null && totalBytesAux >= DiskUtilities.AvailableDiskSpace(Path.GetPathRoot(bean.LocalPath).TrimEnd('\\')))
			{
				// A UNC local path has no drive letter, so the free space cannot be measured; the
				// copy goes ahead with only an information message.
				if(bean.LocalPath.StartsWith(DOUBLE_SLASHES))
				{
					Logger.Information("The disk space not enough exception was not thrown because the diskspace can not be calculated");
				}
				else
				{
					Logger.Warning("The disk space is not enough");
					throw new NotEnoughDiskSpace();
				}
			}

			Logger.Information("TotalBytes was calculated without any problems");

		}

		/// <summary>
		/// Runs before Download: a local copy whose CRC matches is counted as already downloaded,
		/// and any other existing copy is deleted so the CreateNew open in Download succeeds.
		/// </summary>
		public void CacheFiles(FileToDownloadBean bean)
		{
			if(Finished) return;
			//Check if the file exists in the local path
			//if it's true, we ckeck the file's CRC and the FileToDownloadBean CRC
			//In case that both are equal we set Status = AlreadyDownloaded
			if(string.IsNullOrEmpty(bean.CRC))
			{// If the CRC does not exist in the database, the file is deleted, because we can not check is it's correct.
				// Without a CRC the local copy cannot be verified, so it is always removed and
				// fetched again.
				if(File.Exists(bean.LocalPath))
				{
					File.Delete(bean.LocalPath);
				}
				return;
			}

			if(File.Exists(bean.LocalPath))
			{
				// HTTPS server paths are checked even when CRC checking is turned off.
				if((needCheckCRC && !string.IsNullOrEmpty(bean.CRC)) || (bean.ServerPath.Trim().ToUpper().StartsWith("HTTPS")))
				{
					
					String localCrc = CrcGenerator.GetCrc(bean.LocalPath);
					if(StringUtilities.Compare(bean.CRC, localCrc, true))
					{
						Logger.Information("the File " + bean.LocalPath + " already Exist in the local path");
						DownloadedBytes += bean.Size;
						bean.Status = DownloadStatus.AlreadyDownloaded;
						return;				
					}
				}
				File.Delete(bean.LocalPath);
			}
		}

		/// <summary>
		/// Runs after Download; a file whose CRC does not match is deleted and the bean status is
		/// set to failed.
		/// </summary>
		public void CacheAfterFiles(FileToDownloadBean bean)
		{
			if(!needCheckCRC && (!bean.ServerPath.Trim().ToUpper().StartsWith("HTTPS")))

			{
				return;
			}
			
			if(Finished) return;
			//verify if the downloaded file has the same CRC with the info 
			//of the PackageInfoDataBaseXML.xml file, if it's false we delete the file downloaded
			if(!string.IsNullOrEmpty(bean.CRC) && File.Exists(bean.LocalPath))
			{
				String localCrc = CrcGenerator.GetCrc(bean.LocalPath);
				if(!StringUtilities.Compare(bean.CRC, localCrc, true))
				{
					File.Delete(bean.LocalPath);
					bean.Status = DownloadStatus.Failed;
					Logger.Information("the File " + bean.LocalPath + " was deleted after being downloaded because didn't matched with the CRC reveived from the local repository");
				}
			}
		}

		public void Download(FileToDownloadBean bean)
		{
			long prevdownloaded = 0;
			FileStream outFiles = null;
			FileStream inFile = null;

			BinaryWriter outWriter= null;
			BinaryReader inReader = null;

			// We have already downloaded the file. We can skip the process :)
			if(bean.Status == DownloadStatus.AlreadyDownloaded) return;

			try
			{
				//Making sure the connection is built before downloading the file
				//reconnect needed for Vista, since there is a problem with previous connections, or we need to change between normal user credentials and admin credentials
				// In any case, we can disconnect first and reconnect :)
				if(!Directory.Exists(Path.GetDirectoryName(bean.ServerPath)))
				{
					unc.Disconnect();
					logger.Information("Starting to connect to: " + bean.ServerPath);
					unc.Connect(Path.GetDirectoryName(bean.ServerPath));
				}

				if(!File.Exists(bean.ServerPath))
				{
					throw new Exception("the file does not exist int the server path");
				}

				if(!Directory.Exists(Path.GetDirectoryName(bean.LocalPath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(bean.LocalPath));
				}


				// CreateNew throws if the file exists; CacheFiles is what removes any stale copy
				// beforehand.
				outFiles = new FileStream(bean.LocalPath, FileMode.CreateNew);
				outWriter = new BinaryWriter(outFiles);					
				inFile = new FileStream(bean.ServerPath,FileMode.Open, FileAccess.Read);
				inReader = new BinaryReader(inFile);

				byte[] bits = inReader.ReadBytes(BlockSize);

				// Returning on cancel leaves a partly written local file; the finally block still
				// closes the streams.
				if(Finished) return;

				while (bits.Length > 0)
				{
					outWriter.Write(bits);
					DownloadedBytes += bits.Length;
					prevdownloaded += bits.Length;

					ReturnDownloadedSize(prevdownloaded);

					bits = inReader.ReadBytes(BlockSize);

					if(Finished) return;
				}

				logger.Information("the File to download is completed: " + bean.ServerPath);
				
			}
			catch(Exception e)
			{
				logger.Error("the file did not download, some error were found", e);
				bean.Status = DownloadStatus.Failed;
			}
			finally
			{
				if(outWriter != null) outWriter.Close();				
				if(inFile != null) inFile.Close();
				if(outFiles != null)outFiles.Close();
				if(inReader != null) inReader.Close();
			}
		}

		public void Cancel()
		{
			finished = true;
			if(Logger != null)
			{
				Logger.Information("the downloader process was cancelled for the user");
			}

		}

		/// <summary>
		/// Replaces the list with a sorted ArrayList copy; the caller's original list is left
		/// unsorted.
		/// </summary>
		public void SortList()
		{
			if(FileToDownloadBeanList.Count <= 1)
				return;

			ArrayList mine = new ArrayList(FileToDownloadBeanList);		   

			IComparer myComparer = new myReverserClass();
			mine.Sort (myComparer);	
			FileToDownloadBeanList = mine;

			Logger.Information("the list was satisfactorily ordered");
		}

		/// <summary>
		/// Downloads a single bean and clears any earlier cancel first; a null bean does nothing.
		/// </summary>
		public void GeneralDownload(FileToDownloadBean bean, downloadingDelegate downDelegate)
		{
			if(bean != null)
			{
				FileToDownloadBean[] arr = new FileToDownloadBean[1];
				arr[0] = bean;
				this.FileToDownloadBeanList = arr;

				this.downDelegate = downDelegate;
				Reset();
				StartDownLoader();
			}
		}

		private void Reset()
		{
			finished = false;
			TotalBytes = 0;
			DownloadedBytes = 0;
		}

		public void StartDownLoader()
		{
			FileToDownloadBean bean = null;
			try
			{
				//Start of the cicle for obtain every fils
				SortList();

				SetTotalSize();
				if(Finished)
					return;
				
				for(int i=0; i<filetodownloadbeanlist.Count; i++)
				{
					try
					{
						bean = (FileToDownloadBean) filetodownloadbeanlist[i];
						CacheFiles(bean);
						
						if(Finished)
							return;


						Download(bean);

						if(Finished)
							return;
						
						CacheAfterFiles(bean);
						
						if(Finished)
							return;
						
					}
					catch(Exception e)
					{
						Logger.Error("Some errors were found in this package " + bean.ServerPath, e);
						bean.Status = DownloadStatus.Failed;
					}
				}
			}
			catch(Exception e)
			{
				Logger.Error("Some errors were found during the downloader process and it was cancelled",e);
				// throw e resets the stack trace to this line.
				throw e;
			}
			finally
			{
				// Runs on every exit path, including cancel and error, so unc must be set before
				// the downloader starts.
				unc.Disconnect();
			}

			Logger.Information("the Downloader process was finished without problems");
			
		}
	}
}
