/*
 * Holds the description of one remote file to fetch: its server URL, local destination, download
 * status, size, checksum string and repository location. Values are set through plain properties
 * with no checks. ToString renders them on one line for logging, and Main prints an instance
 * before and after filling it.
 */
using System;

namespace Telrevex.FileDownloader
{
	/// <summary>
	/// This class stores parameters that contains information about a remote file. This information is: URL, Local path,
	/// status of the downloaded file, size and crc
	/// </summary>
	public class FileToDownloadBean
	{
		private string serverPath;
        private string localPath;
        private DownloadStatus status;
        private string crc;
        private long size;
        /// <summary>
        /// Starts as an empty string, unlike the other reference fields, which stay null until set.
        /// </summary>
        private string repositoryLocation = string.Empty;

        public FileToDownloadBean()
        {
		
        }

        public string ServerPath
        {
            get { return serverPath;}
            set { serverPath=value;}
        }
        public string LocalPath
        {
            get {return localPath;}
            set {localPath=value;}

        }
        public DownloadStatus Status
        {
            get {return status;}
            set {status=value;}

        }
        public string CRC
        {
            get {return crc;}
            set {crc=value;}
        }

        public long Size
        {
            get {return size;}
            set {size=value;}
        }

        public string RepositoryLocation
        {
            get { return repositoryLocation; }
            set { repositoryLocation = value; }
        }

        /// <summary>
        /// Returns a string representing the instance
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
        // Null fields show as empty text after their labels. Size prints 0 and Status prints the
        // enum's zero value until they are assigned.
        return ( "URL: " + ServerPath + " , Local destination: " + LocalPath+ " , Size: " + Size+ " , CRC: " + CRC +" , Status: " + Status);
        }

        /// <summary>
        /// Prints the same instance three times: empty, after the two paths are set, and after
        /// size, checksum and status are set.
        /// </summary>
        public static void Main()
        {
            FileToDownloadBean fileBean = new FileToDownloadBean();
            //1
            Console.WriteLine(fileBean);
            fileBean.ServerPath = "https://updates.example/support/network/1tre622.xml";
            fileBean.LocalPath = @"c:\test\1tre622\1tre622.xml";
            //2
            Console.WriteLine(fileBean);
            fileBean.Size = 12387982;
            fileBean.CRC = "981728391737683279873981739817";
            fileBean.Status = DownloadStatus.Downloaded;
            Console.WriteLine(fileBean);
        }
	
	}
}
