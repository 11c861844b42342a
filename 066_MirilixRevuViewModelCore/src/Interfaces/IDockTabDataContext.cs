using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The data context of a docked tab: it may take a key before the tab's controls do.
    /// </summary>
    public interface IDockTabDataContext
    {
        /// <summary>
        /// Returns true when the key was handled.
        /// </summary>
        bool FilterKeys(KeyEventArgs keyEventArgs);
    }
}
