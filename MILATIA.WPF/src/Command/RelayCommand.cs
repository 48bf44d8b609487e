namespace MILATIA.WPF.Command
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// An <see cref="ICommand"/> that runs a delegate with the command parameter as a T. CanExecute
    /// is true without a canExecute delegate; WPF asks again whenever it requeries its commands.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(Cast(parameter));

        public void Execute(object parameter) => execute(Cast(parameter));

        private static T Cast(object parameter) => parameter is T value ? value : default(T);
    }

    /// <summary>
    /// A <see cref="RelayCommand{T}"/> whose delegates take no parameter.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : base(parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }
    }
}
