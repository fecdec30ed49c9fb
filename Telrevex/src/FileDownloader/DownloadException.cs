/*
 * Exception type that HttpsFileDownloader throws when its file list is null and rethrows unchanged
 * when a download step raises it, which stops the whole run.
 */
using System;

namespace Telrevex.FileDownloader
{
    /// <summary>
    ///  Exception representing exception during downloading.
    /// </summary>
    public class DownloadException : Exception
    {
        public DownloadException()
        {
        }

        public DownloadException(string msg)
            : base(msg)
        {
        }

        public DownloadException(string msg, Exception inner) :
            base(msg, inner)
        {
        }
    }
}
