using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TM.NutShell.Common.Core.Commands.Types;

namespace TM.NutShell.Common.Core.Commands
{
    /// <summary>
    /// An <see cref="ICommandAsync"/> running a task delegate; without a canExecute delegate it can
    /// always execute. WPF asks again whenever it requeries its commands.
    /// </summary>
    public class CommandAsync : ICommandAsync
    {
        private readonly Func<Task> execute;
        private readonly Func<bool> canExecute;

        public CommandAsync(Func<Task> execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute();

        public async void Execute(object parameter) => await ExecuteAsync();

        public Task ExecuteAsync() => execute();
    }
}
