using System.Windows.Controls;

namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// The settings page a plug-in adds to the host's settings.
    /// </summary>
    public interface IShellPluginSettings
    {
        string PluginId { get; set; }

        string Header { get; set; }

        ContentControl Content { get; set; }
    }
}
