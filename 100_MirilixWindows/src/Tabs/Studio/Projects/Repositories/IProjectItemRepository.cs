/*
 * Declares two lookups over a project's items. One gives a file's revision history, newest first.
 * The other is a repository of files and folders keyed by integer IDs: it checks names, produces
 * unique file and folder names, adds and removes items, finds items by ID and walks the item tree.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Projects.Repositories
{
  public interface IProjectFileRevisionRepository
  {
    IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder (IStudioProjectFile targetFile);
  }

  public interface IProjectItemRepository
  {
    string GetURIFor(IStudioProjectItem targetItem);

    bool IsEmpty();

    bool HasItemWithName (int projectItemID, string name);
    bool HasFolderWithName (int projectItemID, string name);
    bool HasFileWithName (int projectItemID, string name);

    string GetUniqueFileName (int projectItemID, string desiredName);
    string GetUniqueFolderName (int projectItemID, string desiredName);

    void Add(IStudioProjectFile item);
    void Add(IStudioProjectFolder item);
    void Remove(IStudioProjectFile item);
    void Remove(IStudioProjectFolder item);

    /// <summary>
    /// Only the first two traversals return IStudioProjectItem, so they can yield files and folders
    /// alike; ParentTraversal and FindParentOf return only IStudioProjectFolder.
    /// </summary>
    IEnumerable<IStudioProjectItem> GetFirstLevelOf (int projectItemID);
    IEnumerable<IStudioProjectItem> DepthFirstTraversal (int projectItemID);
    IEnumerable<IStudioProjectFolder> ParentTraversal (int projectItemID);
    IStudioProjectFolder FindParentOf (int projectItemID);
    IStudioProjectFolder FindFolderByID(int projectFolderID);
    IStudioProjectFile FindFileByID(int projectFileID);
  }
}
