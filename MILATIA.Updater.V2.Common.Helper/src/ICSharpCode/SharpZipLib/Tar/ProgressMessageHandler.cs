namespace ICSharpCode.SharpZipLib.Tar
{
    /// <summary>
    /// Delegate invoked during processing of a tar archive.
    /// </summary>
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
