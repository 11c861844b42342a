/*
 * Represents a pending upload in the project tree and reports its failed or paused state from the
 * wrapped IProjectFileUpload. When the parent folder completes the upload, this node raises
 * UploadCompleted on the main thread, carrying the new file node.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public sealed class ProjectUploadNode : ProjectFileTreeViewItem, IProjectUploadNode
    {
        /// <summary>
        /// The base is given a null id, so the node carries no project item id.
        /// </summary>
        public ProjectUploadNode(IProjectItemNode parent, IProjectFileUpload upload, IStudioProjectViewModel viewModel) : base(parent, viewModel, null)
        {
            ProjectUpload = upload;
        }

        public event EventHandler<FileNodeEventArgs> UploadCompleted
        {
            add => _eventManager.Subscribe(nameof(UploadCompleted), value);
            remove => _eventManager.Unsubscribe(nameof(UploadCompleted), value);
        }

        public IProjectFileUpload ProjectUpload { get; set; }

        public bool IsFailedUpload => ProjectUpload.UploadState == ProjectUploadState.Failed;
        public bool IsPausedUpload => ProjectUpload.UploadState == ProjectUploadState.Paused;

        /// <summary>
        /// Two upload nodes are equal when their file names match exactly under string.Equals,
        /// which is ordinal and case-sensitive.
        /// </summary>
        public bool Equals(IProjectUploadNode other)
        {
            return other != null && ProjectUpload.FileName.Equals(other.ProjectUpload.FileName);
        }

        public override string ToString() => ProjectUpload.FileName;

        /// <summary>
        /// With a null ViewModel the event is never raised.
        /// </summary>
        public void CompleteUpload(IProjectFileNode file)
        {
            ViewModel?.RunOnMainThread(() => RaiseUploadCompleted(file));
        }

        private void RaiseUploadCompleted(IProjectFileNode file)
        {
            _eventManager.InvokeEvent(nameof(UploadCompleted), this, new FileNodeEventArgs(file));
        }
    }
}
