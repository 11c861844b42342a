/*
 * Joins the tab's project item with the studio client's file so one object serves both. It adds
 * file state, storage location, CRC, size, lock owner, session fields and availability checks.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using Mirilix.Studio.Data.ResponseObjects;
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    public interface IProjectFile : IProjectItem, Mirilix.Studio.Client.IStudioProjectFile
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

        IProject Project { get; }

        ProjectFileState State { get; }

        StorageLocationType StorageLocation { get; }

        bool IsPDF { get; }

        int CRC { get; }

        long Size { get; }

        string LockOwner { get; }

        /// <summary>
        /// Takes the current user's email besides the server ProjectFile it refreshes from.
        /// </summary>
        void UpdatePropertiesFrom(ProjectFile source, string currentUserEmail);

        bool DownloadRequired(string pTargetPath);

        string SessionName { get; }

        string SessionID { get; }

        string SessionOwnerEmail { get; }

        void ForceAvailabilityCheck();

        bool IsOpen { get; }

        /// <summary>
        /// ID has only a getter, and SetID is the member here that changes it; lookups by ID such
        /// as FindFileByID use that value.
        /// </summary>
        void SetID(int pNewID);

        bool ConflictDetected { get; }

        bool IsProjectCopyAvailable { get; }
    }
}
