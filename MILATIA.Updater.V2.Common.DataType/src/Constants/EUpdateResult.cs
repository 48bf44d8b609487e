namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// Result of an update run. The client logic and the service logic name two of the results
    /// differently; each pair is one value.
    /// </summary>
    public enum EUpdateResult
    {
        Undefined = 0,
        /// <summary>
        /// Nothing was installed, e.g. a container that holds no application of its own.
        /// </summary>
        NoUpdate = 1,
        NoUpdateAvailable = 2,
        NothingToDo = 3,
        Successful = 4,
        Success = Successful,
        NotEnoughDiscSpace = 5,
        NoFreeSpait = NotEnoughDiscSpace,
        DataCorrupt = 6,
        CopyFailed = 7,
        RestoreBackupFailed = 8,
        InternalError = 9,
        NetworkError = 10,
        WebServiceError = 11,
        ProcessFinished = 12
    }
}
