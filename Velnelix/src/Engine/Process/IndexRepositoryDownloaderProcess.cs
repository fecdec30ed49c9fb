namespace Velnelix.Engine.Process
{
	/// <summary>
	/// Copies the files the session state names from a repository folder, local or on a network
	/// share, instead of the content server. The same GenerateDownloader does it: a server path
	/// that is not an http(s) address goes to its repository downloader, which connects to the
	/// folder through the UNC authenticator and checks the CRC of what it copied.
	/// </summary>
	public class IndexRepositoryDownloaderProcess : HttpsFileDownloaderProcess
	{
		private const string PROCESS_NAME = "IndexRepositoryDownloaderProcess";

		public IndexRepositoryDownloaderProcess()
		{
		}

		public override string processName
		{
			get
			{
				return PROCESS_NAME;
			}
		}
	}
}
