/*
 * Contract for a single-file downloader that is set up through setters (target file, connection
 * settings, headers, method, redirects, certificates, block size and timeout), then started with
 * StartDownload or cancelled with CancelDownload; it exposes byte counts and a response status.
 */
using System;
using Telrevex.ConnectionSettings;

namespace Telrevex.FileDownloader
{
  public enum DownloadStatus{Downloaded,Failed,AlreadyDownloaded}

  public interface IFileDownloader
  {
    void AddHeader(String header, String val);
    String GetHeader(String headerKey);

    void StartDownload();
    void CancelDownload();
    ConnectionSettingsBean connectionSettingsBean{set;}
    FileToDownloadBean fileToDownloadBean{set;}

    void SetDownloadDelegate(downloadingDelegate downDelegate); 
    int ResponseStatus { get; set; }
    bool AllowRedirect { set; }
    bool WriteResponseErrorStream { set; }
    string Request { set; }
    string Method { set; }
    long TotalBytes { get; set; }
    long DownloadedBytes { get;}
    string[] Certificates { set; }
    int MaxRedirects { set; }
    int BlockSize { set; }
    Telrevex.Log.ILogger Logger { get; set; }
    int TimeOut { get; set; }
  }
}
