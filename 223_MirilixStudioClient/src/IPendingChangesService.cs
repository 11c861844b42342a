/*
 * Declares the service that tracks pending changes for project files and raises an event when one
 * is created, updated or deleted. Creation takes a PendingChangeState, a CRCSource and a separate
 * integer override, and lookups go by project file ID rather than by file object.
 */
using System;
using Mirilix.Studio.Client.Cache.Metadata;

namespace Mirilix.Studio.Client
{
    public interface IPendingChangesService
    {
        event EventHandler<PendingChangeCreatedEventArgs> PendingChangeCreatedEvent;
        event EventHandler<PendingChangeUpdatedEventArgs> PendingChangeUpdatedEvent;
        event EventHandler<PendingChangeDeletedEventArgs> PendingChangeDeletedEvent;

        void LoadPendingChanges();
        void StartDetectingConflicts();
        void StopDetectingConflicts();

        void CreatePendingChange(IStudioProjectFile targetFile,
                    PendingChangeState state,
                    CRCSource crcSource,
                    int crcOverride);

        void UpdatePendingChange(IStudioProjectFile targetFile,
                    PendingChangeState state);

        void DeletePendingChange(IStudioProjectFile targetFile);

        PendingChangeItemMetadata GetPendingChange(int projectFileID);
    }
}
