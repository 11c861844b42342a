/*
 * Wraps an Action and an optional Predicate as a command, casting the untyped command parameter to
 * T before either one sees it. CanExecuteChanged can be raised directly or posted through an
 * IMainThreadInvoker.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using JetBrains.Annotations;

namespace Mirilix.Core.Utilities.Eventing
{
    public class RelayCommand<T> : IBBCommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;
        private object _searchTextEntered;
        /// <summary>
        /// Raises the <see cref = "CanExecuteChanged" /> event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref = "CanExecuteChanged" /> event using the given invoker.
        /// </summary>
        /// <param name="pInvoker">The invoker.</param>
        public void RaiseCanExecuteChanged(IMainThreadInvoker pInvoker)
        {
            // Skips posting a work item when nobody is subscribed; the posted lambda checks again
            // because handlers can detach before it runs.
            if (this.CanExecuteChanged != null)
            {
                pInvoker.BeginInvoke((Action) (() =>
                                                   {
                                                       CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                                                   }));
            }
        }

        public RelayCommand(object searchTextEntered)
        {
            _searchTextEntered = searchTextEntered;
        }

        #region ICommand Members
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A missing predicate means the command is always executable; a null parameter with a
            // value-type T throws when it is unboxed.
            return _canExecute == null || _canExecute((T) parameter);
        }

        public event EventHandler CanExecuteChanged;

        #endregion

        public RelayCommand([NotNull] Action<T> pExecute, [CanBeNull] Predicate<T> pCanExecute = null)
        {
            if (pExecute == null) throw new ArgumentNullException(nameof(pExecute));
            _execute = pExecute;
            _canExecute = pCanExecute;
        }

        #region ICommand Members

        /// <summary>
        /// With pValidateCanExecute false, the predicate is ignored and the action runs
        /// unconditionally.
        /// </summary>
        public void Execute(object parameter, bool pValidateCanExecute = false)
        {
            if (pValidateCanExecute && !CanExecute(parameter))
                return;

            _execute((T) parameter);
        }

        /// <summary>
        /// Calls through the interface never pass pValidateCanExecute, so they run the action
        /// without consulting CanExecute.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        #endregion
    }
}
