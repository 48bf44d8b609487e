namespace TM.NutShell.Updater.Update.Data
{
    /// <summary>
    /// The application to update: its ids on the update server, its version and folder, and how it
    /// is started again after the update.
    /// </summary>
    public class ClientInfo
    {
        public string ApplicationId { get; set; }

        public string InternalApplicationId { get; set; }

        public string CurrentVersion { get; set; }

        public string InstallPath { get; set; }

        public string RestartExe { get; set; }

        public string RestartCommands { get; set; }

        public short LanguageId { get; set; }

        /// <summary>
        /// The application is closed for the update.
        /// </summary>
        public bool CloseApplication { get; set; }

        public bool ShowUI { get; set; }
    }
}
