/*
 * Adds a display name, a rank and a selection state to an explorer filter view model.
 */
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public interface IExplorerFilterViewModel : IExplorerFilter, IViewModel
    {
        /// <summary>
        /// Write-only here, because the getter comes from IExplorerFilter, so implementations
        /// expose both.
        /// </summary>
        bool FilterToggle { set; }

        string Name { get; }

        int Rank { get; }

        bool IsSelected { get; set; }
    }
}
