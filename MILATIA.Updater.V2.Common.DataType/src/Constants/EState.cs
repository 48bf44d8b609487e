namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// Outcome shown for one file of an update run.
    /// </summary>
    public enum EState
    {
        None = 0,
        InProgress = 1,
        Finished = 2,
        Warning = 3,
        Error = 4
    }
}
