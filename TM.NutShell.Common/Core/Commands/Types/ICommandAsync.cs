using System.Threading.Tasks;
using System.Windows.Input;

namespace TM.NutShell.Common.Core.Commands.Types
{
    /// <summary>
    /// A command whose work is a task; executed through ICommand, the task runs without being awaited.
    /// </summary>
    public interface ICommandAsync : ICommand
    {
        Task ExecuteAsync();
    }
}
