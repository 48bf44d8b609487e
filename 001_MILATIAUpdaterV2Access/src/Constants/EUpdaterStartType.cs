namespace MILATIA.Updater.V2.Access.Constants
{
    /// <summary>
    /// The type of <see cref="MILATIA.Updater.V2.Access.DataTypes.ClientConfig"/> passed to the sub application
    /// </summary>
    public enum EUpdaterStartType
    {
        /// <summary>
        /// The UpdaterClient will try to attach to an existing host application to show the popups
        /// </summary>
        Update = 1,
        /// <summary>
        /// The UpdaterClient will close itself if the host application is already closed but the update should still
        /// be executed. This only works for sub applications. The main application passed to the UpdaterClient will be updated
        /// normally if called directly
        /// </summary>
        PrepareAsyncUpdate = 2,
        /// <summary>
        /// The updater client is started in the background only
        /// </summary>
        ServiceUpdate = 3,
        /// <summary>
        /// The updater client is used as Service only e.g. to download software packages progress independent.
        /// </summary>
        ServiceOnly = 4
    }
}
