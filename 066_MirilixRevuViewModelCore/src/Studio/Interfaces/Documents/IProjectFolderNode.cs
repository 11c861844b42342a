namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Mirilix.Studio.Client.SDK.Projects;

    /// <summary>
    /// Represents a folder node in the project file tree.
    /// </summary>
    public interface IProjectFolderNode : IProjectItemNode, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the project folder.
        /// </summary>
        IStudioProjectFolder ProjectFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the child folders.
        /// </summary>
        List<IProjectFolderNode> ChildFolders
        {
            // ChildFolders, ChildFiles and ChildUploads are plain List instances with no change
            // notification. Only Children is an ObservableCollection.
            get;
        }

        /// <summary>
        /// Gets the child files.
        /// </summary>
        List<IProjectFileNode> ChildFiles
        {
            get;
        }

        /// <summary>
        /// Gets the child uploads.
        /// </summary>
        List<IProjectUploadNode> ChildUploads
        {
            get;
        }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        ObservableCollection<IProjectItemNode> Children
        { 
            // Children is settable. A bound WPF control only sees a replacement if the
            // implementation raises PropertyChanged for it.
            get;
            set; 
        }

        /// <summary>
        /// Gets a value indicating whether this instance is root node.
        /// </summary>
        bool IsRootNode 
        { 
            get; 
        }

        /// <summary>
        /// Gets a value indicating whether this instance can write.
        /// </summary>
        bool CanWrite 
        {
            // Write and upload rights are separate flags. One does not imply the other.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can upload.
        /// </summary>
        bool CanUpload 
        {
            get;
        }

        bool IsEmpty
        {
            get;
        }

        /// <summary>
        /// Add and remove events exist for each kind of child: file, upload and folder.
        /// </summary>
        event EventHandler<FileNodeEventArgs> FileAdded;

        event EventHandler<UploadNodeEventArgs> UploadAdded;

        event EventHandler<FolderNodeEventArgs> FolderAdded;

        event EventHandler<FileNodeEventArgs> FileRemoved;

        event EventHandler<UploadNodeEventArgs> UploadRemoved;

        event EventHandler<FolderNodeEventArgs> FolderRemoved;

        /// <summary>
        /// Adds a child <see cref="IStudioProjectFolder"/>.
        /// </summary>
        /// <param name="pFolder">The p folder.</param>
        IProjectFolderNode AddChild(IStudioProjectFolder pFolder);

        /// <summary>
        /// Adds a child <see cref="IStudioProjectFile"/>.
        /// </summary>
        /// <param name="pFile">The p file.</param>
        IProjectFileNode AddChild(IStudioProjectFile pFile);

        /// <summary>
        /// Adds a child <see cref="IProjectFileUpload"/>.
        /// </summary>
        /// <param name="pUpload">The p upload.</param>
        IProjectUploadNode AddChild(IProjectFileUpload pUpload);

        /// <summary>
        /// Completes an upload with the uploaded file.
        /// </summary>
        /// <param name="file">The uploaded file.</param>
        /// <param name="upload">The upload node.</param>
        IProjectFileNode CompleteUpload(IStudioProjectFile file, IProjectUploadNode upload);

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="pFolder">The p folder.</param>
        void RemoveChild(IProjectFolderNode pFolder);
 
        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="pFile">The p file.</param>
        void RemoveChild(IProjectFileNode pFile);

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="pUpload">The p upload.</param>
        void RemoveChild(IProjectUploadNode pUpload);

        /// <summary>
        /// Expands the folder first time.
        /// </summary>
        /// <returns>Task</returns>
        Task ExpandFolderFirstTime();

        /// <summary>
        /// Updates the contents.
        /// </summary>
        /// <param name="pReloadDoc">if set to <c>true</c> [p reload doc].</param>
        /// <param name="pRecursive">If true, update recursively.</param>
        /// <returns>Task</returns>
        Task UpdateContents(bool pReloadDoc = false, bool pRecursive = false);

        /// <summary>
        /// Expands this instance.
        /// </summary>
        void Expand();

        /// <summary>
        /// Raise methods exist because only the implementing type can invoke its events. None are
        /// declared here for upload events.
        /// </summary>
        void RaiseFileAdded(IProjectFileNode pNode);

        void RaiseFolderAdded(IProjectFolderNode pNode);

        void RaiseFileRemoved(IProjectFileNode pNode);

        void RaiseFolderRemoved(IProjectFolderNode pNode);
    }
}
