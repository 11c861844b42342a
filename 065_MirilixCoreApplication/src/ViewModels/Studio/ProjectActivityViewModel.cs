using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The project dashboard's activity list (uploads in progress and finished ones), each entry added and removed
    /// by its ID.
    /// </summary>
    public class ProjectActivityViewModel : IProjectActivityViewModel
    {
        public ProjectActivityViewModel()
        {
            ClearActivitiesCommand = new RelayCommand<object>(pArg => ActivityItems.Clear());
        }

        public ObservableCollection<IProjectActivityItemViewModel> ActivityItems { get; } = new ObservableCollection<IProjectActivityItemViewModel>();

        public ICommand ClearActivitiesCommand { get; }

        public void AddActivity(IProjectActivityItemViewModel item)
        {
            ActivityItems.Add(item);
        }

        public void RemoveActivity(Guid id)
        {
            var item = ActivityItems.FirstOrDefault(pItem => pItem.ID == id);
            if (item != null)
            {
                ActivityItems.Remove(item);
            }
        }
    }
}
