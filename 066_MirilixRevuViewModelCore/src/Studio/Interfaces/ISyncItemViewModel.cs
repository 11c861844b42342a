/*
 * Declares a sync toggle item for binding, with an icon given per visual state, a tooltip, whether
 * the item is included in sync and a command that toggles it.
 */
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.ComponentModel;


namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for Sync Item View Model
    /// </summary>
    public interface ISyncItemViewModel : IViewModel, INotifyPropertyChanged
    {
        IVisualState<string> SyncIcon
        {
            get;
        }

        string SyncToolTip
        {
            get;
        }

        bool IsIncludedInSync 
        { 
            get; 
        }

        IBBCommand ToggleSyncCommand 
        { 
            get; 
        }   
    }

    /// <summary>
    /// Interface for Change State View Model
    /// </summary>
    public interface IVisualState<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Each interaction state has its own value; with T as string, SyncIcon supplies four
        /// separate strings.
        /// </summary>
        T Normal
        {
            get;
        }
        T Disabled
        {
            get;
        }

        T MouseOver
        {
            get;
        }

        T Pressed
        {
            get;
        }
    }

}
