using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A file or folder in the document explorer.
    /// </summary>
    public interface IDocumentItemViewModel : IStudioItemViewModel
    {
        /// <summary>
        /// Returns the underlying project node that this view model presents.
        /// </summary>
        IProjectItemNode GetProjectItem();

        /// <summary>
        /// Gets the action to open the document item
        /// </summary>
        IBBCommand OpenCommand { get; }

        /// <summary>
        /// Gets the filepath to the determined large icon for the document
        /// </summary>
        INotifyTask<string> LargeIcon { get; }

        /// <summary>
        /// Gets the byte array of the document item's thumbnail
        /// </summary>
        INotifyTask<byte[]> Thumbnail { get; }

        /// <summary>
        /// Gets the filepath to the document item's badge
        /// </summary>
        string BadgeIcon { get; }

        /// <summary>
        /// Gets the text to display for the document item badge
        /// </summary>
        string BadgeToolTip { get; }
    }
}
