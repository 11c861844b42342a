/*
 * Exposes read-only drawings activity state for binding: updating, update-available and exporting
 * flags plus a label, with changes signalled through INotifyPropertyChanged.
 */
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a Project Status Files Activity viewmodel.
    /// </summary>
    public interface IDrawingsActivityViewModel :
        Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged
    {
        bool IsUpdating { get; }
        bool IsUpdateAvailable { get; }
        bool IsExporting { get; }
        string Label { get; }
    }
}
