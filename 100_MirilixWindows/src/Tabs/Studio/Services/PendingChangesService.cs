/*
 * Keeps a per-user, per-project cache of pending changes in step with what happens to project
 * files, and publishes Created, Updated and Deleted events for every change it makes.
 * Project-context events drive most of the work: checkout and opening create entries, check-in,
 * undo and discard remove them, and updates, removals and renames move entries to new states or
 * URIs. A background pass started by StartDetectingConflicts asks the web service for each cached
 * entry's remote file and marks conflicts. Entries are keyed by the current Email and PublicID on
 * every cache call, and the Studio client's interface is served by forwarding to the same events
 * and methods.
 */
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using System;
using System.Linq;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using PendingChangeItem = Mirilix.Studio.Client.PendingChangeItem;
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
    using ProjectFile = Mirilix.Studio.Data.ResponseObjects.ProjectFile;
    using UpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFileEventArgs;

    public class PendingChangesService : IPendingChangesService
    {
        /// <summary>
        /// Each raise passes a PendingChangeItem. Subscribers added through the Studio client's
        /// interface events are attached here as forwarders too, so they fire from the same Raise
        /// calls.
        /// </summary>
        public event Action<PendingChangeItem> CreatedPendingChangeEvent;
        public event Action<PendingChangeItem> UpdatedPendingChangeEvent;
        public event Action<PendingChangeItem> DeletedPendingChangeEvent;
        private readonly IProjectContext m_ProjectContext;
        private readonly IPendingChangesCacheService m_PendingChangesCache;
        private readonly IStudioWebService m_StudioWebService;
        /// <summary>
        /// Shared by every conflict-detection thread started since the source was last replaced;
        /// cancelling it stops all passes that took its token.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource;

        /// <summary>
        /// Subscribes to all project-context events straight away, so the cache starts reacting as
        /// soon as the service exists; LoadPendingChanges must still be called to announce entries
        /// already in the cache.
        /// </summary>
        public PendingChangesService(IPendingChangesCacheService pPendingChangesCache, IProjectContext pProjectContext, IStudioWebService pStudioWebService)
        {
            m_ProjectContext = pProjectContext;
            m_PendingChangesCache = pPendingChangesCache;
            m_StudioWebService = pStudioWebService;

            m_ProjectContext.ProjectFileOpenedEvent += ProjectFileOpened;

            m_ProjectContext.FinalizeProjectSessionFileEvent += FinalizeProjectSessionFile;
            m_ProjectContext.CheckedOutFileEvent += CheckedOutFile;
            m_ProjectContext.CheckedInFileEvent += FileCheckedIn;
            m_ProjectContext.UndoCheckOutFileEvent += UndoCheckOutFile;
            m_ProjectContext.UpdatedProjectFileEvent += UpdatedProjectFile;
            m_ProjectContext.BatchUpdatedProjectFileEvent += BatchUpdatedProjectFiles;
            m_ProjectContext.RemovedFileFromHierarchyEvent += RemovedFileFromHierarchy;
            m_ProjectContext.BatchRemovedFileFromHierarchyEvent += BatchRemovedFileFromHierarchy;
            m_ProjectContext.RemovedFolderFromHierarchyEvent += RemovedFolderFromHierarchy;
            m_ProjectContext.BatchRemovedFolderFromHierarchyEvent += BatchRemovedFolderFromHierarchy;
            m_ProjectContext.EditOfflineRequestedEvent += EditOfflineRequested;
            m_ProjectContext.DiscardChangesRequestedEvent += DiscardChangesRequested;
            m_ProjectContext.RenamedFolderEvent += ProjectContext_RenamedFolder;
        }

        /// <summary>
        /// Any pending change whose original URI lies under the old folder path has that leading
        /// path rewritten to the new one, then is saved and announced one at a time.
        /// </summary>
        private void ProjectContext_RenamedFolder(RenamedFolderEventArgs args)
        {
            // find any pending changes that reference files in the old folder path
            // and update them to reference the new folder

            var pendingChanges = m_PendingChangesCache.GetAllPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID);

            // Example: old folder "/a/b" and new "/a/c" turn "/a/b/x.txt" into "/a/c/x.txt", while
            // "/a/bc/x.txt" is left alone because IsUnderFolder checks the character after the
            // prefix.
            var affectedItems = pendingChanges.Where(item => IsUnderFolder(item.OriginalURI, args.OldFolderPath));

            // The filter is evaluated in full before any URI is rewritten, so the changes made in
            // the loop below cannot alter which items it yields.
            var updatedPendingChanges = affectedItems.ToList();

            foreach (var item in updatedPendingChanges)
            {
                // Keeps everything after the old prefix, including its leading slash when the
                // folder path had none.
                var newOriginalURI = args.NewFolderPath + item.OriginalURI.Substring(args.OldFolderPath.Length);
                item.OriginalURI = newOriginalURI;

                m_PendingChangesCache.UpdatePendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, item);

                Raise(UpdatedPendingChangeEvent, new PendingChangeItem(item));
            }
        }

        /// <summary>
        /// A URI counts as inside the folder when it equals the folder path or when the prefix ends
        /// on a path boundary. If the folder path already ends in "/", any URI starting with it
        /// matches; otherwise the next character must be "/". A null URI is never inside.
        /// </summary>
        private static bool IsUnderFolder(string uri, string folderPath)
        {
            if (uri == null || !uri.StartsWith(folderPath))
            {
                return false;
            }
            return folderPath.EndsWith("/") || uri.Length == folderPath.Length || uri[folderPath.Length] == '/';
        }

        /// <summary>
        /// A finalized session file takes its CRC from the file's metadata rather than from reading
        /// the project copy on disk.
        /// </summary>
        private void FinalizeProjectSessionFile(FinalizeProjectSessionFileEventArgs args)
        {
            var pcSource = CRCSource.PROJECT_FILE_METADATA;

            HandleCreateOrUpdateForProjectFile(args.ProjectFile, pcSource);
        }

        /// <summary>
        /// An opened file that is checked out to the current user but has no entry gets one, with a
        /// CRC computed from its project copy.
        /// </summary>
        private void ProjectFileOpened(ProjectFileOpenedEventArgs args)
        {
            var pcSource = CRCSource.PROJECT_COPY_PHYSICAL_FILE;
            HandleCreateOrUpdateForProjectFile(args.ProjectFile, pcSource);
        }

        /// <summary>
        /// Raises Created once per cached entry, so a subscriber can build its list from scratch.
        /// Calling it twice announces the same entries twice.
        /// </summary>
        public void LoadPendingChanges()
        {
            LoadPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID);
        }

        /// <summary>
        /// Scans the whole cache for the current user and project on every call and returns null
        /// when no entry has the ID.
        /// </summary>
        public PendingChangeItemMetadata GetPendingChange(int projectFileID)
        {
            return m_PendingChangesCache.GetAllPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID)
                .Where(item => item.ID == projectFileID)
                .FirstOrDefault();
        }

        private void LoadPendingChanges(string pEmail, string pPublicID)
        {
            var pendingChanges = m_PendingChangesCache.GetAllPendingChanges(pEmail, pPublicID);

            foreach (var pendingChange in pendingChanges)
            {
                Raise(CreatedPendingChangeEvent, new PendingChangeItem(pendingChange));
            }
        }

        private void DiscardChangesRequested(DiscardChangesRequestedEventArgs args)
        {
            DeletePendingChange(args.ProjectFile);
        }

        /// <summary>
        /// Offline editing only records a RogueEdit entry when the file has no entry yet; an
        /// existing entry keeps its state.
        /// </summary>
        private void EditOfflineRequested(EditOfflineRequestedEventArgs args)
        {
            var pendingChange = this.GetPendingChange(args.ProjectFile.ID);
            if (pendingChange == null)
            {
                CreatePendingChange(args.ProjectFile, PendingChangeState.RogueEdit);
            }
        }

        /// <summary>
        /// Collects every file below the removed folder at any depth, folders excluded, and marks
        /// each one that has an entry as a Conflict.
        /// </summary>
        private void RemovedFolderFromHierarchy(RemovedFolderFromHierarchyEventArgs args)
        {
            var pendingChanges = m_PendingChangesCache.GetAllPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID);
            var projectFileIDsToUpdate = m_ProjectContext.DepthFirstTraversal(args.ProjectFolder.ID).OfType<IProjectFile>();
            foreach (var targetFile in projectFileIDsToUpdate)
            {
                var pendingChange = pendingChanges.FirstOrDefault(p => p.ID == targetFile.ID);
                if (pendingChange != null)
                {
                    UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                }
            }
        }

        private void BatchRemovedFolderFromHierarchy(BatchRemovedFolderFromHierarchyEventArgs args)
        {
            foreach (var deletedFolder in args.DeletedProjectFolders)
            {
                // The cache is read again for each folder, so entries changed while handling an
                // earlier folder are seen in their new state.
                var pendingChanges = m_PendingChangesCache.GetAllPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID);
                int projectFileID = deletedFolder.ID;
                var projectFileIDsToUpdate = m_ProjectContext.DepthFirstTraversal(projectFileID).OfType<IProjectFile>();
                foreach (var targetFile in projectFileIDsToUpdate)
                {
                    var pendingChange = pendingChanges.FirstOrDefault(p => p.ID == targetFile.ID);
                    if (pendingChange != null)
                    {
                        UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                    }
                }
            }
        }

        /// <summary>
        /// Each deleted file with an entry is marked Conflict; files without one are skipped.
        /// </summary>
        private void BatchRemovedFileFromHierarchy(BatchRemovedFileFromHierarchyEventArgs args)
        {
            foreach (var deletedFile in args.DeletedProjectFiles)
            {
                PendingChangeItemMetadata pendingChangeItem = GetPendingChange(deletedFile.ID);

                if (pendingChangeItem != null)
                {
                    UpdatePendingChange(deletedFile, PendingChangeState.Conflict);
                }
            }
        }

        private void RemovedFileFromHierarchy(RemovedFileFromHierarchyEventArgs args)
        {
            PendingChangeItemMetadata pendingChangeItem = GetPendingChange(args.ProjectFile.ID);

            if (pendingChangeItem != null)
            {
                UpdatePendingChange(args.ProjectFile, PendingChangeState.Conflict);
            }
        }

        private void BatchUpdatedProjectFiles(BatchUpdatedProjectFileEventArgs args)
        {
            foreach (var updatedFile in args.UpdatedProjectFiles)
            {
                var pendingChange = GetPendingChange(updatedFile.ID);
                if (pendingChange != null)
                {
                    UpdateOrDeleteIfStateMatches(updatedFile, pendingChange);
                }
            }
        }

        private void UpdatedProjectFile(UpdatedProjectFileEventArgs args)
        {
            var pendingChange = this.GetPendingChange(args.ProjectFile.ID);

            if (pendingChange != null)
            {
                this.UpdateOrDeleteIfStateMatches(args.ProjectFile, pendingChange);
            }
        }

        /// <summary>
        /// A detected conflict always wins and sets the entry to Conflict. Otherwise only a
        /// RogueEdit whose file is now CheckedOutByMe advances, to CheckedOut, and entries in any
        /// other state are left unchanged. The detector is picked from the client mode at the
        /// moment of the call.
        /// </summary>
        private void UpdateOrDeleteIfStateMatches(IProjectFile pUpdatedFile, PendingChangeItemMetadata pPendingChange)
        {
            if (pPendingChange != null)
            {
                var conflictDetector = this.GetOfflineOrOnlineConflictDetector(pPendingChange);

                if (conflictDetector.DetectConflictFor(pUpdatedFile))
                {
                    UpdatePendingChange(pUpdatedFile, PendingChangeState.Conflict);
                }
                else
                {
                    switch (pPendingChange.State)
                    {
                        case PendingChangeState.RogueEdit:
                            if (pUpdatedFile.State == ProjectFileState.CheckedOutByMe)
                            {
                                UpdatePendingChange(pUpdatedFile, PendingChangeState.CheckedOut);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates an existing entry the same way a file update does. When there is no entry, one
        /// is created only for files checked out to the current user; other files get nothing.
        /// </summary>
        private void HandleCreateOrUpdateForProjectFile(IProjectFile pTargetFile, CRCSource pCRCSource = CRCSource.PROJECT_COPY_PHYSICAL_FILE)
        {
            var existingPendingChange = GetPendingChange(pTargetFile.ID);

            if (existingPendingChange != null)
            {
                this.UpdateOrDeleteIfStateMatches(pTargetFile, existingPendingChange);
            }
            else
            {
                if (pTargetFile.State == ProjectFileState.CheckedOutByMe)
                {
                    CreatePendingChange(pTargetFile, PendingChangeState.CheckedOut, pCRCSource);
                }
            }
        }

        private void UndoCheckOutFile(UndoCheckOutFileEventArgs args)
        {
            DeletePendingChange(args.ProjectFile);
        }

        /// <summary>
        /// Check-in and undo of a checkout both drop the entry, whatever state it had.
        /// </summary>
        private void FileCheckedIn(CheckedInFileEventArgs args)
        {
            DeletePendingChange(args.ProjectFile);
        }

        /// <summary>
        /// A checkout with no entry creates one using the CRC supplied by the event. An existing
        /// RogueEdit becomes CheckedOut, and an entry in any other state is left as it is.
        /// </summary>
        private void CheckedOutFile(CheckedOutFileEventArgs args)
        {
            var existingPendingChangeItem = GetPendingChange(args.ProjectFile.ID);
            if (existingPendingChangeItem == null)
            {
                if (args.ProjectFile.State == ProjectFileState.CheckedOutByMe)
                {
                    CreatePendingChange(args.ProjectFile, PendingChangeState.CheckedOut, CRCSource.OVERRIDE, args.CRCOverride);
                }
            }
            else
            {
                if (existingPendingChangeItem.State == PendingChangeState.RogueEdit)
                {
                    this.UpdatePendingChange(args.ProjectFile, PendingChangeState.CheckedOut);
                }
                
            }
        }

        /// <summary>
        /// The CRC comes from the project copy on disk, from the file's metadata, or from
        /// crcOverride, depending on crcSource; any other source leaves it 0. Created is raised
        /// only when the cache reports it added the entry, so a refused add raises nothing.
        /// </summary>
        public void CreatePendingChange(IProjectFile targetFile, PendingChangeState state, CRCSource crcSource = CRCSource.PROJECT_COPY_PHYSICAL_FILE, int crcOverride = -1)
        {
            // The project copy path is resolved on every call, but it is read only for the
            // physical-file source.
            string source = m_ProjectContext.GetProjectCopyPathFor(targetFile);
            int crc = 0;
            if (crcSource == CRCSource.PROJECT_COPY_PHYSICAL_FILE)
            {
                crc = CRC32.CalculateCRC(source);
            }
            else if (crcSource == CRCSource.PROJECT_FILE_METADATA)
            {
                crc = targetFile.CRC;
            }
            else if (crcSource == CRCSource.OVERRIDE)
            {
                crc = crcOverride;
            }
            
            var pendingChange = new PendingChangeItem(targetFile, state, crc, m_ProjectContext.GetURIFor(targetFile));

            if (m_PendingChangesCache.AddPendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, pendingChange.ToMetadata()))
            {
                Raise(CreatedPendingChangeEvent, pendingChange);
            }
        }

        /// <summary>
        /// Does nothing when the file has no entry. Only the state is written back to the cache.
        /// For Conflict, the item raised also carries the file's current URI from the project
        /// context.
        /// </summary>
        public void UpdatePendingChange(IProjectFile targetFile, PendingChangeState state)
        {
            var pendingChange = GetPendingChange(targetFile.ID);

            if (pendingChange != null)
            {
                pendingChange.State = state;

                var pendingChangeItem = new PendingChangeItem(pendingChange);

                if (state == PendingChangeState.Conflict)
                {
                    string uri = m_ProjectContext.GetURIFor(targetFile);
                    pendingChangeItem = new PendingChangeItem(pendingChange, uri);
                }

                m_PendingChangesCache.UpdatePendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, pendingChange);
                Raise(UpdatedPendingChangeEvent, pendingChangeItem);
            }
        }

        /// <summary>
        /// Builds an item from the file and its current URI and asks the cache to remove it.
        /// Deleted is raised after the call whatever the removal found, so listeners hear a delete
        /// even for a file that had no entry.
        /// </summary>
        public void DeletePendingChange(IProjectFile targetFile)
        {
            var pendingChange = new PendingChangeItem(targetFile, PendingChangeState.RogueEdit, 0, m_ProjectContext.GetURIFor(targetFile));
            var pendingChangeItemMetadata = pendingChange.ToMetadata();

            m_PendingChangesCache.RemovePendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, pendingChangeItemMetadata);
            Raise(DeletedPendingChangeEvent, pendingChange);
        }

        /// <summary>
        /// The event is passed in as a parameter, so the null check and the call use the same
        /// delegate value even if handlers change in between.
        /// </summary>
        protected void Raise(Action<PendingChangeItem> pendingChangeEvent, PendingChangeItem pendingChange)
        {
            if (pendingChangeEvent != null)
            {
                pendingChangeEvent(pendingChange);
            }
        }

        /// <summary>
        /// Reuses the current token source unless it is missing or already cancelled. Each call
        /// starts another background thread at highest priority, and an earlier pass still running
        /// is not stopped.
        /// </summary>
        public void StartDetectingConflicts()
        {
            if (m_CancellationTokenSource == null)
            {
                m_CancellationTokenSource = new CancellationTokenSource();
            }
            if (m_CancellationTokenSource.IsCancellationRequested)
            {
                m_CancellationTokenSource = new CancellationTokenSource();
            }

            var token = m_CancellationTokenSource.Token;
            var thread = ThreadFactory.CreateBackgroundThread(() => DetectConflicts(token));
            thread.Priority = ThreadPriority.Highest;
            thread.Start();
        }

        public void StopDetectingConflicts()
        {
            if (m_CancellationTokenSource != null)
            {
                m_CancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Walks every cached pending change and asks the server for its current state. It stops
        /// between items once the token is cancelled. A failed server call for one item is reported
        /// and that item skipped; any other exception is reported and ends the pass, so later items
        /// are not checked until the next start.
        /// </summary>
        private void DetectConflicts(CancellationToken pCancellationToken)
        {
            try
            {
                var pendingChanges = m_PendingChangesCache.GetAllPendingChanges(m_ProjectContext.Email, m_ProjectContext.PublicID);

                foreach (var localPendingChange in pendingChanges)
                {
                    pCancellationToken.ThrowIfCancellationRequested();
                    ProjectFile remoteProjectFile = null;
                    try
                    {
                        var response = m_StudioWebService.GetProjectItemInfo(m_ProjectContext.PublicID, localPendingChange.ID);
                        // Only the first returned file is used; an empty list throws here and
                        // falls to the general catch below, which skips the item.
                        remoteProjectFile = response.ProjectFiles[0];
                    }
                    catch (StudioException ex)
                    {
                        // Error code 22002 is treated as a conflict on its own: the entry is
                        // marked, saved and announced without asking any detector.
                        if (ex.ErrorCode == 22002)
                        {
                            localPendingChange.State = PendingChangeState.Conflict;

                            m_PendingChangesCache.UpdatePendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, localPendingChange);
                            Raise(UpdatedPendingChangeEvent, new PendingChangeItem(localPendingChange));
                            continue;
                        }
                        PDFUtil.Report.Err(ex);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        continue;
                    }

                    // Cancellation is checked again after the server call, so a stop request made
                    // during a slow call ends the pass before any more work.
                    pCancellationToken.ThrowIfCancellationRequested();

                    var conflictDetector = this.GetOfflineOrOnlineConflictDetector(localPendingChange);

                    pCancellationToken.ThrowIfCancellationRequested();

                    if (conflictDetector.DetectConflictFor(remoteProjectFile))
                    {
                        localPendingChange.State = PendingChangeState.Conflict;
                        // On conflict the entry's URI is rebuilt from the Studio URL preference,
                        // the project's PublicID and the remote file's path. A matching local
                        // file, if there is one, has its info refreshed before the entry is saved.
                        StudioPathString studioPath = new StudioPathString(DradeZa.APreferences.Keg.StudioURL, m_ProjectContext.PublicID, remoteProjectFile.Path);
                        localPendingChange.OriginalURI = studioPath.ToString();

                        var projectFile = m_ProjectContext.FindFileByID(localPendingChange.ID);

                        if (projectFile != null)
                        {
                            m_ProjectContext.UpdateProjectFileInfo(projectFile);
                        }

                        m_PendingChangesCache.UpdatePendingChange(m_ProjectContext.Email, m_ProjectContext.PublicID, localPendingChange);
                        Raise(UpdatedPendingChangeEvent, new PendingChangeItem(localPendingChange));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                //do nothing it just means we didn't finish 
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Online mode gives a detector built from the client's credentials and the entry; any
        /// other mode gives one that works through this service.
        /// </summary>
        private IConflictDetector GetOfflineOrOnlineConflictDetector(PendingChangeItemMetadata pPendingChange)
        {
            if (StudioManager.Client.Mode == StudioClientMode.OnlineMode)
            {
                return new OnlineConflictDetector(StudioManager.Credentials, pPendingChange);
            }
            else
            {
                return new OfflineConflictDetector(this);
            }
        }

        #region Studio client's IPendingChangesService Members

        /// <summary>
        /// The studio client's events are this service's events: a handler in the client's form is
        /// kept with the forwarder that calls it, under the event's name, so it can be removed.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Tuple<string, Delegate>, System.Collections.Generic.List<Action<PendingChangeItem>>> m_StudioClientHandlers =
            new System.Collections.Generic.Dictionary<Tuple<string, Delegate>, System.Collections.Generic.List<Action<PendingChangeItem>>>();

        /// <summary>
        /// A null handler is ignored. The forwarder is recorded under the lock before it is
        /// attached to the event.
        /// </summary>
        private void AddStudioClientHandler(ref Action<PendingChangeItem> pEvent, string pEventName, Delegate pHandler, Action<PendingChangeItem> pForwarder)
        {
            if (pHandler == null)
                return;

            var key = Tuple.Create(pEventName, pHandler);
            lock (m_StudioClientHandlers)
            {
                System.Collections.Generic.List<Action<PendingChangeItem>> forwarders;
                if (!m_StudioClientHandlers.TryGetValue(key, out forwarders))
                {
                    forwarders = new System.Collections.Generic.List<Action<PendingChangeItem>>();
                    m_StudioClientHandlers.Add(key, forwarders);
                }
                forwarders.Add(pForwarder);
            }
            pEvent += pForwarder;
        }

        /// <summary>
        /// Detaches the most recently added forwarder for that handler and drops the key once its
        /// list is empty. Removing a handler that was never added does nothing.
        /// </summary>
        private void RemoveStudioClientHandler(ref Action<PendingChangeItem> pEvent, string pEventName, Delegate pHandler)
        {
            if (pHandler == null)
                return;

            var key = Tuple.Create(pEventName, pHandler);
            Action<PendingChangeItem> forwarder;
            lock (m_StudioClientHandlers)
            {
                System.Collections.Generic.List<Action<PendingChangeItem>> forwarders;
                if (!m_StudioClientHandlers.TryGetValue(key, out forwarders))
                    return;
                forwarder = forwarders[forwarders.Count - 1];
                forwarders.RemoveAt(forwarders.Count - 1);
                if (forwarders.Count == 0)
                    m_StudioClientHandlers.Remove(key);
            }
            pEvent -= forwarder;
        }

        event EventHandler<Mirilix.Studio.Client.PendingChangeCreatedEventArgs> Mirilix.Studio.Client.IPendingChangesService.PendingChangeCreatedEvent
        {
            // The forwarder wraps each item in the client's event-args type and passes this
            // service as the sender.
            add { AddStudioClientHandler(ref CreatedPendingChangeEvent, "Created", value, item => value(this, new Mirilix.Studio.Client.PendingChangeCreatedEventArgs(item))); }
            remove { RemoveStudioClientHandler(ref CreatedPendingChangeEvent, "Created", value); }
        }

        event EventHandler<Mirilix.Studio.Client.PendingChangeUpdatedEventArgs> Mirilix.Studio.Client.IPendingChangesService.PendingChangeUpdatedEvent
        {
            add { AddStudioClientHandler(ref UpdatedPendingChangeEvent, "Updated", value, item => value(this, new Mirilix.Studio.Client.PendingChangeUpdatedEventArgs(item))); }
            remove { RemoveStudioClientHandler(ref UpdatedPendingChangeEvent, "Updated", value); }
        }

        event EventHandler<Mirilix.Studio.Client.PendingChangeDeletedEventArgs> Mirilix.Studio.Client.IPendingChangesService.PendingChangeDeletedEvent
        {
            add { AddStudioClientHandler(ref DeletedPendingChangeEvent, "Deleted", value, item => value(this, new Mirilix.Studio.Client.PendingChangeDeletedEventArgs(item))); }
            remove { RemoveStudioClientHandler(ref DeletedPendingChangeEvent, "Deleted", value); }
        }

        /// <summary>
        /// A file in the client's form stands for the project context's file with its ID; the CRC
        /// source keeps its name.
        /// </summary>
        void Mirilix.Studio.Client.IPendingChangesService.CreatePendingChange(Mirilix.Studio.Client.IStudioProjectFile targetFile, PendingChangeState state, Mirilix.Studio.Client.CRCSource crcSource, int crcOverride)
        {
            // Enum.Parse throws if the client's CRC source has a name that this service's
            // CRCSource does not define.
            CreatePendingChange(m_ProjectContext.FileFor(targetFile), state, (CRCSource)Enum.Parse(typeof(CRCSource), crcSource.ToString()), crcOverride);
        }

        void Mirilix.Studio.Client.IPendingChangesService.UpdatePendingChange(Mirilix.Studio.Client.IStudioProjectFile targetFile, PendingChangeState state)
        {
            // The client's file is turned into the project context's file with the same ID before
            // the call, exactly as in the create and delete forwarders.
            UpdatePendingChange(m_ProjectContext.FileFor(targetFile), state);
        }

        void Mirilix.Studio.Client.IPendingChangesService.DeletePendingChange(Mirilix.Studio.Client.IStudioProjectFile targetFile)
        {
            DeletePendingChange(m_ProjectContext.FileFor(targetFile));
        }

        #endregion
    }
}
