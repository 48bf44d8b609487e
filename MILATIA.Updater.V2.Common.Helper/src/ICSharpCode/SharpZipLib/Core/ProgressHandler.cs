namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// Delegate invoked to report progress.
    /// </summary>
    public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
