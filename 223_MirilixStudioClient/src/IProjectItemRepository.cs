/*
 * Declares lookup and bookkeeping over a project's files and folders, addressed by integer item
 * IDs. Callers can test names, get unique file or folder names under an item, add and remove
 * either kind, list one level or a depth-first walk, walk up through parent folders, and find
 * items by ID. IsEmpty takes no ID, so it asks about the repository as a whole.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public interface IProjectItemRepository
    {

        String GetURIFor(IStudioProjectItem targetItem);
        Boolean IsEmpty();
        Boolean HasItemWithName(Int32 projectItemID, String name);
        Boolean HasFolderWithName(Int32 projectItemID, String name);
        Boolean HasFileWithName(Int32 projectItemID, String name);
        String GetUniqueFileName(Int32 projectItemID, String desiredName);
        String GetUniqueFolderName(Int32 projectItemID, String desiredName);

        void Add(IStudioProjectFile item);
        void Add(IStudioProjectFolder item);
        void Remove(IStudioProjectFile item);
        void Remove(IStudioProjectFolder item);

        IEnumerable<IStudioProjectItem> GetFirstLevelOf(Int32 projectItemID);
        IEnumerable<IStudioProjectItem> DepthFirstTraversal(Int32 projectItemID);
        IEnumerable<IStudioProjectFolder> ParentTraversal(Int32 projectItemID);

        IStudioProjectFolder FindParentOf(Int32 projectItemID);
        IStudioProjectFolder FindFolderByID(Int32 projectFolderID);
        IStudioProjectFile FindFileByID(Int32 projectFileID);


    }
}
