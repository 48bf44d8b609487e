using System.Threading.Tasks;
using System.Windows.Controls;
using MILATIA.WPF.Enums;

namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// A plug-in that the host loads and shows: its window parts and its start.
    /// </summary>
    public interface INutShellContent
    {
        ContentControl MainContent { get; }

        ContentControl WindowHeaderLeftContent { get; }

        ContentControl WindowHeaderRightContent { get; }

        ContentControl WindowStatusBarContent { get; }

        EWindowButtonOption WindowButtonOptions { get; }

        IUnhandledExceptionHandler UnhandledExceptionHandler { get; }

        /// <summary>
        /// Starts the plug-in; false means it does not run.
        /// </summary>
        Task<bool> Initialize(INutShell shell);
    }
}
