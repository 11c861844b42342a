/*
 * A studio item shown as a dashboard tab, identified by a tab key and selectable.
 */
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IDashboardChildTabViewModel : IStudioItemViewModel
    {
        TabItemKeys Key { get; }

        bool IsSelected { get; set; }
    }
}
