/*
 * Downloads FileToDownloadBean entries over HTTP or HTTPS with CRC-based caching, retries and
 * progress reporting. StartDownloadProcess sets aside beans whose CRC repeats an earlier one and
 * sizes the rest with HEAD requests. It skips any bean whose local copy CacheFile accepts,
 * downloads the others through an IFileDownloader built from the connection settings, and finally
 * copies the duplicates from the first copy. The fields totalBytes, downloadedBytes,
 * currentDownloader and finished are read by Progress and DownloadedBytes, and set by Cancel, from
 * other threads during a run. Logger and ConnectionSettingsHandler must be set before a run.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Telrevex.ConnectionSettings;
using Telrevex.Log;
using Telrevex.Util;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.FileDownloader
{
    /// <summary>
    /// This is the public interface that will be used to perform any http connection.
    /// </summary>
    public class HttpsFileDownloader
    {
        /// <summary>
        /// Multiplier that turns retryWaitTime seconds into the milliseconds Thread.Sleep takes;
        /// the default wait of 5 gives 5000 ms.
        /// </summary>
        private const int MINUTE = 1000;

        private const string GET_METHOD = "GET";
        private const string USER_AGENT = "User-Agent";
        private ILogger logger;
        private IList fileToDownloadBeanList;
        private int blockSize = 4096;
        /// <summary>
        /// Counts retries after the first attempt, so the default of 2 allows up to three requests
        /// per file before the file is marked Failed.
        /// </summary>
        private int retryLimit = 2;
        private int retryWaitTime = 5;
        /// <summary>
        /// Milliseconds passed to each GET connection; the default is five minutes.
        /// </summary>
        private int timeOut = 300000;
        private IConnectionSettings connectionSettings;
        private string[] certificates;
        /// <summary>
        /// Sum of the sizes of the beans left after de-duplication, computed by SetTotalBytes;
        /// duplicate beans never add to it.
        /// </summary>
        private long totalBytes;
        /// <summary>
        /// Bytes of finished, skipped or failed files. Bytes of the transfer in flight are added
        /// only by DownloadedBytes and Progress.
        /// </summary>
        private long downloadedBytes;
        private bool checkAvailableDiskSpace = true;
        private string userAgent;
        /// <summary>
        /// Set by Cancel and at the end of a completed run. Every stage returns early once it is
        /// true, and Progress then reports 100. Only Reset, reached through GeneralDownload, clears
        /// it, so a second StartDownloadProcess on the same instance returns at once.
        /// </summary>
        private bool finished;
        /// <summary>
        /// The downloader currently transferring, kept so Cancel can abort it and progress can
        /// include its partial bytes; it is null between files.
        /// </summary>
        private IFileDownloader currentDownloader;
        /// <summary>
        /// Handed to each GET connection through SetDownloadDelegate before that connection starts.
        /// </summary>
        private downloadingDelegate downDelegate;

        /// <summary>
        /// Constructor class 
        /// </summary>
        /// <param name="fileBeans">The fileBeans.</param>
        public HttpsFileDownloader(IList fileBeans)
        {
            fileToDownloadBeanList = fileBeans;
        }

        public HttpsFileDownloader()
        {

        }

        public int TimeOut
        {
            set { timeOut = value; }
            get { return timeOut; }
        }


        /// <summary>
        /// rearrange the file list according to the CRC order
        /// actually it just move the duplicated ele to another
        /// arrayList while putting the srcfile into the unique
        /// hashtable and unique arrayList
        /// </summary>
        /// <param name="fileToDownloadBeanList"></param>
        /// <param name="unique"></param>
        /// <param name="same"></param>
        /// <returns></returns>
        private IList RearrangeFileList(IList fileToDownloadBeanList, Hashtable unique, ArrayList same)
        {
            // Splits the list by CRC. The first bean for each non-empty CRC and every bean without
            // a CRC stay in the returned list, in input order; later beans with an already seen
            // CRC go to same. The unique table maps each CRC to the local path of its first bean.
            // For A and B sharing CRC X and C with none, the result is [A, C], same is [B] and
            // unique is {X: A's path}. A bean that throws, such as a null entry, is logged and
            // lands in neither list.
            ArrayList uniquelist = new ArrayList();
            FileToDownloadBean bean = null;

            for (int i = 0; i < fileToDownloadBeanList.Count; i++)
            {
                bean = (FileToDownloadBean)fileToDownloadBeanList[i];

                try
                {
                    // skip null crc, e.g. Profile.xml
                    if (bean.CRC != null && bean.CRC.Length > 0)
                    {
                        if (!unique.ContainsKey(bean.CRC))
                        {
                            //put it into unique list
                            uniquelist.Add(bean);
                            unique.Add(bean.CRC, bean.LocalPath);
                        }
                        else
                        {
                            //delay this duplicated element
                            same.Add(bean);
                        }
                    }
                    else
                    {
                        uniquelist.Add(bean);
                    }

                }
                catch (Exception e1)
                {
                    logger.Error(e1.Message, e1);
                }
            }

            return uniquelist;
        }

        /// <summary>
        /// Runs a synchronous download of one bean. It first replaces the current list, stores the
        /// progress delegate and clears the counters and the cancel flag. A null bean does nothing.
        /// </summary>
        public void GeneralDownload(FileToDownloadBean bean, downloadingDelegate downDelegate)
        {
            if (bean != null)
            {
                FileToDownloadBeanList = new FileToDownloadBean[] { bean };
                this.downDelegate = downDelegate;
                Reset();
                StartDownloadProcess();
            }
        }

        private void Reset()
        {
            finished = false;
            totalBytes = 0;
            downloadedBytes = 0;
        }

        /// <summary>
        /// Starts the download process.
        /// </summary>
        public void StartDownloadProcess()
        {
            // A null list is an error. An empty list returns without setting finished, so Progress
            // keeps reporting 0 for it.
            if (fileToDownloadBeanList == null)
            {
                DownloadException e = new DownloadException("The list of files to download is null");
                Logger.Error(e.Message, e);
                throw e;
            }

            if (fileToDownloadBeanList.Count == 0)
            {
                return;
            }

            // ServicePointManager.CertificatePolicy and CertificateValidator.certificates are
            // static, so this setting applies to every request in the process, not just to this
            // instance.
            if (Certificates != null)
            {
                CertificateValidator.certificates = Certificates;
                ServicePointManager.CertificatePolicy = new CertificateValidator();
            }

            if (finished)
                return;

            Hashtable uniquehash = new Hashtable();

            ArrayList same = new ArrayList();

            // From here on the field holds only the de-duplicated beans, so FileToDownloadBeanList
            // returns the shortened list after a run.
            fileToDownloadBeanList = RearrangeFileList(fileToDownloadBeanList, uniquehash, same);

            // May mark beans Failed when their size cannot be read, and throws NotEnoughDiskSpace
            // before any transfer starts.
            SetTotalBytes(fileToDownloadBeanList);

            if (finished)
                return;

            for (int i = 0; i < fileToDownloadBeanList.Count && !finished; i++)
            {
                FileToDownloadBean fileBean = (FileToDownloadBean)fileToDownloadBeanList[i];

                //if the file was not previously successfully downloaded is possible to already be in the client system
                if (fileBean.Status != DownloadStatus.Failed)
                {
                    try
                    {
                        if (finished) return;

                        // A bean already marked Failed, for example by SetTotalBytes, skips this
                        // check. A matching local copy makes the bean AlreadyDownloaded; a
                        // mismatching copy is deleted by CacheFile and the bean goes on to be
                        // downloaded.
                        if (CacheFile(fileBean) == true)
                        {
                            fileBean.Status = DownloadStatus.AlreadyDownloaded;
                        }

                        if (finished) return;
                    }
                    catch (System.Exception e1)
                    {
                        Logger.Error(e1.Message, e1);
                    }
                }

                //if the cache really existed without CRC->
                if (fileBean.Status == DownloadStatus.AlreadyDownloaded || fileBean.Status == DownloadStatus.Failed)
                {
                    // Skipped and failed files still count their Size as done, so the ratio in
                    // Progress can reach 1. A bean that SetTotalBytes could not size adds 0,
                    // because its Size stayed 0.
                    downloadedBytes += fileBean.Size;
                    if (finished) return;
                    continue;
                }

                try
                {
                    // Each file gets connection settings for its own URL and a fresh downloader
                    // from the factory. The downloader is configured once here and reused for
                    // every attempt in the loop below.
                    ConnectionSettingsBean conSettingsBean = connectionSettings.GetConnectionForURL(fileBean.ServerPath);
                    IFileDownloader connection = FactoryFileDownloader.GetInstance(conSettingsBean);
                    connection.connectionSettingsBean = conSettingsBean;
                    connection.AllowRedirect = true;
                    connection.fileToDownloadBean = fileBean;
                    connection.Certificates = certificates;
                    connection.BlockSize = blockSize;
                    connection.TimeOut = timeOut;
                    Logger.Information("Download Time Out Value is " + timeOut + " milliseconds.");
                    Logger.Information("Https unique identifier: User-Agent," + userAgent);
                    if (userAgent != null)
                    {
                        connection.AddHeader(USER_AGENT, userAgent);
                    }
                    connection.Logger = Logger;
                    connection.WriteResponseErrorStream = false;
                    connection.Method = GET_METHOD;

                    // With retryLimit 2, a 503 on each attempt makes retryCount 1 and then 2, with
                    // a pause after each; the third failure makes it 3, marks the bean Failed and
                    // ends the loop after three requests.
                    int retryCount = 0;
                    bool success = false;

                    do
                    {
                        if (finished) return;
                        // Published before StartDownload so that Cancel and Progress on other
                        // threads see the transfer while it runs.
                        currentDownloader = connection;
                        connection.SetDownloadDelegate(downDelegate);

                        //it is possible to cancel this process because the file is several GB.
                        connection.StartDownload();

                        if (finished) return;

                        // Statuses 200, 201, 204, 205 and 206 count as success. Statuses 403, 404
                        // and 410 fail the file at once. Any other status is retried.
                        switch ((HttpStatusCode)connection.ResponseStatus)
                        {
                            case HttpStatusCode.OK:
                            case HttpStatusCode.Created:
                            case HttpStatusCode.NoContent:
                            case HttpStatusCode.ResetContent:
                            case HttpStatusCode.PartialContent:
                                {
                                    //acceptable status from server
                                    currentDownloader = null;
                                    success = true;
                                    fileBean.Status = DownloadStatus.Downloaded;
                                    Logger.Information("Download finished succesfully with code: " + (HttpStatusCode)connection.ResponseStatus);
                                    break;
                                }
                            case HttpStatusCode.Forbidden:
                            case HttpStatusCode.NotFound:
                            case HttpStatusCode.Gone:
                                {
                                    //uncoverable error
                                    currentDownloader = null;
                                    // Pushing retryCount past retryLimit ends the do-while without
                                    // waiting.
                                    retryCount = retryLimit + 1;
                                    fileBean.Status = DownloadStatus.Failed;
                                    Logger.Information("Download failed because the file " + fileBean.ServerPath + " can't be retrieved from the server. Error: " + (HttpStatusCode)connection.ResponseStatus);
                                    break;
                                }
                            default:
                                {
                                    //recoverable error
                                    retryCount++;
                                    if (retryCount <= retryLimit)
                                    {
                                        Logger.Information("Failed request in attempt #" + (retryCount - 1) + ", wait for " + retryWaitTime + " seconds.");
                                        Thread.Sleep(retryWaitTime * MINUTE);
                                    }
                                    else
                                    {
                                        fileBean.Status = DownloadStatus.Failed;
                                    }
                                    break;
                                }
                        }
                        if (success)
                        {
                            //Check if the file is already cached despite it was previously downloaded!!

                            if (finished) return;

                            // After a successful transfer, a bean with a CRC is checked again
                            // through CacheFile. If the check returns false the bean becomes
                            // Failed, and on a hash mismatch CacheFile has already deleted the new
                            // file. Either way the loop ends because success is true.
                            if (fileBean.CRC != null)
                                if (CacheFile(fileBean) == false)
                                {
                                    fileBean.Status = DownloadStatus.Failed;
                                    Logger.Information(fileBean.LocalPath + " was deleted after being downloaded because didn't matched with the CRC reveived from Quest");
                                }

                            if (finished) return;
                        }
                    } while (retryCount <= retryLimit && success == false && finished == false);
                    // The file's full Size is counted whether it succeeded or failed, and
                    // currentDownloader is cleared under the same lock.
                    lock (this)
                    {
                        //The file is downloaded, not a real solution but guarantees that the download will have the status
                        //not completed in worst-case scenario.
                        downloadedBytes += fileBean.Size;
                        currentDownloader = null;
                    }
                }
                catch (System.Exception e)
                {

                    // Connection, proxy, certificate and download exceptions stop the whole run
                    // and leave finished false. ConnectException is rebuilt from its message
                    // alone, so its inner exception is not carried. Any other exception only fails
                    // this file, and the loop moves on to the next one.
                    if (e is ConnectException)
                    {
                        throw new ConnectException(e.Message);
                    }
                    else if (e is DownloadException)
                    {
                        throw e as DownloadException;
                    }
                    else if (e is ProxyAuthenticationException || e is ProxyAuthenticationCanceledException)
                    {
                        throw e;
                    }
                    else if (e is SocksConnectionException || e is ProxyConnectionException || e is CertificateValidationException)
                    {
                        throw e;
                    }

                    downloadedBytes += fileBean.Size;
                    fileBean.Status = DownloadStatus.Failed;

                    Logger.Error("An exception ocurred while downloading " + fileBean.ServerPath
                            + "\n\tStatus set to FAILED", e);
                }
            }

            //for any left same files, copy it from the local same file
            for (int index = 0; index < same.Count; index++)
            {
                // Each duplicate is copied from the local path of the first bean with its CRC, and
                // only when its own destination does not exist yet. A copy that throws, for
                // instance because that source failed to download, is logged and skipped.
                // Duplicate beans keep their original status.
                FileToDownloadBean bean = (FileToDownloadBean)same[index];

                if (uniquehash.ContainsKey(bean.CRC))
                {
                    //find the src file from hashtable
                    string src = (string)uniquehash[bean.CRC];
                    string dest = bean.LocalPath;

                    if (!File.Exists(dest))
                    {
                        try
                        {
                            File.Copy(src, dest, true);
                        }
                        catch (Exception e1)
                        {
                            logger.Error(e1.Message, e1);
                            continue;
                        }
                        logger.Information("copy file from: " + src + " To: " + dest);

                    }
                }
            }

            // Marks the run complete, which makes Progress return 100 and makes later runs on this
            // instance return immediately.
            finished = true;
        }

        /// <summary>
        /// cancel all download process
        /// </summary>
        /// 
        public void Cancel()
        {
            // Set before the transfer is aborted, so that when StartDownload returns, the check
            // right after it leaves the run instead of reading the aborted response status.
            finished = true;
            if (currentDownloader != null)
            {
                currentDownloader.CancelDownload();
            }
        }

        public bool IsCancelled
        {
            get { return finished; }
        }

        /// <summary>
        /// Sets the total bytes.
        /// </summary>
        /// <param name="beans">The beans.</param>
        private void SetTotalBytes(IList beans)
        {
            // Beans with a Size of 0 are sized through a HEAD request. A result of 0 or less,
            // including the -1 that GetFileSize returns on failure, marks the bean Failed and adds
            // nothing. A known size is stored on the bean and added to the total.
            for (int i = 0; i < beans.Count; i++)
            {
                if (finished) break;
                if (((FileToDownloadBean)beans[i]).Size == 0)
                {
                    long size = GetFileSize(((FileToDownloadBean)beans[i]).ServerPath);
                    if (size <= 0)
                    {
                        ((FileToDownloadBean)beans[i]).Status = DownloadStatus.Failed;
                    }
                    else
                    {
                        ((FileToDownloadBean)beans[i]).Size = size;
                        totalBytes += size;
                    }
                }
                else
                {
                    totalBytes += ((FileToDownloadBean)beans[i]).Size;
                }
            }
            if (checkAvailableDiskSpace && totalBytes > 0 && beans.Count > 0)
            {
                string path = ((FileToDownloadBean)beans[0]).LocalPath;
                // The drive root is the first bean's LocalPath up to and including the volume
                // separator, so "c:/test/a.exe" gives "c:". Only that drive is checked, and the
                // check fails when the total equals or exceeds the free space.
                string driveRoot = path.Substring(0, path.IndexOf(System.IO.Path.VolumeSeparatorChar) + 1);
                if (totalBytes >= DiskUtilities.AvailableDiskSpace(driveRoot))
                {
                    throw new NotEnoughDiskSpace("Insufficient disk space");
                }
            }
            logger.Information("Total amount of bytes to download: " + totalBytes);
        }

        /// <summary>
        /// Sends a HEAD request through a downloader set up like the GET connections, without
        /// BlockSize or TimeOut. It returns the parsed Content-Length, or -1 when the header is
        /// missing, a WebException occurs or the header does not parse as a long. Proxy connection
        /// failures are rethrown as ConnectException. Connection, download, proxy authentication
        /// and certificate exceptions propagate, which stops SetTotalBytes and the run.
        /// </summary>
        public long GetFileSize(String url)
        {
            ConnectionSettingsBean connectionSettingsBean = null;
            try
            {
                FileToDownloadBean fileToDownloadBean = new FileToDownloadBean();
                fileToDownloadBean.ServerPath = url;
                connectionSettingsBean = connectionSettings.GetConnectionForURL(url);
                IFileDownloader connection = FactoryFileDownloader.GetInstance(connectionSettingsBean);
                fileToDownloadBean.LocalPath = "";

                connection.connectionSettingsBean = connectionSettingsBean;
                connection.Certificates = Certificates;
                connection.fileToDownloadBean = fileToDownloadBean;
                connection.AllowRedirect = true;
                connection.Method = "HEAD";
                connection.WriteResponseErrorStream = false;
                Logger.Information("Https unique identifier: User-Agent," + userAgent);
                if (userAgent != null)
                {
                    connection.AddHeader(USER_AGENT, userAgent);
                }
                connection.Logger = Logger;
                connection.StartDownload();

                string stringLength = connection.GetHeader("Content-Length");
                if (stringLength != null)
                {
                    return long.Parse(stringLength);
                }
                else
                {
                    return -1;
                }
            }
            catch (WebException wex)
            {
                logger.Information(wex.Status + ", " + (int)wex.Status);
                return -1;
            }
            catch (System.Exception e)
            {
                if (e is ProxyConnectionException)
                {
                    throw new ConnectException(e.Message);
                }
                else if (e is ConnectException)
                {
                    throw e as ConnectException;
                }
                else if (e is DownloadException)
                {
                    throw e as DownloadException;
                }
                else if (e is ProxyAuthenticationException || e is ProxyAuthenticationCanceledException || e is CertificateValidationException)
                {
                    throw e;
                }
                logger.Error("An exception ocurred while getting the Content-Length header for " + url, e);
                return -1;
            }
        }

        /// <summary>
        /// Returns true when the URL parses and StringUtilities.Compare finds its scheme equal to
        /// https; URLs that cannot be parsed are logged and give false.
        /// </summary>
        private bool IsHttpsProtocol(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (!StringUtilities.Compare(uri.Scheme, Uri.UriSchemeHttps, true))
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Invalid url: " + url, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is file cached] [the specified file bean].
        /// </summary>
        /// <param name="fileBean">The file bean.</param>
        /// <returns></returns>
        private bool CacheFile(FileToDownloadBean fileBean)
        {
            // Returns true only when the bean has a CRC, the local file exists and its hash
            // matches. A mismatch deletes the local file and returns false. A missing file or a
            // missing CRC returns false without touching the disk.
            FileInfo localFile = new FileInfo(fileBean.LocalPath);
            if (fileBean.CRC != null && fileBean.CRC != "")
            {
                if (localFile.Exists)
                {
                    string calculateMD5 = string.Empty;
                    string calculatedCrc = string.Empty;

                    // The MD5 CRC is used for any file and CRC is used just for xml files to maintain backward compatibility
                    if (string.CompareOrdinal(localFile.Extension.ToUpper(), ".XML") == 0)
                    {
                        // The extension is upper-cased first, so .xml and .Xml both take this
                        // branch. These files get both a SHA-256 hash and a GetCrc value, and a
                        // match on either is accepted; every other file is checked against GetCrc
                        // alone.
                        calculateMD5 = CrcGenerator.GetSHA256Hash(fileBean.LocalPath);
                        calculatedCrc = CrcGenerator.GetCrc(fileBean.LocalPath);
                    }
                    else
                    {
                        calculateMD5 = CrcGenerator.GetCrc(fileBean.LocalPath);
                    }

                    logger.Information(fileBean.LocalPath + " is already in the local file system with CRC->" + calculateMD5 + ", we will proceed to check the CRC against the current specified CRC for this download-> " + fileBean.CRC);

                    // The MD5 CRC is used for any file and CRC is used just for xml files to maintain backward compatibility
                    if (StringUtilities.Compare(calculateMD5, fileBean.CRC, true))
                    {
                        logger.Information(fileBean.LocalPath + " CRC matched with the local file CRC, this file won't be downloaded");
                        return true;
                    }
                    else if (string.CompareOrdinal(localFile.Extension.ToUpper(), ".XML") == 0 && StringUtilities.Compare(calculatedCrc, fileBean.CRC, true))
                    {
                        // Note: The extra condition for Bios update, in case the ISP has the missing MD5 dependency set but the ISP did not create the file with an updated MD5.
                        logger.Information(fileBean.LocalPath + " CRC matched with the local file CRC, this file won't be downloaded");
                        return true;
                    }
                    else
                    {
                        logger.Information(fileBean.LocalPath + " CRC " + fileBean.CRC + " didn't matched with the local file CRC" + calculateMD5 + ", this file will be downloaded and the current file in the client system will be deleted.");
                        // Deleting the stale copy makes the caller download a fresh one. After a
                        // download, this same path deletes a new file whose hash disagrees.
                        File.Delete(fileBean.LocalPath);
                    }
                }
            }
            else if (File.Exists(fileBean.LocalPath))
            {
                //do nothing
            }
            return false;
        }

        /// <summary>
        /// List of files to download.
        /// </summary>
        public IList FileToDownloadBeanList
        {
            set { fileToDownloadBeanList = value; }
            get { return fileToDownloadBeanList; }
        }

        /// <summary>
        /// The raw string array of the certificates.
        /// </summary>
        public string[] Certificates
        {
            set { certificates = value; }
            get { return certificates; }
        }

        /// <summary>
        /// Total amount of bytes to download.
        /// </summary>
        public long TotalBytes
        {
            get { return totalBytes; }
        }

        /// <summary>
        /// Total amount of bytes downloaded.
        /// </summary>
        public long DownloadedBytes
        {
            get
            {
                // Adds the in-flight bytes of the current transfer to the completed total, so this
                // value rises during a transfer.
                if (currentDownloader != null)
                {
                    return currentDownloader.DownloadedBytes + downloadedBytes;
                }
                else
                {
                    return downloadedBytes;
                }

            }
        }

        /// <summary>
        /// Amount of bytes to be downloaded.
        /// </summary>
        public long RemainingBytes
        {
            // Uses completed and skipped files only, so it drops in whole-file steps rather than
            // during a transfer.
            get { return totalBytes - downloadedBytes; }
        }

        public int Progress
        {
            get
            {
                // Percentage truncated to int. It is 100 once finished is set, including after
                // Cancel. Otherwise it is completed bytes plus in-flight bytes over totalBytes:
                // with 2000 total, 500 done and 500 in flight it returns 50. Any exception while
                // computing yields 0.
                try
                {
                    if (finished) return 100;
                    if (currentDownloader == null)
                    {
                        if (totalBytes == 0)
                            return 0;
                        else
                            return (int)(((double)downloadedBytes / (double)totalBytes) * 100);
                    }
                    else
                    {
                        if (downloadedBytes == 0 && currentDownloader == null)
                            return 0;

                        double p = ((double)(downloadedBytes + currentDownloader.DownloadedBytes) / (double)totalBytes) * 100;
                        return (int)p;
                    }
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The amount of bytes to be received at a managed connected.
        /// Default: 4096.
        /// </summary>
        public int BlockSize
        {
            // Passed to each GET connection as its BlockSize; the HEAD requests in GetFileSize do
            // not receive it.
            set { blockSize = value; }
        }

        /// <summary>
        /// Number of times to retry failed downloads due to
        /// failed connection to the http server or temporal network problems.
        /// </summary>
        public int RetryLimit
        {
            // Counts retries after the first request, so 0 gives exactly one request per file.
            // Only statuses outside the success group and outside 403, 404 and 410 are retried.
            set { retryLimit = value; }
        }
        /// <summary>
        ///  Amount of seconds before retrying a failed download.
        /// </summary>
        public int RetryWaitTime
        {
            // Seconds; multiplied by MINUTE before Thread.Sleep.
            set { retryWaitTime = value; }
        }

        public ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }

        /// <summary>
        /// Must be set before a run, because both GetFileSize and the download loop ask it for the
        /// settings of each URL.
        /// </summary>
        public IConnectionSettings ConnectionSettingsHandler
        {
            set { connectionSettings = value; }
        }

        /// <summary>
        /// If this option is false, the downloader doesn't check if there is enough disk space
        /// </summary>
        public bool CheckAvailableDiskSpace
        {
            // When true, SetTotalBytes throws NotEnoughDiskSpace if the total size reaches the
            // free space on the first bean's drive.
            set { checkAvailableDiskSpace = value; }
        }

        /// <summary>
        /// Sent as the User-Agent header on both HEAD and GET requests when it is not null.
        /// </summary>
        public string UserAgent
        {
            set { userAgent = value; }
        }

        /// <summary>
        /// Console demonstration: runs StartDownloadProcess for two sample beans on a worker thread
        /// while ProgressClass polls progress on this thread.
        /// </summary>
        public static void Main()
        {
            FileToDownloadBean fileBean = new FileToDownloadBean();
            fileBean.LocalPath = "c:/test/downloads/pack1.exe";
            fileBean.ServerPath = "https://localhost/pack1.exe";
            fileBean.CRC = "7256F21C1AFE0FAC766FC124D3D43CEFF986A045";
            fileBean.Size = 0;

            FileToDownloadBean fileBean2 = new FileToDownloadBean();
            fileBean2.LocalPath = "c:/test/downloads/java.zip";
            fileBean2.ServerPath = "https://localhost/java.zip";
            fileBean2.CRC = "BD889FC6F07E0D62AC0FF733F688B89B0CF94EEE";
            fileBean2.Size = 0;

            ArrayList fileBeans = new ArrayList();
            fileBeans.Add(fileBean);
            fileBeans.Add(fileBean2);

            string[] CERTIFICATES = new String[] { ".ibm.com", "localhost", ".evritra.com" };
            HttpsFileDownloader fileDownloader = new HttpsFileDownloader();
            fileDownloader.fileToDownloadBeanList = fileBeans;
            fileDownloader.Certificates = CERTIFICATES;
            fileDownloader.BlockSize = 1024;
            Thread downloaderThread = new Thread(fileDownloader.StartDownloadProcess);
            downloaderThread.Start();
            new ProgressClass(fileDownloader);
            return;
        }
    }

    internal class ProgressClass
    {
        /// <summary>
        /// Blocks, printing Progress every 500 ms until it reaches 100, which happens when finished
        /// is set or the byte ratio reaches 1. Byte counts are printed only when TotalBytes is not
        /// 0.
        /// </summary>
        public ProgressClass(HttpsFileDownloader downloader)
        {
            try
            {
                Console.WriteLine("Start: " + downloader.Progress);

                while (downloader.Progress < 100)
                {
                    Console.Write("Progress: " + downloader.Progress + "%. ");
                    if (downloader.TotalBytes != 0)
                        Console.Write(downloader.DownloadedBytes + " / " + downloader.TotalBytes);
                    Console.WriteLine();
                    Thread.Sleep(500);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + ", " + e.StackTrace);
                Console.ReadLine();
            }
            Console.WriteLine("Fuera del while");
            Console.ReadLine();
        }
    }
}
