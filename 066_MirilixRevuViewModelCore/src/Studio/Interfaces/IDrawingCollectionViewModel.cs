using System.ComponentModel;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a view model for a collection of Drawings.
    /// </summary>
    public interface IDrawingCollectionViewModel : IStudioItemViewModel, Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the drawing items.
        /// </summary>
        IReadOnlyCollectionNotifyCollectionChanged<IDrawingItemViewModel> Items
        {
            get;
        }

        /// <summary>
        /// Looks up one item in Items by drawing number.
        /// </summary>
        IDrawingItemViewModel GetDrawing(string drawingNumber);
    }
}
