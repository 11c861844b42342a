using System.ComponentModel;
using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a Pill Button view model.
    /// </summary>
    public interface IPillButtonViewModel : Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the remove command.
        /// </summary>
        ICommand RemoveCommand
        {
            // Removes the value this pill stands for, such as an applied filter.
            get;
        }

        /// <summary>
        /// Gets the string display value.
        /// </summary>
        string StringValue
        {
            get;
        }
    }
}
