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
        /// The updater client checks its own and the service's version and updates the clients of
        /// the given configs; the number the AccessController passes as <see cref="Update"/>
        /// </summary>
        RunAll = Update,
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
        /// The updater client updates itself and restarts the service only; no config is passed. The
        /// number the service passes as <see cref="ServiceUpdate"/>
        /// </summary>
        SelfUpdateOnly = ServiceUpdate,
        /// <summary>
        /// The updater client is used as Service only e.g. to download software packages progress independent.
        /// </summary>
        ServiceOnly = 4,
        /// <summary>
        /// The updater client updates the clients of the given configs without checking its own or the
        /// service's version
        /// </summary>
        ClientUpdateOnly = 5,
        /// <summary>
        /// The updater client updates the service only
        /// </summary>
        ServiceUpdateOnly = 6,
        /// <summary>
        /// The updater client runs in console mode and checks the given config for a new version
        /// </summary>
        StartInConsoleMode_CheckNew = 7
    }
}
