namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// State of one application in an update run.
    /// </summary>
    public enum EUpdateState
    {
        None = 0,
        Created = 1,
        Downloading = 2,
        DownloadFailed = 3,
        Unzipping = 4,
        Updating = 5,
        Copying = 6,
        Deleting = 7,
        CleanUp = 8,
        InstallingThirdPartySoftware = 9,
        Installing = 10,
        Completed = 11,
        Finished = 12,
        Error = 13
    }
}
