/*
 * Keeps a folder's tree node in step with an IStudioProjectFolder. It holds three typed child
 * lists (folders, files, uploads) beside the base Children collection, and every add or remove
 * updates both, then raises the matching event on the main thread through the view model.
 * LoadChildren fills the lists from the folder in one pass. UpdateContents later reconciles them
 * against the project's repositories: it drops nodes whose path no longer resolves, adds items not
 * yet present by id, and sorts by name with one shared comparer. Uploads turn into file nodes
 * through CompleteUpload.
 */
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class ProjectFolderNode : ProjectFileTreeViewItem, IProjectFolderNode
    {
        /// <summary>
        /// The base gets the folder's id, and the InfoChanged subscription is made on the folder
        /// object passed in here.
        /// </summary>
        public ProjectFolderNode(IProjectItemNode pParent, IStudioProjectFolder pFolder, IStudioProjectViewModel pViewModel) : base(pParent, pViewModel, pFolder.Info.Id)
        {
            ProjectFolder = pFolder;
            ChildFolders = new List<IProjectFolderNode>();
            ChildFiles = new List<IProjectFileNode>();
            ChildUploads = new List<IProjectUploadNode>();
            ProjectFolder.InfoChanged += OnInfoChanged;
        }

        /// <summary>
        /// One comparer serves file, folder and upload sorting, so all three lists order names the
        /// same way.
        /// </summary>
        private readonly AlphanumericComparer _comparer = new AlphanumericComparer();

        public IStudioProjectFolder ProjectFolder { get; set; }
        public List<IProjectFolderNode> ChildFolders { get; private set; }
        public List<IProjectFileNode> ChildFiles { get; private set; }
        public List<IProjectUploadNode> ChildUploads { get; private set; }

        /// <summary>
        /// Handlers are stored in _eventManager under the event's name, and each Raise method
        /// invokes by that same name.
        /// </summary>
        public event EventHandler<FileNodeEventArgs> FileAdded
        {
            add => _eventManager.Subscribe(nameof(FileAdded), value);
            remove => _eventManager.Unsubscribe(nameof(FileAdded), value);
        }

        public event EventHandler<UploadNodeEventArgs> UploadAdded
        {
            add => _eventManager.Subscribe(nameof(UploadAdded), value);
            remove => _eventManager.Unsubscribe(nameof(UploadAdded), value);
        }

        public event EventHandler<FolderNodeEventArgs> FolderAdded
        {
            add => _eventManager.Subscribe(nameof(FolderAdded), value);
            remove => _eventManager.Unsubscribe(nameof(FolderAdded), value);
        }

        public event EventHandler<FileNodeEventArgs> FileRemoved
        {
            add => _eventManager.Subscribe(nameof(FileRemoved), value);
            remove => _eventManager.Unsubscribe(nameof(FileRemoved), value);
        }

        public event EventHandler<FolderNodeEventArgs> FolderRemoved
        {
            add => _eventManager.Subscribe(nameof(FolderRemoved), value);
            remove => _eventManager.Unsubscribe(nameof(FolderRemoved), value);
        }

        public event EventHandler<UploadNodeEventArgs> UploadRemoved
        {
            add => _eventManager.Subscribe(nameof(UploadRemoved), value);
            remove => _eventManager.Unsubscribe(nameof(UploadRemoved), value);
        }

        /// <summary>
        /// Comparing the nullable result with true makes every permission false when ViewModel or
        /// Project is null.
        /// </summary>
        public override bool CanRename => ViewModel?.Project?.Permissions.CanRename(ProjectFolder) == true;
        public override bool CanDelete => ViewModel?.Project?.Permissions.CanDelete(ProjectFolder) == true;
        public bool CanUpload => ViewModel?.Project?.Permissions.CanUpload(ProjectFolder) == true;
        public bool CanWrite => ViewModel?.Project?.Permissions.CanWrite(ProjectFolder) == true;


        /// <summary>
        /// Does nothing while HasDummyChild is true or no project is open. Removals are collected
        /// first and applied after both loops, because removing from ChildFiles or ChildFolders
        /// inside their own foreach would throw.
        /// </summary>
        public async Task UpdateContents(bool pReloadDoc = false, bool pRecursive = false)
        {
            if (HasDummyChild)
            {
                return;
            }

            if (ViewModel.Project == null)
            {
                return;
            }

            // This is a working copy of the folder's current files. Each file matched to an
            // existing node is taken out, so what remains at the end are files that still need a
            // node.
            var allFiles = ProjectFolder.GetFiles().ToList();
            var filesToRemove = new List<IProjectFileNode>();

            foreach (IProjectFileNode fileNode in ChildFiles)
            {
                // A node's file is looked up again by its path. If the path no longer resolves,
                // the node is queued for removal; otherwise the node is rebound to the fresh
                // object.
                var updatedFile = ViewModel.Project.FileRepository.GetByPath(fileNode.ProjectFile.Info.Path);

                if (updatedFile == null)
                {
                    filesToRemove.Add(fileNode);
                }
                else
                {
                    fileNode.ProjectFile = updatedFile;

                    var pendingChange = ViewModel.Project.PendingChanges.GetById(fileNode.ProjectFile.Info.Id.Value);

                    // Only a Conflict change sets the flags here; any other state leaves them as
                    // they were before UpdateConflictState runs.
                    if (pendingChange != null && pendingChange.State == PendingChangeState.Conflict)
                    {
                        fileNode.IsInConflict = true;
                        fileNode.IsRogueEdit = false;
                    }

                    // List.Remove uses default equality, so the match only shrinks allFiles when
                    // the repository's object equals the entry GetFiles returned.
                    allFiles.Remove(updatedFile);
                    await ViewModel.UpdateConflictState(fileNode, pReloadDoc);
                }
            }

            var foldersToRemove = new List<IProjectFolderNode>();

            foreach (IProjectFolderNode childFolderNode in ChildFolders)
            {
                var updatedFolder = ViewModel.Project.FolderRepository.GetByPath(childFolderNode.ProjectFolder.Info.Path);

                if (updatedFolder == null)
                {
                    foldersToRemove.Add(childFolderNode);
                }
                else
                { 
                    childFolderNode.ProjectFolder = updatedFolder;

                    // Only surviving child folders are recursed into, and only when pRecursive is
                    // true; folders added further down are not.
                    if (pRecursive)
                    {
                        await childFolderNode.UpdateContents(pReloadDoc, true);
                    }
                }
            }

            foreach (IProjectFileNode fileNode in filesToRemove)
            {
                RemoveChild(fileNode);
                await ViewModel.RefreshItemRemoved(fileNode);
            }

            foreach (IProjectFolderNode folderNode in foldersToRemove)
            {
                RemoveChild(folderNode);
                await ViewModel.RefreshItemRemoved(folderNode);
            }

            // New files are added unsorted and sorted once afterwards. Three new files cost one
            // sort instead of three.
            foreach (IStudioProjectFile file in allFiles)
            {
                if (file != null)
                {
                    // For some reason, GetFiles() will return us files that already exist in our file node's children, which is why we must check for duplicates...
                    if (!HasProjectItem(file.Info.Id.Value))
                    {
                        AddChild(file, pSortFiles: false);
                        await ViewModel.RefreshFileAdded(file);
                    }
                }
            }

            SortFiles();

            // GetFolders is not narrowed by earlier matches, so the HasProjectItem check is what
            // keeps existing folders from being added twice.
            foreach (var folder in ProjectFolder.GetFolders())
            {
                if (folder != null)
                {
                    if (!HasProjectItem(folder.Info.Id.Value))
                    {
                        AddChild(folder, pSortFolders: false);
                        await ViewModel.RefreshFolderAdded(folder);
                    }
                }
            }

            SortFolders();
        }

        /// <summary>
        /// Uploads are not counted, so a folder holding only uploads reports empty.
        /// </summary>
        public bool IsEmpty => ChildFolders.Count == 0 && ChildFiles.Count == 0;

        public void Expand() => IsExpanded = true;

        public void Collapse() => IsExpanded = false;

        /// <summary>
        /// The root is recognised solely by an id of 0.
        /// </summary>
        public bool IsRootNode => ProjectFolder.Info.Id.Value == 0;

        public void RaiseFileAdded(IProjectFileNode pNode) =>
            _eventManager.InvokeEvent(nameof(FileAdded), this, new FileNodeEventArgs(pNode));
        public void RaiseUploadAdded(IProjectUploadNode pNode) => _eventManager.InvokeEvent(nameof(UploadAdded), this, new UploadNodeEventArgs(pNode));
        public void RaiseFolderAdded(IProjectFolderNode pNode) =>
            _eventManager.InvokeEvent(nameof(FolderAdded), this, new FolderNodeEventArgs(pNode));
        public void RaiseFileRemoved(IProjectFileNode pNode) =>
            _eventManager.InvokeEvent(nameof(FileRemoved), this, new FileNodeEventArgs(pNode));
        public void RaiseUploadRemoved(IProjectUploadNode pNode) => _eventManager.InvokeEvent(nameof(UploadRemoved), this, new UploadNodeEventArgs(pNode));
        public void RaiseFolderRemoved(IProjectFolderNode pNode) =>
            _eventManager.InvokeEvent(nameof(FolderRemoved), this, new FolderNodeEventArgs(pNode));

        /// <summary>
        /// The public overload sorts at once; UpdateContents passes false so it can sort once after
        /// a batch.
        /// </summary>
        public IProjectFolderNode AddChild(IStudioProjectFolder pFolder) => AddChild(pFolder, pSortFolders: true);
        public IProjectFolderNode AddChild(IStudioProjectFolder pFolder, bool pSortFolders)
        {
            var folder = new ProjectFolderNode(this, pFolder, ViewModel);

            // Only ChildFolders is sorted; the node is appended to the end of Children.
            ChildFolders.Add(folder);

            if (pSortFolders)
            {
                SortFolders();
            }

            Children.Add(folder);

            // The event is queued to the main thread, and with a null ViewModel no event is raised
            // at all.
            ViewModel?.RunOnMainThread(() => RaiseFolderAdded(folder));

            return folder;
        }

        public IProjectFileNode AddChild(IStudioProjectFile pFile) => AddChild(pFile, pSortFiles: true);
        public IProjectFileNode AddChild(IStudioProjectFile pFile, bool pSortFiles)
        {
            var file = new ProjectFileNode(this, pFile, ViewModel);

            ChildFiles.Add(file);

            if (pSortFiles)
            {
                SortFiles();
            }

            Children.Add(file);

            ViewModel?.RunOnMainThread(() => RaiseFileAdded(file));

            return file;
        }

        public IProjectUploadNode AddChild(IProjectFileUpload pUpload)
        {
            var upload = new ProjectUploadNode(this, pUpload, ViewModel);

            ChildUploads.Add(upload);
            // Uploads are kept sorted by file name on every add; there is no unsorted overload.
            ChildUploads.Sort((a, b) => _comparer.Compare(a.ProjectUpload.FileName, b.ProjectUpload.FileName));

            Children.Add(upload);

            ViewModel?.RunOnMainThread(() => RaiseUploadAdded(upload));

            return upload;
        }

        /// <summary>
        /// The file node is added and sorted before the upload is told, so UploadCompleted
        /// subscribers see it already in ChildFiles. Removing the upload afterwards raises
        /// UploadRemoved and refreshes the synced-descendant state.
        /// </summary>
        public IProjectFileNode CompleteUpload(IStudioProjectFile file, IProjectUploadNode upload)
        {
            var newChild = new ProjectFileNode(this, file, ViewModel);

            ChildFiles.Add(newChild);
            SortFiles();
            Children.Add(newChild);

            upload.CompleteUpload(newChild);
            RemoveChild(upload);

            return newChild;
        }

        public void SortFiles()
        {
            ChildFiles.Sort((a, b) => _comparer.Compare(a.ProjectFile.Info.Name, b.ProjectFile.Info.Name));
        }

        public void SortFolders()
        {
            ChildFolders.Sort((a, b) => _comparer.Compare(a.ProjectFolder.Info.Name, b.ProjectFolder.Info.Name));
        }

        /// <summary>
        /// Unlike file and upload removal, this does not call UpdateHasSyncedDescendantState.
        /// </summary>
        public void RemoveChild(IProjectFolderNode pFolder)
        {
            ChildFolders.Remove(pFolder);
            Children.Remove(pFolder);
            ViewModel?.RunOnMainThread(() => RaiseFolderRemoved(pFolder));
        }

        public void RemoveChild(IProjectFileNode pFile)
        {
            ChildFiles.Remove(pFile);
            Children.Remove(pFile);
            ViewModel?.RunOnMainThread(() => RaiseFileRemoved(pFile));
            // Called after the child is gone so the recomputed state reflects the remaining
            // children.
            UpdateHasSyncedDescendantState(true);
        }

        public void RemoveChild(IProjectUploadNode pUpload)
        {
            ChildUploads.Remove(pUpload);
            Children.Remove(pUpload);
            ViewModel?.RunOnMainThread(() => RaiseUploadRemoved(pUpload));
            UpdateHasSyncedDescendantState(true);
        }

        /// <summary>
        /// Fills folders, then files, then uploads, each from a ToList snapshot where applicable.
        /// No sorting is done and no add events are raised here.
        /// </summary>
        protected override void LoadChildren()
        {
            ChildFolders.Clear();
            ChildFiles.Clear();
            ChildUploads.Clear();

            foreach (IStudioProjectFolder folder in ProjectFolder.GetFolders().ToList())
            {
                var node = new ProjectFolderNode(this, folder, ViewModel);
                ChildFolders.Add(node);
                Children.Add(node);
            }

            foreach (IStudioProjectFile file in ProjectFolder.GetFiles().ToList())
            {
                var node = new ProjectFileNode(this, file, ViewModel);
                ChildFiles.Add(node);
                Children.Add(node);
            }

            foreach (var upload in ProjectFolder.Uploads)
            {
                var node = new ProjectUploadNode(this, upload, ViewModel);
                ChildUploads.Add(node);
                Children.Add(node);
            }
        }

        /// <summary>
        /// Returns false while HasDummyChild is true. Files are checked before folders and uploads
        /// are not checked. Ids are compared across both lists, so a folder whose id equals a child
        /// file's id also counts as present.
        /// </summary>
        public bool HasProjectItem(int pId)
        {
            if (HasDummyChild)
            {
                return false;
            }

            foreach (IProjectFileNode node in ChildFiles)
            {
                if (node.ProjectFile.Info.Id.Value == pId)
                {
                    return true;
                }
            }

            foreach (IProjectFolderNode node in ChildFolders)
            {
                if (node.ProjectFolder.Info.Id.Value == pId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Expands first, then fetches contents only when the project is online. Offline,
        /// UpdateContents works with whatever the folder already returns.
        /// </summary>
        public async Task ExpandFolderFirstTime()
        {
            Expand();

            if (ViewModel.Project.Online())
            {
                await ProjectFolder.GetContents(false);
            }

            await UpdateContents();
            UpdateHasSyncedDescendantState(true);
        }

        public override string ToString() =>
            ProjectFolder.Info.Name;
    }
}
