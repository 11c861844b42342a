/*
 * Declares per-item sync state for a project, keyed by user email, public project ID and integer
 * item ID. It has calls to compute, toggle, read and set the state, and to list the included file
 * IDs.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
    public interface ISyncSchedulingService
    {
        SyncState ComputeSyncState(string userEmail, string publicProjectID, int itemID);
        SyncState ToggleSyncState(string userEmail, string publicProjectID, int itemID);
        bool HasIncludedItems(string userEmail, string publicProjectID, int itemID);
        IEnumerable<int> GetIncludedFileIDs(string userEmail, string publicProjectID);
        SyncState GetState(string userEmail, string publicProjectID, int itemID);
        void UpdateProjectItem(string userEmail, string publicProjectID, int itemID, SyncState state);
    }
}
