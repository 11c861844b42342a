/*
 * A presentation context model that exposes the project dashboard view model it presents.
 */
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public interface IProjectDashboardContext : IPresentationContextModel
    {
        ProjectDashboardViewModel ViewModel { get; }
    }
}
