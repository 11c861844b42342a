/*
 * Tab-side store of project files and folders, built on the studio client's repository. It offers
 * add and remove overloads for each kind, lookup by ID, parent finding, and name checks and unique
 * names scoped to a projectItemID. It also offers first-level, depth-first and parent traversals.
 * IProjectContext inherits it, so FileFor tries FindFileByID here before LoadProjectFileByID.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using System.Collections.Generic;

    public interface IProjectItemRepository : Mirilix.Studio.Client.IProjectItemRepository
    {
        string GetURIFor(IProjectItem targetItem);

        bool IsEmpty();

        bool HasItemWithName(int projectItemID, string name);

        bool HasFolderWithName(int projectItemID, string name);

        bool HasFileWithName(int projectItemID, string name);

        string GetUniqueFileName(int projectItemID, string desiredName);

        string GetUniqueFolderName(int projectItemID, string desiredName);

        void Add(IProjectFile item);

        void Add(IProjectFolder item);

        void Remove(IProjectFile item);

        void Remove(IProjectFolder item);

        IEnumerable<IProjectItem> GetFirstLevelOf(int projectItemID);

        IEnumerable<IProjectItem> DepthFirstTraversal(int projectItemID);

        IEnumerable<IProjectFolder> ParentTraversal(int projectItemID);

        IProjectFolder FindParentOf(int projectItemID);

        IProjectFolder FindFolderByID(int projectFolderID);

        IProjectFile FindFileByID(int projectFileID);
    }
}
