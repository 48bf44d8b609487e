using System.Windows.Threading;

namespace TM.NutShell.Common.Interfaces
{
    /// <summary>
    /// Handles an exception that reached the dispatcher; true when it was handled.
    /// </summary>
    public interface IUnhandledExceptionHandler
    {
        bool Handle(object sender, DispatcherUnhandledExceptionEventArgs e);
    }
}
