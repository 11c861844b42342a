using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for the breadcrumb to be displayed in the application.
    /// </summary>
    public interface IBreadcrumbViewModel : IViewModel
    {
        /// <summary>
        /// Lets the view mark the first crumb, for example to leave out a leading separator.
        /// </summary>
        bool IsFirst { get; }

        bool IsEnabled { get; }

        string Text { get; }

        /// <summary>
        /// Runs when the crumb is clicked.
        /// </summary>
        IBBCommand Command { get; }   
        
        string Icon { get; }
    }
}
