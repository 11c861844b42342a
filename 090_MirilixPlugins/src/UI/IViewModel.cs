using System.ComponentModel;

namespace Mirilix.Plugins.UI
{
    /// <summary>
    /// Any view model the dialog service can show; property changes reach the view through
    /// INotifyPropertyChanged.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the dialog service.
        /// </summary>
        IDialogService DialogService
        {
            get;
        }
    }
}
