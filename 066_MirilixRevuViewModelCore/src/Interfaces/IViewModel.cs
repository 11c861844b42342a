using Mirilix.Core.Utilities;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Base for view models; dialogs go through DialogService instead of calling the UI directly.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The Dialog Service for displaying MessageBoxes and DropDownLists
        /// </summary>
        IDialogService DialogService { get; }
    }
}
