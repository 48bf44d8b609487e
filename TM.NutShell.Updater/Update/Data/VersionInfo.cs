namespace TM.NutShell.Updater.Update.Data
{
    /// <summary>
    /// The installed version and the one the update server offers.
    /// </summary>
    public class VersionInfo
    {
        public string CurrentVersion { get; set; }

        public string NewVersion { get; set; }
    }
}
