namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Delegate invoked during <see cref="ZipFile.TestArchive(bool, TestStrategy, ZipTestResultHandler)">testing</see> if supplied.
    /// </summary>
    /// <remarks>
    /// If the message is non-null an error has occured.  If the message is null
    /// all tests were successful</remarks>
    public delegate void ZipTestResultHandler(TestStatus status, string message);
}
