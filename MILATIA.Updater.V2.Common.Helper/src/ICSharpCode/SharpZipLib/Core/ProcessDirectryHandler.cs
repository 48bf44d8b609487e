namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// Delegate invokled when a directory is processed.
    /// </summary>
    public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
}
