using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for a document which can be open, be checked out, and desires tab representation.
    /// </summary>
    public interface IFileViewModel : IDocumentItemViewModel, ISyncItemViewModel
    {
        /// <summary>
        /// Checkout state; IsCheckedOutByOther separates a checkout by someone else from one by the
        /// current user.
        /// </summary>
        bool IsCheckedOut { get; }

        bool IsOpen { get; }

        bool IsCheckedOutByOther { get; }

        /// <summary>
        /// Whether the file belongs to a session.
        /// </summary>
        bool IsInSession { get; }

        /// <summary>
        /// Whether the file is in a rogue edit state.
        /// </summary>
        bool IsRogueEdit { get; }

        /// <summary>
        /// File size; Extension and CheckedOutBy are shown in explorer columns and tooltips.
        /// </summary>
        long Size { get; }

        string Extension { get; }

        string CheckedOutBy { get; }

        /// <summary>
        /// Gets the file's history
        /// </summary>
        INotifyTask<IFileHistoryViewModel> History { get; }

        #region Uploaded File Properties

        /// <summary>
        /// Gets the progress of the file upload
        /// </summary>
        float UploadProgress { get; }

        /// <summary>
        /// Gets whether or not this file entry represents an upload (new file or new version)
        /// to allow listing to show "Error" versus "Missing"
        /// </summary>
        bool IsUpload { get; }

        /// <summary>
        /// Whether or not the file was last modified in Revu and not yet uploaded to the Studio cloud
        /// </summary>
        bool IsUploadInProgress { get; }

        /// <summary>
        /// Gets the action to retry a failed upload
        /// </summary>
        IBBCommand RetryUploadCommand { get; }

        #endregion

        /// <summary>
        /// Gets the file's temp path on the client computer
        /// </summary>
        INotifyTask<string> PreviewPath { get; }

        /// <summary>
        /// Gets the byte array of the file's preview
        /// </summary>
        INotifyTask<byte[]> Preview { get; }
    }
}
