using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Core.Framework.ViewModels
{
    /// <summary>
    /// Relays a task-returning action; the awaitable counterpart of <see cref="RelayCommand"/>.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<object, Task> _ExecuteAsync;
        private readonly Predicate<object> _CanExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommand"/> class that can always execute.
        /// </summary>
        /// <param name="pExecuteAsync">The execution logic.</param>
        /// <param name="pCommandManager">The command manager whose RequerySuggested rechecks the command.</param>
        public AsyncCommand(Func<object, Task> pExecuteAsync, ICommandManager pCommandManager) : this(pExecuteAsync, pArg => true, pCommandManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncCommand"/> class.
        /// </summary>
        /// <param name="pExecuteAsync">The execution logic.</param>
        /// <param name="pCanExecute">The can execute.</param>
        /// <param name="pCommandManager">The command manager whose RequerySuggested rechecks the command.</param>
        public AsyncCommand(Func<object, Task> pExecuteAsync, Predicate<object> pCanExecute, ICommandManager pCommandManager)
        {
            if (pExecuteAsync == null)
            {
                throw new ArgumentNullException(nameof(pExecuteAsync));
            }
            if (pCommandManager == null)
            {
                throw new ArgumentNullException(nameof(pCommandManager));
            }

            _ExecuteAsync = pExecuteAsync;
            _CanExecute = pCanExecute;
            pCommandManager.RequerySuggested += (s, e) => RaiseCanExecuteChanged();
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object pParameter)
        {
            return _CanExecute == null || _CanExecute(pParameter);
        }

        async void ICommand.Execute(object pParameter)
        {
            await ExecuteAsync(pParameter);
        }

        /// <summary>
        /// Runs the action; with pValidateCanExecute set, only when it can execute.
        /// </summary>
        public async Task ExecuteAsync(object pParameter, bool pValidateCanExecute = false)
        {
            if (pValidateCanExecute && !CanExecute(pParameter))
            {
                return;
            }

            await _ExecuteAsync(pParameter);
        }
    }
}
