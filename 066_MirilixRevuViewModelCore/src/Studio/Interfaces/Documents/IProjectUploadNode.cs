namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using System;
    using System.ComponentModel;
    using Mirilix.Studio.Client.SDK.Projects;

    /// <summary>
    /// Represents an upload node in the project file tree.
    /// </summary>
    public interface IProjectUploadNode : IProjectItemNode, INotifyPropertyChanged, IEquatable<IProjectUploadNode>
    {
        /// <summary>
        /// Gets or sets the project file upload.
        /// </summary>
        IProjectFileUpload ProjectUpload
        {
            get;
            set;
        }

        /// <summary>
        /// Failed and paused are separate flags on the upload.
        /// </summary>
        bool IsFailedUpload
        {
            get;
        }

        bool IsPausedUpload
        {
            get;
        }

        /// <summary>
        /// Takes the resulting file node. UploadCompleted carries FileNodeEventArgs, so handlers
        /// receive a file node, not the upload.
        /// </summary>
        void CompleteUpload(IProjectFileNode file);

        event EventHandler<FileNodeEventArgs> UploadCompleted;
    }
}
