using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Mirilix.Core.Framework
{
    /// <summary>
    /// Relays an action when an event occurs.
    /// </summary>
    /// <seealso cref="ICommand" />
    public class RelayCommand : ICommand
    {
        #region Class Variables

        private readonly Action<object> _Execute;
        private readonly Predicate<object> _CanExecute;
        private readonly EventHandler _ExecuteHandler;
        /// <summary>
        /// Used only with _ExecuteHandler. Each invocation passes the same instance, and it may be
        /// null.
        /// </summary>
        private readonly EventArgs _ExecuteEventArgs;
        /// <summary>
        /// Change notifications are sent through this manager's RequerySuggested. That is why the
        /// constructors throw on null instead of letting CanExecuteChanged fail later.
        /// </summary>
        private readonly ICommandManager _CommandManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class that can always execute.
        /// </summary>
        /// <param name="pExecute">The execution logic (pParameter is the parameter passed to <see cref="Execute(object)"/>).</param>
        /// <param name="pCommandManager">The command manager to register with.</param>
        /// <exception cref="ArgumentNullException">pExecute</exception>
        /// <exception cref="ArgumentNullException">pCommandManager</exception>
        public RelayCommand(Action<object> pExecute, ICommandManager pCommandManager) : this(pExecute, pArg => true, pCommandManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="pExecute">The execute.</param>
        /// <param name="pCanExecute">The can execute.</param>
        /// <param name="pCommandManager">The command manager to register with.</param>
        /// <exception cref="ArgumentNullException">
        /// pExecute
        /// or
        /// pCommandManager
        /// </exception>
        public RelayCommand(Action<object> pExecute, Predicate<object> pCanExecute, ICommandManager pCommandManager)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException(nameof(pExecute));
            }

            // The fields are assigned before the manager check. If that check throws, no instance
            // is returned, so this ordering has no visible effect.
            _Execute = pExecute;
            _CanExecute = pCanExecute;
            if (pCommandManager == null)
            {
                throw new ArgumentNullException(nameof(pCommandManager));
            }
            else
            {
                _CommandManager = pCommandManager;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class that can always execute.
        /// </summary>
        /// <param name="pExecute">The execution logic (pParameter is the parameter passed to <see cref="Execute(object)"/>).</param>
        /// <param name="pCommandManager">The command manager to register with.</param>
        /// <exception cref="ArgumentNullException">
        /// pExecute
        /// or
        /// pCommandManager
        /// </exception>
        public RelayCommand(EventHandler pExecute, ICommandManager pCommandManager) : this(pExecute, null, pArg => true, pCommandManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class that can always execute.
        /// </summary>
        /// <param name="pExecute">The execute handler.</param>
        /// <param name="pExecuteArgs">The execute arguments.</param>
        /// <param name="pCommandManager">The command manager to register with.</param>
        /// <exception cref="ArgumentNullException">
        /// pExecute
        /// or
        /// pCommandManager
        /// </exception>
        public RelayCommand(EventHandler pExecute, EventArgs pExecuteArgs, ICommandManager pCommandManager) : this(pExecute, pExecuteArgs, pArg => true, pCommandManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class that can always execute.
        /// </summary>
        /// <param name="pExecute">The execute handler.</param>
        /// <param name="pExecuteArgs">The execute arguments.</param>
        /// <param name="pCanExecute">The can execute.</param>
        /// <param name="pCommandManager">The command manager to register with.</param>
        /// /// <exception cref="ArgumentNullException">
        /// pExecute
        /// or
        /// pCommandManager
        /// </exception>
        public RelayCommand(EventHandler pExecute, EventArgs pExecuteArgs, Predicate<object> pCanExecute, ICommandManager pCommandManager)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException(nameof(pExecute));
            }

            _ExecuteHandler = pExecute;
            _ExecuteEventArgs = pExecuteArgs;
            _CanExecute = pCanExecute;
            if (pCommandManager == null)
            {
                throw new ArgumentNullException(nameof(pCommandManager));
            }
            else
            {
                _CommandManager = pCommandManager;
            }
        }

        #endregion

        /// <summary>
        /// Determines whether [can execute].
        /// </summary>
        /// <param name="pParameter">The parameter.</param>
        [DebuggerStepThrough]
        public bool CanExecute(object pParameter)
        {
            // A null predicate is treated as always allowed, so callers that pass null get the
            // same behaviour as the always-true overloads.
            return _CanExecute == null || _CanExecute(pParameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribing goes straight to the manager's event, so the command holds no handler
            // list of its own. Unsubscribing must use the same handler, or the manager keeps the
            // reference.
            add
            {
                _CommandManager.RequerySuggested += value;
            }

            remove
            {
                _CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="pParameter">
        /// Data used by the command. If the command does not require data to be passed, this object can be set to null.
        /// </param>
        public void Execute(object pParameter)
        {
            // When the handler path is used, pParameter is passed as the sender along with the
            // stored EventArgs.
            if (_Execute != null)
                _Execute(pParameter);
            else if (_ExecuteHandler != null)
                _ExecuteHandler.Invoke(pParameter, _ExecuteEventArgs);
        }
    }
}
