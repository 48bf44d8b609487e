/*
 * Commands whose work runs as an awaitable task, with or without a typed parameter.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Next.Shell.Common.Interfaces
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    public interface IAsyncCommand<T> : ICommand
    {
        Task ExecuteAsync(T parameter);
    }
}
