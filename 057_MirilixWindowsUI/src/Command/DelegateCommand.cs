/*
 * Wraps a delegate as a WPF ICommand. Each constructor stores either an Action<object> or an
 * EventHandler, together with an optional predicate. CanExecute consults the predicate, and
 * Execute calls whichever delegate was stored. The class never raises change notification itself;
 * it hands that job to CommandManager.
 */
using System;
using System.Windows.Input;

namespace Mirilix.Windows.UI.Command
{
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// After construction only one of these two is set, depending on which constructor ran; a
        /// null delegate throws ArgumentNullException instead.
        /// </summary>
        private Action<object> m_oExecuteAction;
        private EventHandler m_oExecuteEventHandler;

        private Predicate<object> m_oCanExecutePredicate;

        public DelegateCommand(Action<object> pExecute)
            : this(pExecute, null)
        {
        }

        public DelegateCommand(Action<object> pExecute, Predicate<object> pCanExecute)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException("pExecute");
            }

            m_oExecuteAction = pExecute;
            m_oCanExecutePredicate = pCanExecute;
        }

        public DelegateCommand(EventHandler pExecute)
            : this(pExecute, null)
        {
        }

        public DelegateCommand(EventHandler pExecute, Predicate<object> pCanExecute)
        {
            if (pExecute == null)
            {
                throw new ArgumentNullException("pExecute");
            }

            m_oExecuteEventHandler = pExecute;
            m_oCanExecutePredicate = pCanExecute;
        }

        public bool CanExecute(object parameter)
        {            
            // Without a predicate the command is always enabled, whatever the parameter.
            return m_oCanExecutePredicate == null || m_oCanExecutePredicate(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute whenever it suggests a requery, such as after focus or input changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            if (m_oExecuteAction != null)
            {
                m_oExecuteAction(parameter);
            }
            else if (m_oExecuteEventHandler != null)
            {
                // The command parameter is passed as the sender and the event args are null, so
                // such handlers must not treat either as a real sender or real args.
                m_oExecuteEventHandler(parameter, null);
            }
        }
    }
}
