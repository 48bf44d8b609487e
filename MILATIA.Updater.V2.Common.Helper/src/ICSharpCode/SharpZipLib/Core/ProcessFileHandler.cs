namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// Delegate invoked when a file is processed.
    /// </summary>
    public delegate void ProcessFileHandler(object sender, ScanEventArgs e);

    /// <summary>
    /// Delegate invoked when a file has been completely processed.
    /// </summary>
	public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
}
