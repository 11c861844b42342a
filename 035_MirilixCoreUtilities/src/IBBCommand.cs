using System.Windows.Input;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Extended <see cref="ICommand"/> to facilitate raising CanExecuteChanged events for any implementation that also implements this.
    /// </summary>
    public interface IBBCommand : ICommand
    {
        /// <summary>
        /// Raises the CanExecuteChanged event for it's observers.
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
