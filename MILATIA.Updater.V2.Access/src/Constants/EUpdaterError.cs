namespace MILATIA.Updater.V2.Access.Constants
{
    /// <summary>
    /// All possible errors that could be thrown by the UpdaterAccess
    /// </summary>
    public enum EUpdaterError
    {
        /// <summary>
        /// The installation check never raises None; it uses only the three other codes.
        /// </summary>
        None = 0,
        UpdaterClientExeNotFound = 1,
        UpdaterRegistryPathMissing = 2,
        UpdaterRegistryKeyEmpty = 3
    }
}
