/*
 * Exposes a view's menu items and breadcrumb items as observable collections, so bound views can
 * track additions and removals.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.ObjectModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IBreadcrumbsViewViewModel : IViewModel
    {
        ObservableCollection<IMenuItemViewModel> MenuItems { get; }

        RangeObservableCollection<IBreadcrumbViewModel> BreadcrumbItems { get; }
    }
}
