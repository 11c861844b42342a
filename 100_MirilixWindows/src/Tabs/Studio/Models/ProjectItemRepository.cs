/*
 * Keeps an in-memory index of one project's folders and files, each held in its own ID-keyed
 * dictionary. Items are linked only by each folder's child-ID lists and each item's parent ID. The
 * constructor asks the project for its root folder and registers it, and callers then Add and
 * Remove items as they appear. Name checks, unique-name generation and the traversals all resolve
 * IDs through FindFolderByID and FindFileByID, so a child ID missing from a map is skipped. A
 * second set of explicit interface members gives the studio client the same maps through its own
 * item types.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using Abstractions;

    public class ProjectItemRepository : IProjectItemRepository
    {
        private readonly IProject m_Project;
        /// <summary>
        /// Folders keyed by their ID; right after construction the root folder is its only entry.
        /// </summary>
        private readonly Dictionary<int, IProjectFolder> m_FolderMap;
        /// <summary>
        /// Files keyed by their ID, kept apart from folders, so a file and a folder may share an
        /// ID; lookups that accept either try the file map first.
        /// </summary>
        private readonly Dictionary<int, IProjectFile> m_FileMap;

        public ProjectItemRepository(IProject pProject)
        {
            m_Project = pProject;
            m_FolderMap = new Dictionary<int, IProjectFolder>();
            m_FileMap = new Dictionary<int, IProjectFile>();

            // The root comes from the project itself and must be registered here, because every
            // traversal and IsEmpty reach the tree through this map.
            IProjectFolder root = m_Project.CreateRootFolder();
            m_FolderMap.Add(root.ID, root);
        }

        #region IProjectItemRepository Members

        /// <summary>
        /// Builds the address from Keg.StudioURL, the project's PublicID and the item's Path;
        /// nothing here checks that the item is in the maps.
        /// </summary>
        public string GetURIFor(IProjectItem targetItem)
        {
            return new StudioPathString(DradeZa.APreferences.Keg.StudioURL, m_Project.PublicID, targetItem.Path).ToString();
        }

        /// <summary>
        /// Asks the folder stored under ID 0 whether it is empty, so the answer depends on the root
        /// being registered under that ID.
        /// </summary>
        public bool IsEmpty()
        {
            IProjectFolder root = this.FindFolderByID(0);
            return root.IsEmpty();
        }

        /// <summary>
        /// Compares against the direct children of the folder, folders and files alike, after
        /// lowercasing both names, so "Plan.PDF" matches "plan.pdf"; an unknown folder ID has no
        /// children and gives false.
        /// </summary>
        public bool HasItemWithName(int projectItemID, string name)
        {
            var items = this.GetFirstLevelOf(projectItemID);
            return items.Any(p => p.Name.ToLower() == name.ToLower());
        }

        public bool HasFolderWithName(int projectItemID, string name)
        {
            var items = this.GetFirstLevelOf(projectItemID).OfType<IProjectFolder>();
            return items.Any(p => p.Name.ToLower() == name.ToLower());
        }

        public bool HasFileWithName(int projectItemID, string name)
        {
            var items = this.GetFirstLevelOf(projectItemID).OfType<IProjectFile>();
            return items.Any(p => p.Name.ToLower() == name.ToLower());
        }

        /// <summary>
        /// Keeps the extension after the counter: with "report.pdf" and "report (1).pdf" already
        /// present it tries "report (1).pdf" and then returns "report (2).pdf".
        /// </summary>
        public string GetUniqueFileName(int projectItemID, string desiredName)
        {
            string name = desiredName;
            int count = 1;

            // The children are read once, so names added while looping are not seen; the match
            // against both folders and files is case-insensitive.
            var items = this.GetFirstLevelOf(projectItemID);
            while (items.Any(p => p.Name.ToLower() == name.ToLower()))
            {
                name = string.Format("{0} ({1}){2}",
                    Path.GetFileNameWithoutExtension(desiredName),
                    count,
                    Path.GetExtension(desiredName));
                count++;
            }
            return name;
        }

        /// <summary>
        /// Appends the counter to the whole name: with "Docs" taken it returns "Docs (1)", and
        /// "Docs.old" becomes "Docs.old (1)".
        /// </summary>
        public string GetUniqueFolderName(int projectItemID, string desiredName)
        {
            string name = desiredName;
            int count = 1;

            var items = this.GetFirstLevelOf(projectItemID);
            while (items.Any(p => p.Name.ToLower() == name.ToLower()))
            {
                name = string.Format("{0} ({1})",
                    desiredName,
                    count);
                count++;
            }
            return name;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the ID is already present; the parent's
        /// FileIds list is not touched here.
        /// </summary>
        public void Add(IProjectFile item)
        {
            m_FileMap.Add(item.ID, item);
        }

        public void Add(IProjectFolder item)
        {
            m_FolderMap.Add(item.ID, item);
        }

        /// <summary>
        /// Removing an ID that is not present does nothing.
        /// </summary>
        public void Remove(IProjectFile item)
        {
            m_FileMap.Remove(item.ID);
        }

        /// <summary>
        /// Walks the folder's whole subtree, which starts with the folder itself, so the folder and
        /// every file and folder below it that the maps can resolve leave the maps.
        /// </summary>
        public void Remove(IProjectFolder item)
        {
            var leaves = DepthFirstTraversal(item);
            // Both lists are filled before anything is removed, because the traversal is lazy and
            // resolves children through the maps that the loops below change.
            var files = leaves.OfType<IProjectFile>().ToList();
            var folders = leaves.OfType<IProjectFolder>().ToList();

            foreach (var file in files)
            {
                this.Remove(file);
            }

            foreach (var folder in folders)
            {
                m_FolderMap.Remove(folder.ID);
            }
        }

        /// Returns first-level-only items
        public IEnumerable<IProjectItem> GetFirstLevelOf(int projectItemID)
        {
            // Folders come before files in the result; a folder ID that is not in the map, or is a
            // file's ID, gives an empty list.
            List<IProjectItem> foundItems = new List<IProjectItem>();

            // find & include nested folders
            IProjectFolder parentFolder = this.FindFolderByID(projectItemID);
            if (parentFolder != null)
            {
                foreach (int childFolderId in parentFolder.FolderIds)
                {
                    IProjectFolder childFolder = this.FindFolderByID(childFolderId);
                    if (childFolder != null)
                    {
                        foundItems.Add(childFolder);
                    }
                }

                // find & include nested files
                foreach (int childFileId in parentFolder.FileIds)
                {
                    IProjectFile childFile = this.FindFileByID(childFileId);
                    if (childFile != null)
                    {
                        foundItems.Add(childFile);
                    }
                }
            }

            return foundItems;
        }

        /// Returns recursive files/folders w/ alpha non-sorting
        public IEnumerable<IProjectItem> DepthFirstTraversal(int projectItemID)
        {
            IProjectItem projectItem = this.FindFileByID(projectItemID);
            if (projectItem == null)
                projectItem = this.FindFolderByID(projectItemID);

            // If the ID is in neither map, null is yielded as the single result.
            foreach (IProjectItem item in DepthFirstTraversal(projectItem))
                yield return item;
        }

        /// <summary>
        /// Pre-order walk with an explicit stack: each item is yielded when popped, then its
        /// resolvable children are pushed. Because folders are pushed before files, a folder with
        /// FolderIds [a, b] and FileIds [x, y] yields itself, y, x, then b with its subtree, then a
        /// with its subtree.
        /// </summary>
        private IEnumerable<IProjectItem> DepthFirstTraversal(IProjectItem projectItem)
        {
            Stack<IProjectItem> itemsToProcess = new Stack<IProjectItem>();
            itemsToProcess.Push(projectItem);

            IProjectItem currentItem = null;

            while (itemsToProcess.Any())
            {
                currentItem = itemsToProcess.Pop();
                yield return currentItem;

                IProjectFolder folder = currentItem as IProjectFolder;
                if (folder != null)
                {
                    // include child-folders
                    foreach (int childFolderId in folder.FolderIds)
                    {
                        IProjectFolder childfolder = this.FindFolderByID(childFolderId);
                        if (childfolder != null)
                        {
                            itemsToProcess.Push(childfolder);
                        }
                    }

                    // include child-files
                    foreach (int childFileId in folder.FileIds)
                    {
                        IProjectFile childFile = this.FindFileByID(childFileId);
                        if (childFile != null)
                        {
                            itemsToProcess.Push(childFile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields each ancestor folder from the immediate parent up to the root, inclusive. Only the
        /// starting ID is looked up as a file first; the ancestors are folders. Stops once it
        /// reaches ID 0 or an ID it cannot find.
        /// </summary>
        public IEnumerable<IProjectFolder> ParentTraversal(int projectItemID)
        {
            IProjectItem foundItem = this.FindFileByID(projectItemID);
            if (foundItem == null)
                foundItem = this.FindFolderByID(projectItemID);

            while (foundItem != null && foundItem.ID != 0) // id 0 is always root
            {
                // May yield null when ParentFolderID names a folder that is not in the map; the
                // loop then ends.
                IProjectFolder parent = this.FindFolderByID(foundItem.ParentFolderID);
                yield return parent;
                foundItem = parent;
            }
        }

        /// <summary>
        /// Returns null when the ID is in neither map or when the item's ParentFolderID is not a
        /// registered folder.
        /// </summary>
        public IProjectFolder FindParentOf(int projectItemID)
        {
            IProjectItem foundItem = this.FindFileByID(projectItemID);
            if (foundItem == null)
                foundItem = this.FindFolderByID(projectItemID);

            if (foundItem == null)
                return null;

            IProjectFolder parentFolder = this.FindFolderByID(foundItem.ParentFolderID);
            return parentFolder;
        }

        /// <summary>
        /// TryGetValue keeps a missing ID from throwing; callers get null and must check for it.
        /// </summary>
        public IProjectFolder FindFolderByID(int projectFolderID)
        {
            IProjectFolder foundFolder = null;
            if (m_FolderMap.TryGetValue(projectFolderID, out foundFolder))
            {
                return foundFolder;
            }
            else
            {
                return null;
            }
        }

        public IProjectFile FindFileByID(int projectFileID)
        {
            IProjectFile foundFile = null;
            if (m_FileMap.TryGetValue(projectFileID, out foundFile))
            {
                return foundFile;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Studio client's IProjectItemRepository Members

        /// <summary>
        /// The studio client's forms of the items: the maps hold this tab's items, so an item added
        /// here is one of them; lookups and removals go by ID.
        /// </summary>
        string Mirilix.Studio.Client.IProjectItemRepository.GetURIFor(Mirilix.Studio.Client.IStudioProjectItem targetItem)
        {
            return new StudioPathString(DradeZa.APreferences.Keg.StudioURL, m_Project.PublicID, targetItem.Path).ToString();
        }

        void Mirilix.Studio.Client.IProjectItemRepository.Add(Mirilix.Studio.Client.IStudioProjectFile item)
        {
            // The client's file must also be this tab's IProjectFile; any other implementation
            // makes the cast throw InvalidCastException.
            Add((IProjectFile)item);
        }

        void Mirilix.Studio.Client.IProjectItemRepository.Add(Mirilix.Studio.Client.IStudioProjectFolder item)
        {
            Add((IProjectFolder)item);
        }

        void Mirilix.Studio.Client.IProjectItemRepository.Remove(Mirilix.Studio.Client.IStudioProjectFile item)
        {
            // Removes only the file's own map entry, by ID.
            m_FileMap.Remove(item.ID);
        }

        void Mirilix.Studio.Client.IProjectItemRepository.Remove(Mirilix.Studio.Client.IStudioProjectFolder item)
        {
            // The stored folder is looked up by ID so the subtree removal runs on it; an ID that
            // is not registered is ignored.
            var folder = FindFolderByID(item.ID);
            if (folder != null)
            {
                Remove(folder);
            }
        }

        IEnumerable<Mirilix.Studio.Client.IStudioProjectItem> Mirilix.Studio.Client.IProjectItemRepository.GetFirstLevelOf(int projectItemID)
        {
            // Cast is lazy, so each item is converted only as the caller enumerates.
            return GetFirstLevelOf(projectItemID).Cast<Mirilix.Studio.Client.IStudioProjectItem>();
        }

        IEnumerable<Mirilix.Studio.Client.IStudioProjectItem> Mirilix.Studio.Client.IProjectItemRepository.DepthFirstTraversal(int projectItemID)
        {
            return DepthFirstTraversal(projectItemID).Cast<Mirilix.Studio.Client.IStudioProjectItem>();
        }

        IEnumerable<Mirilix.Studio.Client.IStudioProjectFolder> Mirilix.Studio.Client.IProjectItemRepository.ParentTraversal(int projectItemID)
        {
            // Returned without Cast, which compiles only because IProjectFolder converts to the
            // client folder type and IEnumerable<T> is covariant.
            return ParentTraversal(projectItemID);
        }

        Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectItemRepository.FindParentOf(int projectItemID)
        {
            return FindParentOf(projectItemID);
        }

        Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectItemRepository.FindFolderByID(int projectFolderID)
        {
            return FindFolderByID(projectFolderID);
        }

        Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectItemRepository.FindFileByID(int projectFileID)
        {
            return FindFileByID(projectFileID);
        }

        #endregion
    }
}
