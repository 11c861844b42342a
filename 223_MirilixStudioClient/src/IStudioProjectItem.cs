/*
 * Declares the members shared by project files and folders, each linking back to its
 * IProjectContext through Project. The three sync-state methods take an IProjectItemRepository to
 * search, and ClearIncludedItemsCache sits beside HasIncludedItems.
 */
using System;

using Mirilix.Studio.Client.Cache;

namespace Mirilix.Studio.Client
{
    public interface IStudioProjectItem
    {
        Int32 ID { get; }
        Guid GUID { get; }
        SyncState SyncState { get; }
        Boolean HasIncludedItems();
        Int32 ParentFolderID { get; }
        String Name { get; }
        DateTime Created { get; }
        String Path { get; }
        Nullable<Int32> Permission { get; }

        IProjectContext Project { get; }

        void ClearIncludedItemsCache();
        SyncState ComputeSyncState(IProjectItemRepository search);
        SyncState ToggleSyncState(IProjectItemRepository search);
        SyncState ClearSyncState(IProjectItemRepository search);
    }
}
