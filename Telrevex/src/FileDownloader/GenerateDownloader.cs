using System;
using System.Web;
using Telrevex.ConnectionSettings;
using Telrevex.Log;
using Telrevex.UNC_Authenticator;

namespace Telrevex.FileDownloader
{
  public class GenerateDownloader:IGeneralDownloader
  {
    protected HttpsFileDownloader httpsDownloader = null;
    protected IndexRepositoryDownloader localDownloader = null;

    protected HttpsFileDownloader HttpsDownloader
    {
      get
      {
        if (this.httpsDownloader == null)
        {
          this.httpsDownloader = new HttpsFileDownloader();
        }
        return this.httpsDownloader;
      }
    }

    protected IndexRepositoryDownloader LocalDownloader
    {
      get
      {
        if (this.localDownloader == null)
        {
          // needCheckCRC is read only on the first access, so the local downloader keeps the value
          // the constructor set.
          this.localDownloader = new IndexRepositoryDownloader(this.needCheckCRC);
        }
        return this.localDownloader;
      }
    }

    private DOWNLOAD_STATES down_state = DOWNLOAD_STATES.IDLE;
    private bool needCheckCRC = true;

    public GenerateDownloader(bool checkLocalCRC)
    {
      this.needCheckCRC = checkLocalCRC;
    }

    public bool Initialize(IConnectionSettings isetting, ILogger logger, string[] pkgDomains, string httpsBlockSize, string httpsRetryLimit, string httpsRetryWaitTime, string httpsAgent, string localBlockSize, IUncAuthenticator iunc)
    {
      // Settings are applied in order, and Int32.Parse throws on a null or non-numeric string,
      // which skips every later assignment; for example, httpsRetryLimit = "abc" leaves
      // RetryLimit, RetryWaitTime, the agent, both loggers, the authenticator and the local block
      // size unset.
      try
      {
        this.HttpsDownloader.ConnectionSettingsHandler = isetting;
        this.HttpsDownloader.Certificates = pkgDomains;
        this.HttpsDownloader.BlockSize = Int32.Parse(httpsBlockSize);
        this.HttpsDownloader.RetryLimit = Int32.Parse(httpsRetryLimit);
        this.HttpsDownloader.RetryWaitTime = Int32.Parse(httpsRetryWaitTime);

        // A null or empty agent leaves the downloader's own user agent in place.
        if (httpsAgent != null && httpsAgent.Length > 0)
        {
          this.HttpsDownloader.UserAgent = httpsAgent;
        }

        this.HttpsDownloader.Logger = logger;

        this.LocalDownloader.Logger = logger;
        this.LocalDownloader.Authenticator = iunc;
        // The local block size is optional, unlike the HTTPS numbers, which are always parsed.
        if (localBlockSize != null && localBlockSize.Length > 0)
        {
          this.LocalDownloader.BlockSize = Int32.Parse(localBlockSize);
        }
      }
      catch (Exception e)
      {
        logger.Error("An error ocurred while getting values from the Environment Manager. The default values will be used for the downloads", e);
        return false;
      }

      return true;
    }

    protected void BeginHttpsDownload()
    {
      lock(this)
      {
        this.down_state = DOWNLOAD_STATES.HTTPS_DOWNLOADING;
      }
    }

    protected void BeginLocalDownload()
    {
      lock (this)
      {
        this.down_state = DOWNLOAD_STATES.LOCAL_DOWNLOADING;
      }
    }

    protected void LeaveDownload()
    {
      lock (this)
      {
        this.down_state = DOWNLOAD_STATES.IDLE;
      }
    }

    public bool Download(FileToDownloadBean bean)
    {
      // Passes null as the progress delegate.
      return Download(bean,null);
    }

    public bool Download(FileToDownloadBean bean, downloadingDelegate downDelegate)
    {
      // A null bean returns false without changing the state.
      if (bean == null)
      {
        return false;
      }
  
      if (bean.ServerPath.ToUpper().StartsWith("HTTP://") || bean.ServerPath.ToUpper().StartsWith("HTTPS://"))
      {
        this.BeginHttpsDownload();

        this.HttpsDownloader.GeneralDownload(bean, downDelegate);

        this.LeaveDownload();
      }
      else
      {
        this.BeginLocalDownload();

        this.LocalDownloader.GeneralDownload(bean, downDelegate);

        this.LeaveDownload();        
      }

      // True only means a non-null bean was handed to a worker; the worker's outcome is not passed
      // back.
      return true;
    }

    public void Stop()
    {
      // While IDLE this does nothing, and because Download holds no lock during the transfer
      // itself, Stop can run while a download is in progress.
      lock (this)
      {
        switch (this.down_state)
        {
          case DOWNLOAD_STATES.HTTPS_DOWNLOADING:
            this.HttpsDownloader.Cancel();
            break;
          case DOWNLOAD_STATES.LOCAL_DOWNLOADING:
            this.LocalDownloader.Cancel();
            break;

        }
      }


    }

    private enum DOWNLOAD_STATES
    {IDLE, HTTPS_DOWNLOADING, LOCAL_DOWNLOADING};
}
}
