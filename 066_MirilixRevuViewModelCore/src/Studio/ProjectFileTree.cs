/*
 * Models a project's folder hierarchy as a tree of folder and file nodes under one root
 * ProjectFolderNode, and finds nodes in it by path or by id. The synchronous path lookups split
 * slash-separated paths, skip the first segment, walk folders by name case-insensitively and match
 * the last segment as the target. The async path lookup and the id lookups instead search
 * depth-first through the whole subtree given. ExpandPath walks a path the same way, expanding
 * each folder it passes through that folder's view model.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class ProjectFileTree : IProjectFileTree
    {
        public ProjectFileTree(IStudioProjectFolder pRoot, IStudioProjectViewModel pViewModel)
        {
            // The root node has a null parent; RootCollection holds only that node, so a
            // list-bound view sees a single top-level entry.
            RootNode = new ProjectFolderNode(null, pRoot, pViewModel);
            RootCollection = new ObservableCollection<IProjectFolderNode>
            {
                RootNode
            };
        }

        public IProjectFolderNode RootNode { get; set; }

        public ObservableCollection<IProjectFolderNode> RootCollection { get; set; }

        /// <summary>
        /// Counts only the root's direct children, so a root holding one empty folder is not empty.
        /// </summary>
        public bool IsEmpty => RootNode.Children.Count == 0;
        public bool HasChildren => !IsEmpty;

        /// <summary>
        /// Depth-first, with each folder's files checked before its subfolders; a file matches when
        /// its working-copy path or remote path equals pPath exactly, case-sensitive. The first
        /// match wins, otherwise null.
        /// </summary>
        public async Task<IProjectFileNode> GetFileNodeForPath(string pPath, IProjectFolderNode pParent)
        {
            foreach (IProjectFileNode file in pParent.ChildFiles)
            {
                // Each working-copy path is awaited in turn, so files are checked one at a time.
                string localPath = await file.ProjectFile.GetWorkingCopyPath();
                string remotePath = file.ViewModel.GetRemoteFilePath(file);

                if (localPath == pPath || remotePath == pPath)
                {
                    return file;
                }
            }

            foreach (IProjectFolderNode folder in pParent.ChildFolders)
            {
                IProjectFileNode file = await GetFileNodeForPath(pPath, folder);
                if (file != null)
                {
                    return file;
                }
            }

            return null;
        }

        public void ExpandPath(string pPath)
        {
            List<IProjectFolderNode> folders = RootNode.ChildFolders;

            string[] splitPath = pPath.Split('/');

            // For "/A/B/f.pdf" the split gives ["", "A", "B", "f.pdf"]; the loop visits only "A"
            // and "B", skipping the leading segment and the last one, which names the target and
            // is not expanded.
            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                IProjectFolderNode folder = folders.Find(a => a.ProjectFolder.Info.Name.ToLower() == splitPath[i].ToLower());

                // A segment with no matching folder is skipped without descending, so the next
                // segment is searched for at the same level.
                if (folder != null)
                {
                    if (!folder.IsExpanded)
                    {
                        // Expansion goes through the folder's view model, and only after it are
                        // the folder's ChildFolders read for the next segment.
                        folder.ViewModel.ExpandFolderAndUpdateUI(folder, true);
                    }
                    folders = folder.ChildFolders;
                }
            }
        }

        public IProjectFileNode GetFileNodeForPath(string pPath)
        {
            List<IProjectFolderNode> folders = RootNode.ChildFolders;

            IProjectFolderNode currentFolder = RootNode;

            string[] splitPath = pPath.Split('/');

            // Walks folders as ExpandPath does, but a missing folder ends the search with null;
            // with "/f.pdf" the loop doesn't run and the file is searched for among the root's
            // files.
            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                currentFolder = folders.Find(a => string.Equals(a.ProjectFolder.Info.Name, splitPath[i], StringComparison.OrdinalIgnoreCase));
                if (currentFolder == null)
                {
                    return null;
                }
                else
                {
                    folders = currentFolder.ChildFolders;
                }
            }

            // Matches the last segment against file names, ordinal and case-insensitive.
            IProjectFileNode file = currentFolder.ChildFiles.Find(a => string.Equals(a.ProjectFile.Info.Name, splitPath[splitPath.Length - 1], StringComparison.OrdinalIgnoreCase));
            return file;
        }

        public IProjectFolderNode GetFolderNodeForPath(string pPath)
        {
            IProjectFolderNode currentFolder = RootNode;
            // The root is compared by its full Path rather than by name segments, so passing the
            // root's own path returns it at once.
            if (string.Equals(currentFolder.ProjectFolder.Info.Path, pPath, StringComparison.CurrentCultureIgnoreCase))
            {
                return currentFolder;
            }

            List<IProjectFolderNode> folders = RootNode.ChildFolders;

            string[] splitPath = pPath.Split('/');
            // Culture-aware ignore-case comparison here, unlike the ordinal one used for file
            // paths.
            StringComparison caseInsensitive = StringComparison.CurrentCultureIgnoreCase;

            for (int i = 1; i < splitPath.Length - 1; i++)
            {
                currentFolder = folders.Find(p => string.Equals(p.ProjectFolder.Info.Name, splitPath[i], caseInsensitive));
                if (currentFolder == null)
                {
                    return null;
                }
                else
                {
                    folders = currentFolder.ChildFolders;
                }
            }

            // The last segment is searched for among child folders, so "/A/B" returns folder B
            // under A.
            IProjectFolderNode file = currentFolder.ChildFolders.Find(p => string.Equals(p.ProjectFolder.Info.Name, splitPath[splitPath.Length - 1], caseInsensitive));
            return file;
        }

        /// <summary>
        /// Depth-first search comparing each file's Info.Id.Value with pId, checking a folder's
        /// files before its subfolders.
        /// </summary>
        public IProjectFileNode GetFileNodeForId(int pId, IProjectFolderNode pParent)
        {
            foreach (IProjectFileNode file in pParent.ChildFiles)
            {
                if (file.ProjectFile.Info.Id.Value == pId)
                {
                    return file;
                }
            }

            foreach (IProjectFolderNode folder in pParent.ChildFolders)
            {
                IProjectFileNode file = GetFileNodeForId(pId, folder);

                if (file != null)
                {
                    return file;
                }
            }

            return null;
        }

        public IProjectFolderNode GetFolderNodeForId(int pId, IProjectFolderNode pParent)
        {
            // pParent itself is never compared: all its direct child folders are checked by Id
            // before any of them is searched recursively.
            foreach (IProjectFolderNode folder in pParent.ChildFolders)
            {
                if (folder.Id == pId)
                {
                    return folder;
                }
            }

            foreach (IProjectFolderNode folder in pParent.ChildFolders)
            {
                IProjectFolderNode returnFolder = GetFolderNodeForId(pId, folder);

                if (returnFolder != null)
                {
                    return returnFolder;
                }
            }

            return null;
        }
    }
}
