/*
 * In-memory index of one project's folders and files, held in two dictionaries keyed by ID, so a
 * file and a folder may share an ID. A folder lists its children only as FolderIds and FileIds,
 * and every lookup resolves those IDs through the dictionaries. An ID that is not loaded is
 * skipped or returns null, never an exception. The constructor registers the context's root
 * folder. The name checks, unique-name builders and traversals all read from this index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Application.ViewModels.Studio.Utils;

namespace Mirilix.Studio.Client
{
    public class ProjectItemRepository : IProjectItemRepository
    {
        /// <summary>
        /// The root folder must be registered before anything else, because the child lookups and
        /// the traversals start from folders that are already in the dictionary.
        /// </summary>
        public ProjectItemRepository(IProjectContext pProject)
        {
            m_oProject = pProject;

            m_oLoadedFolders = new Dictionary<int, IStudioProjectFolder>();
            m_oLoadedFiles = new Dictionary<int, IStudioProjectFile>();

            IStudioProjectFolder projectRootFolder = m_oProject.CreateRootFolder();
            m_oLoadedFolders.Add(projectRootFolder.ID, projectRootFolder);
        }

        private readonly IProjectContext m_oProject;
        private readonly Dictionary<int, IStudioProjectFolder> m_oLoadedFolders;
        private readonly Dictionary<int, IStudioProjectFile> m_oLoadedFiles;

        /// <summary>
        /// Composes the URI from the project's host name, its public ID and the item's path,
        /// through StudioPathString.
        /// </summary>
        public string GetURIFor(IStudioProjectItem targetItem)
        {
            return new StudioPathString(m_oProject.Hostname, m_oProject.PublicID, targetItem.Path).ToString();
        }

        public bool IsEmpty()
        {
            // Looks up the root by ID 0, so it relies on the root folder from the constructor
            // having that ID.
            IStudioProjectFolder projectRootFolder = FindFolderByID(0);
            return projectRootFolder.IsEmpty();
        }

        public bool HasItemWithName(int projectItemID, string name)
        {
            // An unknown or non-folder ID gives an empty child list, so the result is then false.
            // Matching ignores case under the current culture.
            IEnumerable<IStudioProjectItem> foundItems = GetFirstLevelOf(projectItemID);

            return foundItems.Any(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool HasFolderWithName(int projectItemID, string name)
        {
            IEnumerable<IStudioProjectItem> foundItems = GetFirstLevelOf(projectItemID).OfType<IStudioProjectFolder>();

            return foundItems.Any(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool HasFileWithName(int projectItemID, string name)
        {
            IEnumerable<IStudioProjectItem> foundItems = GetFirstLevelOf(projectItemID).OfType<IStudioProjectFile>();

            return foundItems.Any(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Keeps adding " (n)" before the extension until no direct child of the folder matches,
        /// ignoring case. For example, if "Plan.pdf" and "Plan (1).pdf" exist, it returns "Plan
        /// (2).pdf". The suffix is always built from desiredName, so suffixes never stack.
        /// </summary>
        public string GetUniqueFileName(int projectItemID, string desiredName)
        {
            string testName = desiredName;
            int index = 1;
            IEnumerable<IStudioProjectItem> foundItems = GetFirstLevelOf(projectItemID);

            // The lambda captures testName, so each Any call checks the latest candidate.
            // foundItems is a list that is built once, so checking it again does not repeat the
            // lookups.
            while (foundItems.Any(p => string.Equals(p.Name, testName, StringComparison.CurrentCultureIgnoreCase)))
            {
                testName = string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(desiredName), index, Path.GetExtension(desiredName));
                ++index;
            }

            return testName;
        }

        /// <summary>
        /// Same loop as GetUniqueFileName, but the suffix goes after the whole name, for example
        /// "v1.2" becomes "v1.2 (1)". It checks against files as well as folders.
        /// </summary>
        public string GetUniqueFolderName(int projectItemID, string desiredName)
        {
            string testName = desiredName;
            int index = 1;
            IEnumerable<IStudioProjectItem> foundItems = GetFirstLevelOf(projectItemID);

            while (foundItems.Any(p => string.Equals(p.Name, testName, StringComparison.CurrentCultureIgnoreCase)))
            {
                testName = string.Format("{0} ({1})", desiredName, index);
                ++index;
            }
            return testName;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a file with that ID is already loaded.
        /// </summary>
        public void Add(IStudioProjectFile item)
        {
            m_oLoadedFiles.Add(item.ID, item);
        }

        public void Add(IStudioProjectFolder item)
        {
            m_oLoadedFolders.Add(item.ID, item);
        }

        /// <summary>
        /// Removes only the index entry; the parent's FileIds is not changed here, and an unknown
        /// ID is ignored.
        /// </summary>
        public void Remove(IStudioProjectFile item)
        {
            m_oLoadedFiles.Remove(item.ID);
        }

        public void Remove(IStudioProjectFolder item)
        {
            // The traversal starts with the folder itself, so the folder is removed too, along
            // with every loaded descendant.
            IEnumerable<IStudioProjectItem> allChildren = DepthFirstTraversal(item);
            // Both lists are built before any removal, because the traversal is lazy and finds
            // children through the dictionaries. Removing entries while it still runs would lose
            // deeper descendants.
            List<IStudioProjectFile> foundFiles = allChildren.OfType<IStudioProjectFile>().ToList();
            List<IStudioProjectFolder> foundFolders = allChildren.OfType<IStudioProjectFolder>().ToList();

            foreach (var file in foundFiles)
            {
                Remove(file);
            }

            foreach (var folder in foundFolders)
            {
                m_oLoadedFolders.Remove(folder.ID);
            }
        }

        /// <summary>
        /// Returns subfolders first, then files, each in the folder's ID order. Child IDs that are
        /// not loaded are left out.
        /// </summary>
        public IEnumerable<IStudioProjectItem> GetFirstLevelOf(int projectItemID)
        {
            List<IStudioProjectItem> firstLevelOfItems = new List<IStudioProjectItem>();
            IStudioProjectFolder foundFolder = FindFolderByID(projectItemID);

            if (foundFolder != null)
            {
                foreach (int index in foundFolder.FolderIds)
                {
                    IStudioProjectFolder subFolder = FindFolderByID(index);
                    if (subFolder != null)
                        firstLevelOfItems.Add(subFolder);
                }

                foreach (int index in foundFolder.FileIds)
                {
                    IStudioProjectFile subFile = FindFileByID(index);
                    if (subFile != null)
                        firstLevelOfItems.Add(subFile);
                }
            }

            return firstLevelOfItems;
        }

        public IEnumerable<IStudioProjectItem> DepthFirstTraversal(int projectItemID)
        {
            // File IDs are checked before folder IDs, so a file wins when both share the ID. If
            // neither matches, the sequence holds a single null.
            IStudioProjectItem item = FindFileByID(projectItemID);

            if (item == null)
                item = FindFolderByID(projectItemID);

            foreach (IStudioProjectItem current in DepthFirstTraversal(item))
                yield return current;
        }

        /// <summary>
        /// Iterative pre-order walk with a stack, which avoids recursion depth limits. It yields
        /// the start item first. Subfolders are pushed before files, so a folder's last file comes
        /// out first, and files come out before subfolders.
        /// </summary>
        private IEnumerable<IStudioProjectItem> DepthFirstTraversal(IStudioProjectItem item)
        {
            Stack<IStudioProjectItem> stack = new Stack<IStudioProjectItem>();
            stack.Push(item);

            while (stack.Any())
            {
                IStudioProjectItem current = stack.Pop();
                yield return current;

                if (current is IStudioProjectFolder)
                {
                    IStudioProjectFolder currentFolder = current as IStudioProjectFolder;

                    foreach (int index in currentFolder.FolderIds)
                    {
                        IStudioProjectFolder subFolder = FindFolderByID(index);
                        if (subFolder != null)
                            stack.Push(subFolder);
                    }

                    foreach (int index in currentFolder.FileIds)
                    {
                        IStudioProjectFile subFile = FindFileByID(index);
                        if (subFile != null)
                            stack.Push(subFile);
                    }
                }
            }
        }

        /// <summary>
        /// Yields each ancestor from the direct parent up to the root, but not the item itself. The
        /// root or an unknown ID yields nothing. If a parent is not loaded, one null is yielded and
        /// the walk stops.
        /// </summary>
        public IEnumerable<IStudioProjectFolder> ParentTraversal(int projectItemID)
        {
            IStudioProjectItem projectItem = FindFileByID(projectItemID);
            if (projectItem == null)
            {
                projectItem = FindFolderByID(projectItemID);
            }

            while (projectItem != null && projectItem.ID != 0)
            {
                IStudioProjectFolder parent = FindFolderByID(projectItem.ParentFolderID);
                yield return parent;
                projectItem = parent;
            }
        }

        /// <summary>
        /// Returns null for an unknown ID, or when the parent folder is not loaded.
        /// </summary>
        public IStudioProjectFolder FindParentOf(int projectItemID)
        {
            IStudioProjectItem projectItem = FindFileByID(projectItemID);

            if (projectItem == null)
                projectItem = FindFolderByID(projectItemID);

            if (projectItem == null)
            {
                return null;
            }

            return FindFolderByID(projectItem.ParentFolderID);
        }

        public IStudioProjectFolder FindFolderByID(int projectFolderID)
        {
            IStudioProjectFolder foundFolder = null;
            // TryGetValue turns a missing ID into null, which every caller here checks for instead
            // of catching exceptions.
            if (m_oLoadedFolders.TryGetValue(projectFolderID, out foundFolder))
            {
                return foundFolder;
            }
            else
            {
                return null;
            }
        }

        public IStudioProjectFile FindFileByID(int projectFileID)
        {
            IStudioProjectFile foundFile = null;
            if (m_oLoadedFiles.TryGetValue(projectFileID, out foundFile))
            {
                return foundFile;
            }
            else
            {
                return null;
            }
        }
    }
}
