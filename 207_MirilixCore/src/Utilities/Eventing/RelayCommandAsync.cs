/*
 * Async counterpart of RelayCommand: the action returns a Task, ExecuteAsync lets callers await
 * it, and the ICommand entry point awaits it internally. The parameter is cast to T before the
 * predicate and the action see it.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using JetBrains.Annotations;

namespace Mirilix.Core.Utilities.Eventing
{
    public class RelayCommandAsync<T> : IAsyncCommand
    {
        private readonly Func<T, Task> _executeAsync;
        private readonly Predicate<T> _canExecute;

        /// <summary>
        /// Raises the <see cref = "CanExecuteChanged" /> event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref = "CanExecuteChanged" /> event using the given invoker.
        /// </summary>
        /// <param name="pInvoker">The invoker.</param>
        public void RaiseCanExecuteChanged(IMainThreadInvoker pInvoker)
        {
            if (this.CanExecuteChanged != null)
            {
                // The handler list is read again inside the posted lambda because subscribers may
                // have detached by the time the invoker runs it.
                pInvoker.BeginInvoke((Action) (() => this.CanExecuteChanged?.Invoke(this, EventArgs.Empty)));
            }
        }

        public RelayCommandAsync([NotNull] Func<T, Task> executeAsync, [CanBeNull] Predicate<T> canExecute = null)
        {
            if (executeAsync == null) throw new ArgumentNullException(nameof(executeAsync));
            _executeAsync = executeAsync;
            _canExecute = canExecute;
        }

        #region ICommand Members

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T) parameter);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// ICommand.Execute must return void, so the caller gets control back at the first
        /// incomplete await and cannot observe when the work finishes; use ExecuteAsync when
        /// completion matters.
        /// </summary>
        async void ICommand.Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        #endregion

        /// <summary>
        /// Create an awaitable Execute
        /// </summary>
        public async Task ExecuteAsync(object parameter, bool pValidateCanExecute = false)
        {
            // When validation is requested and fails, the returned task completes without calling
            // the delegate.
            if (pValidateCanExecute && !CanExecute(parameter))
                return;

            await _executeAsync((T) parameter);
        }
    }
}
