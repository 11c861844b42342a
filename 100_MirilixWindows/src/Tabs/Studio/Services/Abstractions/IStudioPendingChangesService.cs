/*
 * Extends the client pending-changes service with loading, conflict detection start and stop, and
 * create, update, delete and lookup. It declares an event for each created, updated or deleted
 * pending change item.
 */
using System;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using PendingChangeItem = Mirilix.Studio.Client.PendingChangeItem;
    /// <summary>
    /// Where a new pending change takes its CRC; OVERRIDE pairs with the crcOverride argument of
    /// CreatePendingChange.
    /// </summary>
    public enum CRCSource
    {
        PROJECT_COPY_PHYSICAL_FILE,
        PROJECT_FILE_METADATA,
        OVERRIDE
    }
    public interface IPendingChangesService : Mirilix.Studio.Client.IPendingChangesService
    {
        event Action<PendingChangeItem> CreatedPendingChangeEvent;
        event Action<PendingChangeItem> UpdatedPendingChangeEvent;
        event Action<PendingChangeItem> DeletedPendingChangeEvent;

        void LoadPendingChanges();
        void StartDetectingConflicts();
        void StopDetectingConflicts();
        void CreatePendingChange(IProjectFile targetFile, PendingChangeState state, CRCSource crcSource, int crcOverride);
        void UpdatePendingChange(IProjectFile targetFile, PendingChangeState state);
        void DeletePendingChange(IProjectFile targetFile);

        /// <summary>
        /// Looks up by project file ID and returns cache metadata, not the client item the events
        /// carry.
        /// </summary>
        PendingChangeItemMetadata GetPendingChange(int projectFileID);
    }
}
