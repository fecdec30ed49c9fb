/*
 * Declares the progress callback, which takes a downloaded size as a long, and the contract of a
 * downloader that is initialized from string settings, downloads one bean per call and can be
 * stopped.
 */
using System.Web;
using Telrevex.ConnectionSettings;
using Telrevex.Log;
using Telrevex.UNC_Authenticator;

namespace Telrevex.FileDownloader
{
  public delegate void downloadingDelegate(long DownloadedSize);

  public interface IGeneralDownloader
  {
    bool Initialize(IConnectionSettings isetting, ILogger logger, string[] pkgDomains, string httpsBlockSize, string httpsRetryLimit, string httpsRetryWaitTime, string httpsAgent, string localBlockSize, IUncAuthenticator iunc);
    bool Download(FileToDownloadBean bean, downloadingDelegate downDelegate);
    bool Download(FileToDownloadBean bean);
    void Stop();
  }

}
