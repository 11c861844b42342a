/*
 * Declares storage for pending-change records, each call taking a user e-mail and a public project
 * ID that together pick the records it works on. AddPendingChange reports a Boolean outcome, while
 * update and remove return nothing, and GetAllPendingChanges yields the records for one user and
 * project.
 */
using System.Collections.Generic;

using Mirilix.Studio.Client.Cache.Metadata;

namespace Mirilix.Studio.Client.Cache
{
    public interface IPendingChangesCacheService
    {
        IEnumerable<PendingChangeItemMetadata> GetAllPendingChanges(string userEmail,
                                                                    string publicProjectID);

        bool AddPendingChange(string userEmail,
                              string publicProjectID,
                              PendingChangeItemMetadata pendingChangeItem);

        void UpdatePendingChange(string userEmail,
                                 string publicProjectID,
                                 PendingChangeItemMetadata pendingChangeItem);

        void RemovePendingChange(string userEmail,
                                 string publicProjectID,
                                 PendingChangeItemMetadata pendingChangeItem);
    }
}
