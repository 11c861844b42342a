using Mirilix.Core.Utilities.Collections;
using Mirilix.Studio.Services.IssuesCache;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Defines a view model for a collection of issues.
    /// </summary>
    public interface IIssueCollectionViewModel : IStudioItemViewModel, Mirilix.Revu.ViewModel.Core.Interfaces.IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the Issue items.
        /// </summary>
        IReadOnlyCollectionNotifyCollectionChanged<IIssueItemViewModel> Items
        {
            get;
        }

        /// <summary>
        /// Reloads the issue items; Items raises change notifications as they change.
        /// </summary>
        void Update();
    }
}
