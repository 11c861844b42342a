using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a Project Status Issues Activity viewmodel.
    /// </summary>
    public interface IIssuesActivityViewModel : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Update state and label text for the issues activity indicator.
        /// </summary>
        bool IsUpdating { get; }
        bool IsUpdateAvailable { get; }
        string Label { get; }
    }
}
