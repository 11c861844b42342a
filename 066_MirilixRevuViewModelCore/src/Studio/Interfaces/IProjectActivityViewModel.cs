/*
 * Holds observable project activity items, where items are added as objects and removed by their
 * Guid ID, plus a command for clearing activities.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IProjectActivityViewModel
    {
        ObservableCollection<IProjectActivityItemViewModel> ActivityItems { get; }
        void AddActivity(IProjectActivityItemViewModel item);
        void RemoveActivity(Guid id);

        ICommand ClearActivitiesCommand { get; }
    }
}
