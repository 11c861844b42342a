using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for the breadcrumbs to be displayed in the application.
    /// </summary>
    public interface IBreadcrumbsViewModel : IViewModel
    {
        /// <summary>
        /// Crumbs in display order from the first one.
        /// </summary>
        List<IBreadcrumbViewModel> Items { get; }
    }
}
