/*
 * Wraps an asynchronous delegate as an ICommand and blocks re-entry with the isExecuting flag.
 * ExecuteAsync sets the flag before awaiting the delegate and clears it in a finally block, and
 * CanExecute checks it. Each change of the flag raises CanExecuteChanged, so bound controls query
 * CanExecute again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SYTAREX.Application
{
    /// <summary>
    /// A command that runs an asynchronous action. Execute starts it without waiting; ExecuteAsync
    /// lets a caller await it. While it runs the command cannot run again.
    /// </summary>
    public class DelegateCommandAsync : ICommand
    {
        private readonly Func<object, Task> execute;
        private readonly Func<object, bool> canExecute;
        private bool isExecuting;

        /// <summary>
        /// Wraps the parameterless delegates so they ignore the command parameter; a null
        /// canExecute stays null, so only isExecuting then decides CanExecute.
        /// </summary>
        public DelegateCommandAsync(Func<Task> execute, Func<bool> canExecute = null)
            : this(p => execute(), canExecute == null ? (Func<object, bool>)null : p => canExecute())
        {
        }

        protected DelegateCommandAsync(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return !isExecuting && (canExecute == null || canExecute(parameter));
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            // A second call while the first still runs returns at once without running the action.
            if (!CanExecute(parameter))
                return;
            isExecuting = true;
            RaiseCanExecuteChanged();
            try
            {
                await execute(parameter);
            }
            finally
            {
                // Runs even when the action throws, so the command does not stay disabled.
                isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// DelegateCommandAsync whose action takes the command parameter as a T.
    /// </summary>
    public class DelegateCommandAsync<T> : DelegateCommandAsync
    {
        /// <summary>
        /// The cast (T)p throws when the parameter is not a T.
        /// </summary>
        public DelegateCommandAsync(Func<T, Task> execute, Func<T, bool> canExecute = null)
            : base(p => execute((T)p), canExecute == null ? (Func<object, bool>)null : p => canExecute((T)p))
        {
        }
    }
}
