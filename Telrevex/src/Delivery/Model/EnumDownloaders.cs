namespace Telrevex.Delivery.Model
{
	/// <summary>
	/// Where the engine downloads packages from: the content server over HTTP(S), or a
	/// repository folder through the index-repository downloader.
	/// </summary>
	public enum EnumDownloaders
	{
		HTTPS,
		INDEX_REPOSITORY
	}
}
