namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// Delegate invoked when a directory failure is detected by a <see cref="FileSystemScanner"></see>.
    /// </summary>
    public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);
}
