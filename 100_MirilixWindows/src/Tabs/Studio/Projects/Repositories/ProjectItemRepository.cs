/*
 * Keeps an in-memory index of one project's folders and files by integer ID and answers tree
 * questions over it. The constructor asks the project for its root folder and registers it; after
 * that, items are registered with Add and dropped with Remove. A folder holds only the IDs of its
 * children (FolderIds, FileIds), so every tree walk resolves those IDs through FindFolderByID and
 * FindFileByID and skips IDs that are not registered. Name checks and unique-name generation
 * compare names case-insensitively among the direct children of one folder, and IsEmpty and
 * ParentTraversal treat ID 0 as the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Projects.Repositories
{
  public class ProjectItemRepository : IProjectItemRepository
  {
    /// <summary>
    /// The indexed project; it creates the root folder and supplies the public ID used in URIs.
    /// </summary>
    private readonly IStudioProject fMTProject;
    /// <summary>
    /// Folder registry keyed by ID and the only source for folder lookups, so a folder missing here
    /// is invisible to every traversal even if its parent lists its ID.
    /// </summary>
    private readonly Dictionary<int, IStudioProjectFolder> fMTFolderById;
    /// <summary>
    /// File registry keyed by ID, with the same rule as the folder registry: an unregistered file
    /// is skipped wherever it is listed.
    /// </summary>
    private readonly Dictionary<int, IStudioProjectFile> fMTFileById;

    public ProjectItemRepository(IStudioProject pProject)
    {
      fMTProject = pProject;
      fMTFolderById = new Dictionary<int, IStudioProjectFolder>();
      fMTFileById = new Dictionary<int, IStudioProjectFile>();

      // Create the Root
      IStudioProjectFolder root = fMTProject.CreateRootFolder();
      // Registering the root makes it reachable by its ID; Dictionary.Add throws ArgumentException
      // on a duplicate ID, here and in both Add overloads.
      fMTFolderById.Add(root.ID, root);
    }

    public string GetURIFor(IStudioProjectItem targetItem)
    {
      // The URI combines the display hostname, the project's public ID and the item's Path; its
      // exact format comes from StudioPathString.
      string hostname = StudioManager.HostnameProvider.DisplayHostname;

      return new Mirilix.Framework.DMS.StudioPathString(hostname, fMTProject.PublicID,
          targetItem.Path).ToString();
    }

    public bool IsEmpty()
    {
      // Looks the root up by the fixed ID 0, so this relies on the constructor's root folder
      // having been registered under ID 0.
      IStudioProjectFolder root = this.FindFolderByID(0);

      return root.IsEmpty();
    }

    public bool HasItemWithName(int projectItemID, string name)
    {
      IEnumerable<IStudioProjectItem> items = this.GetFirstLevelOf(projectItemID);

      // Both sides are lowercased, so "Readme.TXT" matches "readme.txt"; folders and files both
      // count, and only direct children are checked.
      return items.Any(p => (p.Name.ToLower() == name.ToLower()));
    }

    public bool HasFolderWithName(int projectItemID, string name)
    {
      // Same case-insensitive check restricted to child folders, so a file with the given name
      // does not count.
      IEnumerable<IStudioProjectFolder> folders = 
        this.GetFirstLevelOf(projectItemID).OfType<IStudioProjectFolder>();

      return folders.Any(p => (p.Name.ToLower() == name.ToLower()));
    }
    
    public bool HasFileWithName(int projectItemID, string name)
    {
      // Same case-insensitive check restricted to child files, so a folder with the given name
      // does not count.
      IEnumerable<IStudioProjectFile> files = 
        this.GetFirstLevelOf(projectItemID).OfType<IStudioProjectFile>();

      return files.Any(p => (p.Name.ToLower() == name.ToLower()));
    }

    public string GetUniqueFileName(int projectItemID, string desiredName)
    {
      string name = desiredName;
      int counter = 1;

      // Children are re-read on every pass; an unknown folder ID gives no children, so desiredName
      // is returned unchanged.
      while (this.GetFirstLevelOf(projectItemID).Any(p => (p.Name.ToLower() == name.ToLower())))
      {
        // The counter goes between base name and extension: "report.pdf" becomes "report (1).pdf",
        // then "report (2).pdf", until no child of either kind has that name.
        name = string.Format("{0} ({1}){2}", 
                             Path.GetFileNameWithoutExtension(desiredName),
                             counter, Path.GetExtension(desiredName));
        counter++;
      }

      return name;
    }

    public string GetUniqueFolderName(int projectItemID, string desiredName)
    {
      string name = desiredName;
      int counter = 1;

      while (this.GetFirstLevelOf(projectItemID).Any(p => (p.Name.ToLower() == name.ToLower())))
      {
        // Unlike the file variant, the counter is appended to the whole name, so "Data.v2" becomes
        // "Data.v2 (1)".
        name = string.Format("{0} ({1})", desiredName, counter);
        counter++;
      }

      return name;
    }

    public void Add(IStudioProjectFile item)
    {
      // Only registers the file by ID; no folder's FileIds is changed here.
      fMTFileById.Add(item.ID, item);
    }

    public void Add(IStudioProjectFolder item)
    {
      fMTFolderById.Add(item.ID, item);
    }

    public void Remove(IStudioProjectFile item)
    {
      // Drops only the registry entry; Dictionary.Remove ignores an absent ID, and the parent's
      // FileIds is left unchanged.
      fMTFileById.Remove(item.ID);
    }

    public void Remove(IStudioProjectFolder item)
    {
      // The traversal starts at the folder itself, so it and every registered descendant are
      // removed. The lazy sequence is enumerated twice, both times before any entry is removed, so
      // both lists see the same tree.
      IEnumerable<IStudioProjectItem> allItems = this.DepthFirstTraversal(item);
      List<IStudioProjectFile> allFiles = allItems.OfType<IStudioProjectFile>().ToList();
      List<IStudioProjectFolder> allFolders = allItems.OfType<IStudioProjectFolder>().ToList();

      foreach (IStudioProjectFile file in allFiles)
      {
        this.Remove(file);
      }

      foreach (IStudioProjectFolder folder in allFolders)
      {
        // Folders are removed straight from the map; calling this overload again would start a new
        // traversal for each subfolder.
        fMTFolderById.Remove(folder.ID);
      }
    }

    /// <summary>
    /// Child folders come first in FolderIds order, then files in FileIds order; a file ID or
    /// unknown ID gives an empty list, never null.
    /// </summary>
    public IEnumerable<IStudioProjectItem> GetFirstLevelOf(int projectItemID)
    {
      var items = new List<IStudioProjectItem>();
      IStudioProjectFolder target = this.FindFolderByID(projectItemID);
      if (target != null)
      {
        IStudioProjectFolder folder;
        foreach (int folderID in target.FolderIds)
        {
          folder = this.FindFolderByID(folderID);
          if (folder != null)
            items.Add(folder);
        }

        IStudioProjectFile file;
        foreach (int fileID in target.FileIds)
        {
          file = this.FindFileByID(fileID);
          if (file != null)
            items.Add(file);
        }
      }
      return items;
    }

    public IEnumerable<IStudioProjectItem> DepthFirstTraversal(int projectItemID)
    {
      // The file registry is tried first, so if a file and a folder share an ID the file is the
      // one traversed.
      IStudioProjectItem first = this.FindFileByID(projectItemID);
      if (first == null)
      {
        first = this.FindFolderByID(projectItemID);
      }

      // When neither map holds the ID, null is yielded as the single result.
      foreach (IStudioProjectItem item in this.DepthFirstTraversal(first))
        yield return item;
    }

    /// <summary>
    /// Iterative pre-order walk with an explicit stack, resolved lazily as enumeration proceeds.
    /// Because folders are pushed before files, files pop first and sibling order is reversed: a
    /// folder with subfolders A, B and files x, y yields folder, y, x, B and B's subtree, then A
    /// and its subtree. A null start is yielded once and ends the loop.
    /// </summary>
    private IEnumerable<IStudioProjectItem> DepthFirstTraversal(IStudioProjectItem first)
    {
      var stack = new Stack<IStudioProjectItem>();
      stack.Push(first);

      while (stack.Any())
      {
        IStudioProjectItem item = stack.Pop();
        yield return item;

        if (item is IStudioProjectFolder)
        {
          var folder = item as IStudioProjectFolder;

          IStudioProjectFolder child;
          foreach (int folderID in folder.FolderIds)
          {
            child = this.FindFolderByID(folderID);
            if (child != null)
              stack.Push(child);
          }

          IStudioProjectFile file;
          foreach (int fileID in folder.FileIds)
          {
            file = this.FindFileByID(fileID);
            if (file != null)
              stack.Push(file);
          }
        }
      }
    }
    
    /// <summary>
    /// Yields ancestors from the immediate parent up to the root and stops once the current item
    /// has ID 0, so the root yields nothing and a top-level item yields only the root; an unknown
    /// ID yields nothing.
    /// </summary>
    public IEnumerable<IStudioProjectFolder> ParentTraversal(int projectItemID)
    {
      IStudioProjectItem item = this.FindFileByID(projectItemID);
      if (item == null)
        item = this.FindFolderByID(projectItemID);

      while ((item != null) && (item.ID != 0))
      {
        // May yield null if a parent ID is not registered, and the loop then ends.
        IStudioProjectFolder parent = this.FindFolderByID(item.ParentFolderID);
        yield return parent;
        item = parent;
      }
    }

    /// <summary>
    /// Returns null both for an unknown ID and for a parent ID that is not registered.
    /// </summary>
    public IStudioProjectFolder FindParentOf(int projectItemID)
    {
      IStudioProjectItem item = this.FindFileByID(projectItemID);
      if (item == null)
        item = this.FindFolderByID(projectItemID);

      if (item == null)
        return null;

      return this.FindFolderByID(item.ParentFolderID);
    }

    public IStudioProjectFolder FindFolderByID(int projectFolderID)
    {
      IStudioProjectFolder folder = null;
      // TryGetValue turns a missing key into null instead of KeyNotFoundException, which the
      // traversals rely on to skip unregistered children.
      if (fMTFolderById.TryGetValue(projectFolderID, out folder))
        return folder;

      return null;
    }

    public IStudioProjectFile FindFileByID(int projectFileID)
    {
      IStudioProjectFile file = null;
      if (fMTFileById.TryGetValue(projectFileID, out file))
        return file;

      return null;
    }
  }
}
