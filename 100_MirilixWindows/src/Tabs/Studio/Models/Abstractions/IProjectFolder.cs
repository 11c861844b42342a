namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Studio.Data.ResponseObjects;
    using System.Collections.Generic;

    /// <summary>
    /// Child folders and files are held as ID sets, not object references, so lookups go through
    /// the repository.
    /// </summary>
    public interface IProjectFolder : IProjectItem, Mirilix.Studio.Client.IStudioProjectFolder
    {
        /// <summary>
        /// The item members that this tab's item and the studio client's item both declare; one
        /// member serves both.
        /// </summary>
        new int ID { get; }

        new System.Guid GUID { get; }

        new Mirilix.Studio.Client.Cache.SyncState SyncState { get; }

        new bool HasIncludedItems();

        new int ParentFolderID { get; }

        new string Name { get; }

        new System.DateTime Created { get; }

        new string Path { get; }

        new void ClearIncludedItemsCache();

        void SetName(string pNewName);

        HashSet<int> FolderIds { get; }

        HashSet<int> FileIds { get; }

        IProject Project { get; }

        void UpdatePropertiesFrom(ProjectFolder source);

        /// <summary>
        /// The ID may refer to either a file or a folder, since the two share one ID space here.
        /// </summary>
        bool IsParentOf(int pFileOrFolderID);

        bool IsEmpty();
    }
}
