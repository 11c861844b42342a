using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Keeps folders and files in separate lists beside the shared Children collection; every add
    /// or remove must update both sides.
    /// </summary>
    public class ProjectFolderNode : ProjectFileTreeViewItem
    {
        private NaturalComparer _naturalComparer = new NaturalComparer();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mirilix.Core.Application.ViewModels.Studio.ProjectFolderNode"/> class.
        /// </summary>
        /// <param name="pParent">P parent.</param>
        /// <param name="pFolder">P folder.</param>
        /// <param name="pViewModel">P view model.</param>
        public ProjectFolderNode(ProjectFileTreeViewItem pParent, IStudioProjectFolder pFolder, StudioProjectViewModel pViewModel) :
            base(pParent, pViewModel, pFolder.Info.Id)
        {
            // Subscribed for the node's lifetime; this class never detaches the handler.
            ProjectFolder = pFolder;
            ChildFolders = new List<ProjectFolderNode>();
            ChildFiles = new List<ProjectFileNode>();

            ProjectFolder.InfoChanged += OnInfoChanged;
        }

        /// <summary>
        /// The represented Folder object
        /// </summary>
        public IStudioProjectFolder ProjectFolder { get; set; }


        /// <summary>
        /// Our child folders
        /// </summary>
        public List<ProjectFolderNode> ChildFolders { get; private set; }

        /// <summary>
        /// Our child files
        /// </summary>
        public List<ProjectFileNode> ChildFiles { get; private set; }

        /// <summary>
        /// Is this folder node able to be renamed
        /// </summary>
        public override bool CanRename
        {
            get
            {
                // A node without a view model denies every permission instead of throwing.
                if (this.ViewModel == null)
                    return false;

                return this.ViewModel.Project.Permissions.CanRename(ProjectFolder);
            }
        }

        public override bool CanDelete
        {
            get
            {
                if (this.ViewModel == null)
                    return false;

                return this.ViewModel.Project.Permissions.CanDelete(ProjectFolder);
            }
        }

        /// <summary>
        /// Returns whether or not the user can upload files to this folder
        /// </summary>
        public bool CanUpload
        {
            get
            {
                if (this.ViewModel == null)
                    return false;

                return this.ViewModel.Project.Permissions.CanUpload(ProjectFolder);
            }
        }

        public bool CanWrite
        {
            get
            {
                if (this.ViewModel == null)
                    return false;

                return this.ViewModel.Project.Permissions.CanWrite(ProjectFolder);
            }
        }

        /// <summary>
        /// Returns whether or not this node is empty of any child folders or files.
        /// </summary>
        /// <returns><c>true</c>, if empty was ised, <c>false</c> otherwise.</returns>
        public bool IsEmpty()
        {
            return ChildFolders.Count == 0 && ChildFiles.Count == 0;
        }

        /// <summary>
        /// Makes sure this node is expanded
        /// </summary>
        public void Expand()
        {
            IsExpanded = true;
        }

        /// <summary>
        /// Makes sure this node is collapsed
        /// </summary>
        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// True if this folder node is a root node
        /// </summary>
        public bool IsRootNode
        {
            get
            {
                // Go ahead and trust the project folder's info to determine if this folder is the root node
                // There are cases in which the node's parent is null that are complicated to check for.
                // Ideally, there are no cases in which a folder without a parent will actually have a valid ParentId in the info
                // ie. root folders (non-removed) will always have a ParentId == 0
                return this.ProjectFolder.Info.ParentId.Value == 0;
            }
        }


        /// <summary>
        /// Add a folder node for the given folder
        /// </summary>
        /// <param name="pFolder"></param>
        /// <returns></returns>
        public ProjectFolderNode AddChild(IStudioProjectFolder pFolder)
        {
            var childNode = new ProjectFolderNode(this, pFolder, ViewModel);
            ChildFolders.Add(childNode);
            // Folder list is kept in natural name order after each add (for example "Item 2"
            // before "Item 10"); Children is only appended to, so its order can differ.
            ChildFolders.Sort((ProjectFolderNode a, ProjectFolderNode b) => _naturalComparer.Compare(a.ProjectFolder.Info.Name, b.ProjectFolder.Info.Name));

            Children.Add(childNode);
            return childNode;
        }

        /// <summary>
        /// Add a file node for a particular file
        /// </summary>
        /// <param name="pFile">P file.</param>
        /// <returns></returns>
        public ProjectFileNode AddChild(IStudioProjectFile pFile)
        {
            var childNode = new ProjectFileNode(this, pFile, ViewModel);
            ChildFiles.Add(childNode);
            // Files are sorted the same way, separately from folders.
            ChildFiles.Sort((ProjectFileNode a, ProjectFileNode b) => _naturalComparer.Compare(a.ProjectFile.Info.Name, b.ProjectFile.Info.Name));

            Children.Add(childNode);
            return childNode;
        }

        /// <summary>
        /// Removes a folder
        /// </summary>
        /// <param name="pFolder">P folder.</param>
        public void RemoveChild(ProjectFolderNode pFolder)
        {
            // Removal uses the node instance, so a different node for the same folder is not
            // removed.
            ChildFolders.Remove(pFolder);
            Children.Remove(pFolder);
        }

        /// <summary>
        /// Removes a file
        /// </summary>
        /// <param name="pFile">P file.</param>
        public void RemoveChild(ProjectFileNode pFile)
        {
            ChildFiles.Remove(pFile);
            Children.Remove(pFile);
        }

        /// <summary>
        /// Load our children (which includes the current state of all of our project's children
        /// </summary>
        protected override void LoadChildren()
        {
            // Only the typed lists are cleared here; Children is appended to without clearing.
            ChildFolders.Clear();
            ChildFiles.Clear();

            // load the folders
            var folders = ProjectFolder.GetFolders();
            // Children loaded in bulk are not sorted, unlike nodes added one at a time with
            // AddChild.
            foreach (var folder in folders)
            {
                ProjectFolderNode childNode = new ProjectFolderNode(this, folder, ViewModel);
                ChildFolders.Add(childNode);
                Children.Add(childNode);
            }

            // load the files
            var files = ProjectFolder.GetFiles();
            foreach (var file in files)
            {
                ProjectFileNode childNode = new ProjectFileNode(this, file, ViewModel);
                ChildFiles.Add(childNode);
                Children.Add(childNode);
            }
        }

        /// <summary>
        /// Checks for a file or folder with the given Id
        /// </summary>
        /// <returns><c>true</c>, if we find a file or folder with the given <paramref name="pId"> as ID, <c>false</c> otherwise.</returns>
        /// <param name="pId">PI.</param>
        public bool HasProjectItem(Int32 pId)
        {
            // never, return false
            if (HasDummyChild)
                return false;

            // Only direct children are checked, not deeper descendants.
            foreach (var file in ChildFiles)
            {
                if (file.ProjectFile.Info.Id.Value == pId)
                    return true;
            }

            foreach (var folder in ChildFolders)
            {
                if (folder.ProjectFolder.Info.Id.Value == pId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the folder name, for testing
        /// </summary>
        /// <returns>The string.</returns>
        public override String ToString()
        {
            return ProjectFolder.Info.Name;
        }

    }
}
