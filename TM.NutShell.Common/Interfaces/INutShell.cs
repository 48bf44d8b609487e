using TM.NutShell.Common.Abstracts;

namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// The host program as its plug-in sees it.
    /// </summary>
    public interface INutShell
    {
        IApplicationManager ApplicationManager { get; set; }

        ResourceProviderBase ResourceProvider { get; set; }

        /// <summary>
        /// True when no other instance of the application with this id runs.
        /// </summary>
        bool IsFirstInstance(string applicationId);

        /// <summary>
        /// Releases what the host holds for the instance before the application restarts.
        /// </summary>
        void UnregisterOnRestart(object sender, System.EventArgs e);
    }
}
