/*
 * Keeps a per-user, per-project cache of pending changes in step with project events and announces
 * every cache change through three events. The constructor subscribes to the project context's
 * check-out, check-in, undo, open, finalize, update, removal, rename and offline-edit events. Each
 * handler looks up the cached entry by file ID, then creates it, moves it to a new state, or
 * deletes it. Every cache read and write is keyed by the context's Email and PublicID.
 * StartDetectingConflicts runs SyncPendingChanges on a worker task that asks the web service about
 * each cached entry and marks remote conflicts, until StopDetectingConflicts cancels it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using System.Linq;
using Mirilix.Core.Utilities.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Revu.ViewModel.Core.Studio;
using DradeZa.Util;

namespace Mirilix.Studio.Client.Projects.PendingChanges
{
    /// <summary>
    /// Subclasses supply the conflict detector and the document status update. No handler is
    /// removed anywhere in this class, so the project context keeps a reference to the service for
    /// as long as the context lives.
    /// </summary>
    public abstract class APendingChangesService : IPendingChangesService
    {
        /// <summary>
        /// Protected so derived classes can reach the same context the handlers use for Email,
        /// PublicID and URIs.
        /// </summary>
        protected readonly IProjectContext m_oProjectContext;
        private readonly IPendingChangesCacheService m_oPendingChangesCache;
        private readonly IStudioWebService m_oStudioWebService;
        /// <summary>
        /// Null until the first StartDetectingConflicts call, and replaced by a fresh source
        /// whenever the old one has already been cancelled.
        /// </summary>
        private CancellationTokenSource m_oCancelSource;


        protected APendingChangesService(IPendingChangesCacheService pPendingChangesCache, IProjectContext pProjectContext, IStudioWebService pStudioWebService)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oPendingChangesCache = pPendingChangesCache;
            this.m_oStudioWebService = pStudioWebService;

            // The handlers read Email and PublicID at the moment each event fires, not here, so
            // they follow whichever user and project the context holds at that time.
            this.m_oProjectContext.ProjectFileOpenedEvent += new System.EventHandler<ProjectFileOpenedEventArgs>(this.projectContext_ProjectFileOpenedEvent);
            this.m_oProjectContext.FinalizeProjectSessionFileEvent += new EventHandler<FinalizeProjectSessionFileEventArgs>(this.m_oProjectContext_FinalizeProjectSessionFileEvent);
            this.m_oProjectContext.CheckedOutFileEvent += new System.EventHandler<CheckedOutFileEventArgs>(this.projectContext_CheckedOutFileEvent);
            this.m_oProjectContext.CheckedInFileEvent += new System.EventHandler<CheckedInFileEventArgs>(this.projectContext_CheckedInFileEvent);
            this.m_oProjectContext.UndoCheckOutFileEvent += new System.EventHandler<UndoCheckOutFileEventArgs>(this.projectContext_UndoCheckOutFileEvent);
            this.m_oProjectContext.UpdatedProjectFileEvent += new System.EventHandler<UpdatedProjectFileEventArgs>(this.projectContext_UpdatedProjectFileEvent);
            this.m_oProjectContext.BatchUpdatedProjectFileEvent += new System.EventHandler<BatchUpdatedProjectFileEventArgs>(this.projectContext_BatchUpdatedProjectFileEvent);
            this.m_oProjectContext.RemovedFileFromHierarchyEvent += new System.EventHandler<RemovedFileFromHierarchyEventArgs>(this.projectContext_RemovedFileFromHierarchyEvent);
            this.m_oProjectContext.BatchRemovedFileFromHierarchyEvent += new System.EventHandler<BatchRemovedFileFromHierarchyEventArgs>(this.projectContext_BatchRemovedFileFromHierarchyEvent);
            this.m_oProjectContext.RemovedFolderFromHierarchyEvent += new System.EventHandler<RemovedFolderFromHierarchyEventArgs>(this.projectContext_RemovedFolderFromHierarchyEvent);
            this.m_oProjectContext.BatchRemovedFolderFromHierarchyEvent += new System.EventHandler<BatchRemovedFolderFromHierarchyEventArgs>(this.projectContext_BatchRemovedFolderFromHierarchyEvent);
            this.m_oProjectContext.EditOfflineRequestedEvent += new System.EventHandler<EditOfflineRequestedEventArgs>(this.projectContext_EditOfflineRequestedEvent);
            this.m_oProjectContext.DiscardChangesRequestedEvent += new System.EventHandler<DiscardChangesRequestedEventArgs>(this.projectContext_DiscardChangesRequestedEvent);
            this.m_oProjectContext.RenamedFolderEvent += new EventHandler<RenamedFolderEventArgs>(m_oProjectContext_RenamedFolderEvent);
        }

        /// <summary>
        /// ToList fixes the set of affected entries before the cache is written inside the loop.
        /// Only the leading old folder path in the URI is swapped.
        /// </summary>
        private void m_oProjectContext_RenamedFolderEvent(object sender, RenamedFolderEventArgs e)
        {
            IEnumerable<PendingChangeItemMetadata> allPendingChanges = m_oPendingChangesCache.GetAllPendingChanges(m_oProjectContext.Email, m_oProjectContext.PublicID);
            IEnumerable<PendingChangeItemMetadata> affectedChanges = allPendingChanges.Where((PendingChangeItemMetadata item) => IsUnderFolder(item.CurrentURI, e.OldFolderPath));
            var changesToUpdate = affectedChanges.ToList();
            foreach (PendingChangeItemMetadata affectedChange in changesToUpdate)
            {
                // Example: old "/a/b", new "/a/c" and URI "/a/b/x.pdf" give "/a/c" plus "/x.pdf",
                // which is "/a/c/x.pdf".
                String newPath = e.NewFolderPath + affectedChange.CurrentURI.Substring(e.OldFolderPath.Length);
                affectedChange.CurrentURI = newPath;
                // Each rewritten entry is written back and announced on its own, so subscribers
                // get one Updated event per moved file.
                this.m_oPendingChangesCache.UpdatePendingChange(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID, affectedChange);
                RaisePendingChangeUpdatedEvent(new PendingChangeItem(affectedChange));
            }
        }

        /// <summary>
        /// A plain prefix test would wrongly match sibling folders. With folder "/a/b" and URI
        /// "/a/bc/x", StartsWith is true, but the character at index 4 is 'c', so the result is
        /// false. A null URI is never under any folder.
        /// </summary>
        private static bool IsUnderFolder(String uri, String folderPath)
        {
            if (uri == null || !uri.StartsWith(folderPath))
            {
                return false;
            }
            // There are three accepting cases. The folder path already ends in a slash, the URI is
            // the folder itself, or the next character after the prefix is a slash.
            return folderPath.EndsWith("/") || uri.Length == folderPath.Length || uri[folderPath.Length] == '/';
        }

        private void m_oProjectContext_FinalizeProjectSessionFileEvent(object sender, FinalizeProjectSessionFileEventArgs e)
        {
            // Finalizing takes the CRC already stored on the file's metadata instead of hashing
            // the copy on disk.
            UpdateOrCreatePendingChange(e.ProjectFile, CRCSource.PROJECT_FILE_METADATA);
        }


        private void projectContext_ProjectFileOpenedEvent(object sender, ProjectFileOpenedEventArgs e)
        {
            // Opening a file hashes the physical project copy to get the CRC for any new entry.
            this.UpdateOrCreatePendingChange(e.ProjectFile, CRCSource.PROJECT_COPY_PHYSICAL_FILE);
        }

        /// <summary>
        /// Replays every cached entry for the current user and project as a Created event. No entry
        /// is changed, so this is how listeners are filled from the cache.
        /// </summary>
        public void LoadPendingChanges()
        {
            this.LoadPendingChanges(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID);
        }

        public PendingChangeItemMetadata GetPendingChange(int projectFileID)
        {
            // Re-reads the whole cache and scans it linearly on each call. It returns the first
            // entry with the matching file ID, or null when there is none.
            return this.m_oPendingChangesCache.GetAllPendingChanges(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID).Where((PendingChangeItemMetadata item) => (item.ID == projectFileID)).FirstOrDefault<PendingChangeItemMetadata>();
        }

        public bool CacheConflictDetector(String path)
        {
            // True only when some entry is in Conflict state and its CurrentURI equals the path
            // exactly. String == is an ordinal, case-sensitive comparison.
            return this.m_oPendingChangesCache.GetAllPendingChanges(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID).Any((PendingChangeItemMetadata item) => (item.State == PendingChangeState.Conflict && item.CurrentURI == path));
        }
        private void LoadPendingChanges(string userEmail, string publicProjectID)
        {
            foreach (PendingChangeItemMetadata item in this.m_oPendingChangesCache.GetAllPendingChanges(userEmail, publicProjectID))
            {
                PendingChangeItem pendingChange = new PendingChangeItem(item);
                this.RaisePendingChangeCreatedEvent(pendingChange);
            }
        }

        private void projectContext_DiscardChangesRequestedEvent(object sender, DiscardChangesRequestedEventArgs e)
        {
            // Discarding changes removes the entry in the same way as a check-in or an undo of a
            // check-out.
            this.DeletePendingChange(e.ProjectFile);
        }

        private void projectContext_EditOfflineRequestedEvent(object sender, EditOfflineRequestedEventArgs e)
        {
            // An existing entry is left exactly as it is. Only a file with no entry gets a new
            // RogueEdit entry, hashed from its physical copy.
            PendingChangeItemMetadata pendingChange = GetPendingChange(e.ProjectFile.ID);
            if (pendingChange == null)
            {
                CreatePendingChange(e.ProjectFile, PendingChangeState.RogueEdit);
            }
        }

        private void projectContext_RemovedFolderFromHierarchyEvent(object sender, RemovedFolderFromHierarchyEventArgs e)
        {
            // The cache is read once before the walk. Each file found under the folder is then
            // matched against that sequence by ID.
            IEnumerable<PendingChangeItemMetadata> allPendingChanges = this.m_oPendingChangesCache.GetAllPendingChanges(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID);
            int folderId = e.ProjectFolder.ID;
            // DepthFirstTraversal starts at the removed folder, and only file items are kept, so
            // nested subfolders contribute their files but not themselves.
            IEnumerable<IStudioProjectFile> projectFilesTraversedFolders = (from x in this.m_oProjectContext.DepthFirstTraversal(folderId)
                                                                   where x is IStudioProjectFile
                                                                   select x).Cast<IStudioProjectFile>();
            foreach (IStudioProjectFile targetFile in projectFilesTraversedFolders)
            {
                PendingChangeItemMetadata pendingChangesForTargetFile = (from p in allPendingChanges
                                                                             where p.ID == targetFile.ID
                                                                             select p).FirstOrDefault<PendingChangeItemMetadata>();
                if (pendingChangesForTargetFile != null)
                {
                    // Because the state is Conflict, this overload also refreshes the entry's URI
                    // from the context.
                    UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                }
            }
        }

        private void projectContext_BatchRemovedFolderFromHierarchyEvent(object sender, BatchRemovedFolderFromHierarchyEventArgs e)
        {
            foreach (IStudioProjectFolder projectFolder in e.DeletedProjectFolders)
            {
                // The cache is read again for each folder, so a file marked in an earlier folder
                // is seen with its new state here. Unlike the batch file removal, no document
                // status update happens.
                IEnumerable<PendingChangeItemMetadata> allPendingChanges = m_oPendingChangesCache.GetAllPendingChanges(m_oProjectContext.Email, m_oProjectContext.PublicID);
                int folderId = projectFolder.ID;
                IEnumerable<IStudioProjectFile> projectFilesTraversedFolders = (from x in m_oProjectContext.DepthFirstTraversal(folderId)
                                                                                where x is IStudioProjectFile
                                                                                select x).Cast<IStudioProjectFile>();
                foreach (IStudioProjectFile targetFile in projectFilesTraversedFolders)
                {
                    PendingChangeItemMetadata pendingChangesForTargetFile = (from p in allPendingChanges
                                                                             where p.ID == targetFile.ID
                                                                             select p).FirstOrDefault<PendingChangeItemMetadata>();
                    if (pendingChangesForTargetFile != null)
                    {
                        UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                    }
                }
            }
        }

        private void projectContext_BatchRemovedFileFromHierarchyEvent(object sender, BatchRemovedFileFromHierarchyEventArgs e)
        {
            foreach (IStudioProjectFile targetFile in e.DeletedProjectFiles)
            {
                PendingChangeItemMetadata pendingChange = GetPendingChange(targetFile.ID);
                if (pendingChange != null)
                {
                    UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                }

                // Runs for every deleted file, whether or not it had a pending change. The
                // single-file removal handler does not call it.
                UpdateDocumentDMSStatus(targetFile);
            }
        }

        private void projectContext_RemovedFileFromHierarchyEvent(object sender, RemovedFileFromHierarchyEventArgs e)
        {
            PendingChangeItemMetadata pendingChange = GetPendingChange(e.ProjectFile.ID);
            if (pendingChange != null)
            {
                UpdatePendingChange(e.ProjectFile, PendingChangeState.Conflict);
            }
        }

        private void projectContext_BatchUpdatedProjectFileEvent(object sender, BatchUpdatedProjectFileEventArgs e)
        {
            // Only files that already have an entry are re-evaluated. Files without one are
            // ignored here, whereas UpdateOrCreatePendingChange would create entries for them.
            foreach (IStudioProjectFile targetFile in e.UpdatedProjectFiles)
            {
                PendingChangeItemMetadata pendingChange = GetPendingChange(targetFile.ID);
                if (pendingChange != null)
                {
                    UpdatePendingChange(targetFile, pendingChange);
                }
            }
        }

        private void projectContext_UpdatedProjectFileEvent(object sender, UpdatedProjectFileEventArgs e)
        {
            // The cast requires the event's file to be a ProjectFileTreeViewItem. Any other
            // implementation throws InvalidCastException here.
            PendingChangeItemMetadata pendingChange = GetPendingChange(((ProjectFileTreeViewItem)e.ProjectFile).Id);
        }

        /// <summary>
        /// A detected conflict always wins and ends the evaluation. Otherwise only RogueEdit can
        /// change: it becomes CompliantEdit once the file is CheckedOutByMe. Any other state is
        /// left alone, and no event is raised for it.
        /// </summary>
        private void UpdatePendingChange(IStudioProjectFile targetFile, PendingChangeItemMetadata pendingChange)
        {
            if (pendingChange != null)
            {
                // A new detector is built from the cached entry on every evaluation.
                IConflictDetector conflictDetector = CreateConflictDetector(pendingChange);
                if (conflictDetector.DetectConflictFor(targetFile))
                {
                    UpdatePendingChange(targetFile, PendingChangeState.Conflict);
                    return;
                }

                switch (pendingChange.State)
                {
                    case PendingChangeState.RogueEdit:
                        {
                            if (targetFile.State == ProjectFileState.CheckedOutByMe)
                            {
                                UpdatePendingChange(targetFile, PendingChangeState.CompliantEdit);
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// An existing entry is re-evaluated through the detector. A new CompliantEdit entry is
        /// created only for a file CheckedOutByMe. Any other file without an entry gets nothing.
        /// </summary>
        private void UpdateOrCreatePendingChange(IStudioProjectFile targetFile, CRCSource crcSource = CRCSource.PROJECT_COPY_PHYSICAL_FILE)
        {
            PendingChangeItemMetadata pendingChange = GetPendingChange(targetFile.ID);
            if (pendingChange != null)
            {
                UpdatePendingChange(targetFile, pendingChange);
                return;
            }

            if (targetFile.State == ProjectFileState.CheckedOutByMe)
            {
                CreatePendingChange(targetFile, PendingChangeState.CompliantEdit, crcSource);
            }
        }

        private void projectContext_UndoCheckOutFileEvent(object sender, UndoCheckOutFileEventArgs e)
        {
            // Undoing a check-out drops the entry, so no local edit remains tracked for the file.
            this.DeletePendingChange(e.ProjectFile);
        }

        private void projectContext_CheckedInFileEvent(object sender, CheckedInFileEventArgs e)
        {
            // Checking in drops the entry.
            this.DeletePendingChange(e.ProjectFile);
        }

        private void projectContext_CheckedOutFileEvent(object sender, CheckedOutFileEventArgs e)
        {
            // A new entry takes its CRC from the event's override value instead of hashing the
            // file. An existing RogueEdit is promoted without checking the file's state, and any
            // other existing state is kept.
            PendingChangeItemMetadata pendingChange = GetPendingChange(e.ProjectFile.ID);
            if (pendingChange == null)
            {
                if (e.ProjectFile.State == ProjectFileState.CheckedOutByMe)
                {
                    CreatePendingChange(e.ProjectFile, PendingChangeState.CompliantEdit, CRCSource.OVERRIDE, e.CRCOverride);
                }
            }
            else if (pendingChange.State == PendingChangeState.RogueEdit)
            {
                UpdatePendingChange(e.ProjectFile, PendingChangeState.CompliantEdit);
            }
        }

        /// <summary>
        /// The CRC comes from the physical project copy (the default source), the file's metadata or
        /// the override. The -1 default applies only when OVERRIDE is chosen without a value.
        /// </summary>
        public void CreatePendingChange(IStudioProjectFile targetFile, PendingChangeState state, CRCSource crcSource = CRCSource.PROJECT_COPY_PHYSICAL_FILE, int crcOverride = -1)
        {
            // The project-copy path is resolved for every CRC source, although only the
            // physical-copy branch reads it.
            IStudioProjectFileSystem fileSystem = m_oProjectContext.GetFileSystem();
            String path = fileSystem.GetProjectCopyPathFor(targetFile);
            // Stays 0 if crcSource matches none of the three branches. Example: OVERRIDE with
            // crcOverride 1234 stores 1234, and OVERRIDE with no value stores -1.
            int crc = 0;

            if (crcSource == CRCSource.PROJECT_COPY_PHYSICAL_FILE)
            {
                crc = CRC32.CalculateCRC(path);
            }
            else if (crcSource == CRCSource.PROJECT_FILE_METADATA)
            {
                crc = targetFile.CRC;
            }
            else if (crcSource == CRCSource.OVERRIDE)
            {
                crc = crcOverride;
            }

            // The entry's URI comes from the context at creation time. Later URI changes come from
            // conflicts, folder renames or the sync.
            PendingChangeItem pendingChange = new PendingChangeItem(targetFile, state, crc, this.m_oProjectContext.GetURIFor(targetFile));

            // The Created event is raised only when AddPendingChange returns true. Otherwise the
            // call ends silently.
            if (this.m_oPendingChangesCache.AddPendingChange(m_oProjectContext.Email, m_oProjectContext.PublicID, pendingChange.ToMetadata()))
            {
                RaisePendingChangeCreatedEvent(pendingChange);
            }
        }

        public void UpdatePendingChange(IStudioProjectFile targetFile, PendingChangeState state)
        {
            // Does nothing, and raises no event, when the file has no cached entry.
            PendingChangeItemMetadata currentPendingChange = GetPendingChange(targetFile.ID);
            if(currentPendingChange != null)
            {
                // A new metadata object is built from the cached one, and that new object is what
                // gets written back.
                PendingChangeItemMetadata updatedPendingChange = new PendingChangeItemMetadata(currentPendingChange);
                updatedPendingChange.State = state;
                // Only a move to Conflict refreshes the URI, so a conflicted entry points at the
                // file's current location in the hierarchy.
                if (state == PendingChangeState.Conflict)
                {
                    String updatedURI = m_oProjectContext.GetURIFor(targetFile);
                    updatedPendingChange.CurrentURI = updatedURI;
                }

                PendingChangeItem pendingChange = new PendingChangeItem(updatedPendingChange);
                m_oPendingChangesCache.UpdatePendingChange(m_oProjectContext.Email, this.m_oProjectContext.PublicID, updatedPendingChange);
                this.RaisePendingChangeUpdatedEvent(pendingChange);
            }
        }


        public void DeletePendingChange(IStudioProjectFile targetFile)
        {
            // The cache is not searched first. A stand-alone item with RogueEdit state and CRC 0
            // is built from the file and its URI, and the cache decides which stored entry it
            // matches.
            PendingChangeItem pendingChange = new PendingChangeItem(targetFile, PendingChangeState.RogueEdit, 0, m_oProjectContext.GetURIFor(targetFile));
            PendingChangeItemMetadata pendingChangeMetadata = pendingChange.ToMetadata();
            this.m_oPendingChangesCache.RemovePendingChange(this.m_oProjectContext.Email, this.m_oProjectContext.PublicID, pendingChangeMetadata);
            // Raised every time, because the result of RemovePendingChange is not checked.
            this.RaisePendingChangeDeletedEvent(pendingChange);
        }


        /// <summary>
        /// Called only from the batch file removal handler, once for each deleted file.
        /// </summary>
        protected abstract void UpdateDocumentDMSStatus(IStudioProjectFile projectFile);

        /// <summary>
        /// Called both from event handlers and from SyncPendingChanges, so implementations also run
        /// on the worker task.
        /// </summary>
        protected abstract IConflictDetector CreateConflictDetector(PendingChangeItemMetadata pendingChangeItem);

        /// <summary>
        /// Updated events raised by SyncPendingChanges arrive on a thread-pool thread, so
        /// subscribers that touch UI state must marshal to their own thread.
        /// </summary>
        public event EventHandler<PendingChangeCreatedEventArgs> PendingChangeCreatedEvent;
        public event EventHandler<PendingChangeUpdatedEventArgs> PendingChangeUpdatedEvent;
        public event EventHandler<PendingChangeDeletedEventArgs> PendingChangeDeletedEvent;

        /// <summary>
        /// Virtual so a derived class can change how the event is dispatched. With no subscribers
        /// the call does nothing.
        /// </summary>
        protected virtual void RaisePendingChangeCreatedEvent(PendingChangeItem pendingChange)
        {
            if (PendingChangeCreatedEvent != null)
            {
                PendingChangeCreatedEvent(this, new PendingChangeCreatedEventArgs(pendingChange));
            }
        }

        protected virtual void RaisePendingChangeUpdatedEvent(PendingChangeItem pendingChange)
        {
            if (PendingChangeUpdatedEvent != null)
            {
                PendingChangeUpdatedEvent(this, new PendingChangeUpdatedEventArgs(pendingChange));
            }
        }

        protected virtual void RaisePendingChangeDeletedEvent(PendingChangeItem pendingChange)
        {
            if (PendingChangeDeletedEvent != null)
            {
                PendingChangeDeletedEvent(this, new PendingChangeDeletedEventArgs(pendingChange));
            }
        }

        /// <summary>
        /// Calls the given callback with the item when a callback is supplied. A null callback does
        /// nothing.
        /// </summary>
        protected void Raise(Action<PendingChangeItem> pendingChangeEvent, PendingChangeItem pendingChange)
        {
            if (pendingChangeEvent != null)
            {
                pendingChangeEvent(pendingChange);
            }
        }

        public void StartDetectingConflicts()
        {
            // The first call creates the source. After StopDetectingConflicts, the cancelled
            // source is swapped for a new one so the new run is not cancelled at once.
            if (m_oCancelSource == null)
            {
                m_oCancelSource = new CancellationTokenSource();
            }

            if (m_oCancelSource.IsCancellationRequested)
            {
                m_oCancelSource = new CancellationTokenSource();
            }

            // The token is taken before the task starts, so each run keeps the token of its own
            // source even if the field is replaced later.
            CancellationToken token = m_oCancelSource.Token;
            // Each call starts one pass over the cache and returns without waiting. A second call
            // while a pass is running starts another pass that shares the same token.
            Task.Run(() => { SyncPendingChanges(token); });
        }

        public void StopDetectingConflicts()
        {
            // Only signals cancellation. A running pass stops at its next token check, and the
            // cancelled source stays in the field until the next start replaces it.
            if (m_oCancelSource != null)
            {
                m_oCancelSource.Cancel();
            }
        }

        private void SyncPendingChanges(CancellationToken cancelToken)
        {
            try
            {
                IEnumerable<PendingChangeItemMetadata> allPendingChanges = m_oPendingChangesCache.GetAllPendingChanges(m_oProjectContext.Email, m_oProjectContext.PublicID);
                foreach (PendingChangeItemMetadata pendingChange in allPendingChanges)
                {
                    // Cancellation is checked before each entry and again around detector
                    // creation, so a stop never interrupts a cache write halfway through an entry.
                    cancelToken.ThrowIfCancellationRequested();
                    ProjectFile remoteFile = null;
                    try
                    {
                        // The remote item is looked up by project PublicID and file ID, and only
                        // the first returned file is used.
                        MirilixCollaborationResponse response = m_oStudioWebService.GetProjectItemInfo(m_oProjectContext.PublicID, pendingChange.ID);
                        // If ProjectFiles is empty, indexing throws here. That exception has no
                        // studio error code, so it is reported and the entry is skipped.
                        remoteFile = response.ProjectFiles[0];
                    }
                    catch (Exception e)
                    {
                        // Only these two error codes mark the entry as a conflict and move on to
                        // the next one. Any other error is reported and the entry is skipped.
                        if(GetErrorCode(e) == 22002 || GetErrorCode(e) == 16000)
                        {
                            // The entry from the enumeration is changed in place and its URI is
                            // kept. The public UpdatePendingChange, by contrast, builds a new
                            // object and refreshes the URI.
                            pendingChange.State = PendingChangeState.Conflict;
                            m_oPendingChangesCache.UpdatePendingChange(m_oProjectContext.Email, m_oProjectContext.PublicID, pendingChange);
                            RaisePendingChangeUpdatedEvent(new PendingChangeItem(pendingChange));
                            continue;
                        }
                        // Other failures leave the entry unchanged, so it is checked again on the
                        // next pass.
                        PDFUtil.Report.Err(e);
                        continue;
                    }
                    cancelToken.ThrowIfCancellationRequested();                   
                    IConflictDetector conflictDetector = CreateConflictDetector(pendingChange);
                    cancelToken.ThrowIfCancellationRequested();
                    // The detector compares the cached entry against the server's version of the
                    // file, not the local one.
                    if (conflictDetector.DetectConflictFor(remoteFile))
                    {
                        pendingChange.State = PendingChangeState.Conflict;

                        // The URI is rebuilt from the host, the project and the server path, so a
                        // file renamed remotely points at its new location.
                        StudioPathString updatedURI = new StudioPathString(m_oProjectContext.Hostname, m_oProjectContext.PublicID, remoteFile.Path);
                        pendingChange.CurrentURI = updatedURI.ToString();

                        // renames don't set references so we need this to fix the icons
                        IStudioProjectFile targetFile = m_oProjectContext.FindFileByID(pendingChange.ID);
                        // A file missing from the local hierarchy is still marked in the cache.
                        // Only the refresh of local file info is skipped.
                        if (targetFile != null)
                        {
                            m_oProjectContext.UpdateProjectFileInfo(targetFile);
                        }

                        m_oPendingChangesCache.UpdatePendingChange(m_oProjectContext.Email, m_oProjectContext.PublicID, pendingChange);
                        RaisePendingChangeUpdatedEvent(new PendingChangeItem(pendingChange));
                    }
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception e)
            {
                // Any other failure ends the whole pass after reporting it, so entries after the
                // failing one are not checked in this run.
                PDFUtil.Report.Err(e);
            }
        }

        public int? GetErrorCode(Exception pException)
        {
            // Returns the ErrorCode of either studio exception type and null for any other
            // exception. A null never equals either code in the sync, so such exceptions are
            // reported instead of marking a conflict.
            if(pException is LegacyStudioException)
            {
                return ((LegacyStudioException)pException).ErrorCode;
            }
            else if (pException is StudioException)
            {
                return ((StudioException)pException).ErrorCode;
            }
            else
            {
                return null;
            }
        }
    }
}
