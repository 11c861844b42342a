/*
 * Common shape of files and folders; IProjectFile and IProjectFolder redeclare its first nine
 * members with new. The three sync-state methods take an IProjectItemRepository, so an item's sync
 * state is worked out with access to other items.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Studio.Client.Cache;
    using System;

    public interface IProjectItem
    {
        int ID { get; }

        Guid GUID { get; }

        SyncState SyncState { get; }

        bool HasIncludedItems();

        int ParentFolderID { get; }

        string Name { get; }

        DateTime Created { get; }

        string Path { get; }

        void ClearIncludedItemsCache();

        SyncState ComputeSyncState(IProjectItemRepository search);

        SyncState ToggleSyncState(IProjectItemRepository search);

        SyncState ClearSyncState(IProjectItemRepository search);
    }
}
