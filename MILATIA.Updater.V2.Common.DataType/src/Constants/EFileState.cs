namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// State of one file in an update run. The client logic and the service logic name the two
    /// failures differently; each pair is one value.
    /// </summary>
    public enum EFileState
    {
        None = 0,
        Downloaded = 1,
        Copied = 2,
        /// <summary>
        /// The file could not be downloaded or unzipped.
        /// </summary>
        DownloadError = 3,
        Failed = DownloadError,
        /// <summary>
        /// The file could not be copied into the install folder and was left as it was.
        /// </summary>
        CopyError = 4,
        CopyIgnoringLater = CopyError
    }
}
