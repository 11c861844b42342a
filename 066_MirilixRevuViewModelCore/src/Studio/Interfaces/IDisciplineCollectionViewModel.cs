using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a view model for a collection of disciplines.
    /// </summary>
    public interface IDisciplineCollectionViewModel : Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the disciplines items.
        /// </summary>
        IEnumerable<IDisciplineItemViewModel> Items { get; }
    }
}
