/*
 * Declares a service that loads pending changes, creates, updates and deletes the change for a
 * project file, and looks one up by project file ID, with one event per kind of change. Conflict
 * detection is started and stopped through its own pair of calls.
 */
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
{
  public interface IPendingChangesService
  {
    event System.EventHandler<PendingChangeCreatedEventArgs> PendingChangeCreatedEvent;
    event System.EventHandler<PendingChangeUpdatedEventArgs> PendingChangeUpdatedEvent;
    event System.EventHandler<PendingChangeDeletedEventArgs> PendingChangeDeletedEvent;

    void LoadPendingChanges();
    void StartDetectingConflicts();
    void StopDetectingConflicts();

    /// <summary>
    /// crcOverride goes together with crcSource; the OVERRIDE member of CRCSource names the
    /// explicitly provided value as the CRC to record.
    /// </summary>
    void CreatePendingChange(IStudioProjectFile targetFile, 
      Mirilix.Studio.Client.Cache.Metadata.PendingChangeState state,
      CRCSource crcSource, int crcOverride);
      
    void UpdatePendingChange(IStudioProjectFile targetFile, Mirilix.Studio.Client.Cache.Metadata.PendingChangeState state);
    void DeletePendingChange(IStudioProjectFile targetFile);

    Mirilix.Studio.Client.Cache.Metadata.PendingChangeItemMetadata GetPendingChange(int projectFileID);
  }
}
