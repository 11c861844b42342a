using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Core.Framework.ViewModels
{
    /// <summary>
    /// Relays a task-returning action; the awaitable counterpart of <see cref="RelayCommand"/>.
    /// </summary>
    public class AsyncCommand : RelayCommandAsync<object>
    {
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
        public AsyncCommand(Func<object, Task> pExecuteAsync, Predicate<object> pCanExecute, ICommandManager pCommandManager) : base(pExecuteAsync, pCanExecute)
        {
            if (pCommandManager == null)
            {
                throw new ArgumentNullException(nameof(pCommandManager));
            }

            pCommandManager.RequerySuggested += (s, e) => RaiseCanExecuteChanged();
        }
    }
}
