using TM.NutShell.Common.Core.Extensions;
using Next.Shell.Common.Interfaces;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Next.Shell.Common.Exceptions;

namespace Next.Shell.Common.Commands
{
    /// <summary>
    /// 	WPF ICommmand such as user action (e.g. Button) which support an async execution
    /// </summary>
    public sealed class AsyncCommand<T> : IAsyncCommand<T>
    {
        #region Properties
        private readonly Func<T, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly Action<Exception> _onException;
        private readonly bool _continueOnCapturedContext;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommand{T}"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <param name="onException">Execution, when occur Exceptoin in Task</param>
        /// <param name="continueOnCapturedContext">if set to <c>true</c> [continue on captured context].</param>
        /// <exception cref="System.ArgumentNullException">execute</exception>
        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null,
            bool continueOnCapturedContext = false)
        {
            // A missing execute is rejected at construction, so Execute never has to check for it.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute), "execute cannot be null");
            // Without a predicate the command is always enabled.
            _canExecute = canExecute ?? (_ => true);
            _onException = onException;
            _continueOnCapturedContext = continueOnCapturedContext;
        }
        #endregion
        #region ICommand Method's
        /// <summary>
        /// Eventhandler for CanExecute (ICommand Implementation)
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CommandManager holds RequerySuggested handlers by weak reference, so subscribers
            // must keep their delegate alive.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        /// <summary>
        /// Raised CanExecuteChanged Event
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        void ICommand.Execute(object parameter)
        {
            // A parameter of type T, or of a type derived from it, runs the command.
            if (parameter is T arg)
            {
                _execute(arg).SafeFireAndForget(_continueOnCapturedContext, _onException);
            }
            else if (parameter == null)
            {
                // Null is rejected for every value type, including Nullable<T>, because
                // IsValueType is true for both.
                if (typeof(T).GetTypeInfo().IsValueType)
                {
                    throw new InvalidCommandParameterException(typeof(T));
                }

                // For a reference T, null passes through as the argument.
                _execute((T) parameter).SafeFireAndForget(_continueOnCapturedContext, _onException);
            }
            else
            {
                // Any other runtime type throws, and the message names both the expected and the
                // received type.
                throw new InvalidCommandParameterException(typeof(T), parameter.GetType());
            }
        }

        /// <summary>
        /// Execute the commands Task asynchronously with specific parameter
        /// </summary>
        /// <param name="parameter"></param>
        public Task ExecuteAsync(T parameter)
        {
            // Unlike the ICommand path, this skips the type checks and does not consult
            // CanExecute.
            return _execute(parameter);
        }
        #endregion
    }

    /// <summary>
    /// 	WPF ICommmand such as user action (e.g. Button) which support an async execution
    /// </summary>
    public sealed class AsyncCommand : IAsyncCommand
    {
        #region Properties
        private readonly Func<Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly Action<Exception> _onException;
        private readonly bool _continueOnCapturedContext;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <param name="onException">Execution, when occur Exceptoin in Task</param>
        /// <param name="continueOnCapturedContext">if set to <c>true</c> [continue on captured context].</param>
        /// <exception cref="System.ArgumentNullException">execute</exception>
        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null, bool continueOnCapturedContext = false)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute), "execute cannot be null");
            _canExecute = canExecute ?? (_ => true);
            _onException = onException;
            _continueOnCapturedContext = continueOnCapturedContext;
        }
        #endregion
        #region ICommand Method's
        /// <summary>
        /// Eventhandler for CanExecute (ICommand Implementation)
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        /// <summary>
        /// Raised CanExecuteChanged Event
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Execute the commands Task asynchronously
        /// </summary>
        public Task ExecuteAsync()
        {
            // Asks WPF to re-query CanExecute before running. CanExecute itself is not checked
            // here.
            RaiseCanExecuteChanged();
            return _execute();
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        void ICommand.Execute(object parameter)
        {
            // The parameter is ignored. The task is not awaited, and exceptions go to the
            // onException handler.
            _execute().SafeFireAndForget(_continueOnCapturedContext, _onException);
        }
        #endregion
    }
}
