using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Represents Project contents as a tree
    /// </summary>
    public class ProjectFileTree
    {
        /// <summary>
        /// Construct a new ProjectFileTree for the given root folder
        /// </summary>
        /// <param name="pRoot"></param>
        /// <param name="pViewModel"></param>
        public ProjectFileTree(IStudioProjectFolder pRoot, StudioProjectViewModel pViewModel)
        {
            RootNode = new ProjectFolderNode(null, pRoot, pViewModel);
            RootCollection = new ObservableCollection<ProjectFolderNode>() { RootNode };
        }

        /// <summary>
        /// The top of the currently displayed hierarchy
        /// </summary>
        public ProjectFolderNode RootNode { get; set; }

        /// <summary>
        /// Root node as a collection for WPF binding
        /// </summary>
        public ObservableCollection<ProjectFolderNode> RootCollection { get; set; }

        /// <summary>
        /// True if the root node has no children
        /// </summary>
        public bool IsEmpty { get { return RootNode.Children.Count == 0; } }

        /// <summary>
        /// True if the root node has any children
        /// </summary>
        public bool HasChildren { get { return !IsEmpty; } }

        #region - GetNode

        /// <summary>
        /// Makes sure the given path is expanded, if it is a folder, and loaded.
        /// </summary>
        /// <param name="pPath"></param>
        public void ExpandPath(String pPath)
        {
            // locate the given path within our tree
            List<ProjectFolderNode> children = RootNode.ChildFolders;
            // Segment 0 is skipped by the loop, so paths are expected to begin with "/" (for
            // example "/Docs/Plans/a.pdf" gives "", "Docs", "Plans", "a.pdf"); the last segment is
            // treated as a file name and never expanded.
            ProjectFolderNode folder = RootNode;
            String[] splitPath = pPath.Split(new Char[] { '/' });

            // traverse path down to the final file name
            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                // find the given path node for each path segment &
                // expand it if possible
                folder = children.Find((ProjectFolderNode a) => a.ProjectFolder.Info.Name.ToLower() == splitPath[i].ToLower());
                // A missing segment is skipped rather than ending the walk, so the next segment is
                // searched in the last folder's children that was found.
                if (folder != null)
                {
                    if (!folder.IsExpanded)
                        folder.ViewModel.ExpandFolderAndUpdateUI(folder, true);

                    // Read after expanding, so the child list reflects folders loaded by that
                    // expansion.
                    children = folder.ChildFolders;
                }
            }
        }

        /// <summary>
        /// Get the file node for the given path from the nodes already loaded
        /// </summary>
        /// <param name="pPath"></param>
        public ProjectFileNode GetFileNodeForPath(String pPath)
        {
            // locate the given path within our tree
            List<ProjectFolderNode> children = RootNode.ChildFolders;
            ProjectFolderNode folder = RootNode;
            // Searches only nodes already loaded; unexpanded folders give null rather than a load
            // from the server.
            String[] splitPath = pPath.Split(new Char[] { '/' });

            // traverse path down to the final file name
            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                folder = children.Find((ProjectFolderNode a) => String.Equals(a.ProjectFolder.Info.Name, splitPath[i], System.StringComparison.OrdinalIgnoreCase));
                if (folder == null)
                    return null;

                children = folder.ChildFolders;
            }

            // return the file node from the folder
            ProjectFileNode file = folder.ChildFiles.Find((ProjectFileNode a) => String.Equals(a.ProjectFile.Info.Name, splitPath[splitPath.Length - 1], System.StringComparison.OrdinalIgnoreCase));
            return file;
        }

        /// <summary>
        /// Returns the folder node for the given path
        /// </summary>
        /// <param name="pPath"></param>
        /// <returns>null if it can't be found</returns>
        public ProjectFolderNode GetFolderNode(String pPath)
        {
            // if our root is the one, return it
            var folder = RootNode;
            // The root matches on its full path, compared case-insensitively under the current
            // culture, unlike the ordinal comparison used for files.
            if (String.Equals(folder.ProjectFolder.Info.Path, pPath, System.StringComparison.CurrentCultureIgnoreCase))
                return folder;

            // locate the given path within our tree
            List<ProjectFolderNode> children = RootNode.ChildFolders;

            // As with files, the first segment is skipped and the last one names the folder looked
            // up in its parent.
            String[] splitPath = pPath.Split(new Char[] { '/' });
            var ignoreCase = System.StringComparison.CurrentCultureIgnoreCase;

            // traverse path down to the final folder name
            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                folder = children.Find(p => String.Equals(p.ProjectFolder.Info.Name, splitPath[i], ignoreCase));
                if (folder == null)
                    return null;

                children = folder.ChildFolders;
            }

            return folder.ChildFolders.Find(p => String.Equals(p.ProjectFolder.Info.Name, splitPath[splitPath.Length - 1], ignoreCase));
        }

        /// <summary>
        /// Finds the file node for the given file id.
        /// </summary>
        /// <param name="pId"></param>
        public ProjectFileNode GetFileNodeForId(Int32 pId, ProjectFolderNode pParent)
        {
            // first look at our child files for a match
            foreach (var file in pParent.ChildFiles)
            {
                // Files of a folder are checked before any subfolder, so a match closer to pParent
                // wins; the whole loaded subtree is searched depth-first.
                if (file.ProjectFile.Info.Id.Value == pId)
                    return file;
            }

            // enumerate our child folders - search children first
            foreach (var folder in pParent.ChildFolders)
            {
                var file = GetFileNodeForId(pId, folder);
                if (file != null)
                    return file;
            }

            // Null also when the id sits only in folders whose children are not yet loaded.
            return null;
        }

        #endregion
    }
}
