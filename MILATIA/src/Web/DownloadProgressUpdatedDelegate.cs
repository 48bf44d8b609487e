namespace MILATIA.Web
	{
	/// <summary>
	/// Provides progress update events on file downloading
	/// </summary>
	/// <param name="downloadedData">The amount of data downloaded so far.</param>
	/// <param name="downloadSize">The total size of the download.</param>
	public delegate void DownloadProgressUpdatedDelegate(long downloadedData, long downloadSize);
	}
