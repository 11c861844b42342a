/*
 * Keeps one collaboration project in step between the studio web service and an in-memory folder
 * and file tree, and raises events so views can follow each change. Public operations call the web
 * service first, then copy the returned data into the Project model through small private helpers.
 * Each helper changes a folder's Folders or Files collection and then raises one single-item or
 * batch event. Refreshes compare the IDs in a server response with the IDs of the local children
 * to decide what to remove, add or update. Check-out, check-in and undo re-read file info in
 * finally blocks, so the model follows the server even when a call throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Framework.Redline.UI;
using DradeZa;
using DradeZa.DocComponents;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using OrganizationUnit = Mirilix.Windows.Tabs.Studio.Models.OrganizationUnit;
using Mirilix.Studio.Data.ResponseObjects;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Windows.Tabs.Studio.Extensions;
using RestrictedUser = Mirilix.Windows.Tabs.Studio.Models.RestrictedUser;
using Project = Mirilix.Windows.Tabs.Studio.Models.Project;
using ProjectFile = Mirilix.Windows.Tabs.Studio.Models.ProjectFile;
using ProjectFolder = Mirilix.Windows.Tabs.Studio.Models.ProjectFolder;
using ProjectFileResponse = Mirilix.Studio.Data.ResponseObjects.ProjectFile;
using ProjectFolderResponse = Mirilix.Studio.Data.ResponseObjects.ProjectFolder;
using DocType = DradeZa.DocComponents.AStudioProjectDocComponent.DocType;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using IProjectFile = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile;
using System.Windows.Forms;
using Mirilix.Studio.Client.Cache.Metadata;
using DradeZa.Extensions;
using System.ServiceModel;
using Mirilix.Utilities;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Its state is the Project model, the web service client, the credentials provider and a
    /// pending changes service that is created lazily. Nearly every public method adds an effect on
    /// the model or an event to a call on mStudioWebServiceClient. Methods that return bool always
    /// return true in this class, and failures reach the caller as exceptions instead.
    /// </summary>
    public class ProjectContext : IProjectContext, Mirilix.Windows.Tabs.Studio.UIModels.Abstractions.IModel, Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectPathProvider
    {

        #region Events
        #region Project Hierarchy Events

        /// <summary>
        /// Join raises ProjectJoinedEvent only after the server join and UpdateProjectInfo both
        /// succeed. Leave raises ProjectLeftEvent only after the application has approved closing
        /// the open project documents.
        /// </summary>
        public event Action<ProjectJoinedEventArgs> ProjectJoinedEvent;
        public event Action<ProjectLeftEventArgs> ProjectLeftEvent;

        /// <summary>
        /// Folder events are raised after the parent's Folders collection has already changed, so
        /// handlers see the tree in its new state.
        /// </summary>
        public event Action<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;
        public event Action<RemovedFolderFromHierarchyEventArgs> RemovedFolderFromHierarchyEvent;
        /// <summary>
        /// BatchRemoveFoldersFromProjectRoot raises one batch event per parent folder, and only
        /// when at least one folder was given to remove.
        /// </summary>
        public event Action<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;

        /// <summary>
        /// Refreshes add and update files only through the batch events, once per folder. A handler
        /// that listens only to AddedFileToHierarchyEvent sees files added by AddFileToFolder,
        /// CopyFileToFolder and hierarchy loading, but not files added by a refresh.
        /// </summary>
        public event Action<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;
        public event Action<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;
        public event Action<RemovedFileFromHierarchyEventArgs> RemovedFileFromHierarchyEvent;
        public event Action<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;

        /// <summary>
        /// Open and FinalizeProjectSessionFile do nothing but raise these events, so subscribers do
        /// the actual opening or finalizing.
        /// </summary>
        public event Action<ProjectFileOpenedEventArgs> ProjectFileOpenedEvent;
        public event Action<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;
        /// <summary>
        /// Close raises ProjectFileClosingEvent only when the server supports session documents,
        /// and always raises it before ProjectFileClosedEvent.
        /// </summary>
        public event Action<ProjectFileClosingEventArgs> ProjectFileClosingEvent;
        public event Action<ProjectFileClosedEventArgs> ProjectFileClosedEvent;

        public event Action<RenamedFolderEventArgs> RenamedFolderEvent;
        public event Action<RenamedFileEventArgs> RenamedFileEvent;

        /// <summary>
        /// CheckOut raises CheckedOutFileEvent after its finally block has refreshed the file.
        /// CheckIn and UndoCheckOut raise their events inside the try block, before that refresh
        /// runs.
        /// </summary>
        public event Action<CheckedOutFileEventArgs> CheckedOutFileEvent;
        public event Action<SentFileToSessionEventArgs> SentFileToSessionEvent;
        public event Action<CheckedInFileEventArgs> CheckedInFileEvent;
        public event Action<UndoCheckOutFileEventArgs> UndoCheckOutFileEvent;

        public event Action<UpdatedProjectEventArgs> UpdatedProjectEvent;
        /// <summary>
        /// The three progress events are handed to the download, upload and check-in operations.
        /// This class only passes them along and never raises them itself.
        /// </summary>
        public event Action<DownloadEventArgs> DownloadProgressEvent;
        public event Action<UploadEventArgs> UploadProgressEvent;
        public event Action<CheckInEventArgs> CheckInProgressEvent;
        public event Action<UpdatedProjectFileEventArgs> UpdatedProjectFileEvent;
        public event Action<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;
        public event Action<ConflictedStateChangedEventArgs> ConflictedStateChangedEvent;
        public event Action<UpdatedProjectFolderEventArgs> UpdatedProjectFolderEvent;
        public event Action<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;
        public event Action<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent; 
        #endregion
        
        #endregion
        
        /// <summary>
        /// Supplies Email and Password on every read with no caching. Email is used for owner
        /// detection, for file property updates and for finding the per-user code behind the local
        /// copy paths.
        /// </summary>
        private readonly ICredentialsProvider mCredentialsProvider;
        /// <summary>
        /// All server calls go through this client. It is also given to the download, upload and
        /// check-in operations that the file models create, and to the pending changes service.
        /// </summary>
        private readonly StudioWebService mStudioWebServiceClient;
        private readonly IProjectCopyConversionService mProjectCopyConversionService;
        /// <summary>
        /// Created by the PendingChangesService getter on first use, or injected once through its
        /// setter before that.
        /// </summary>
        private IPendingChangesService mPendingChangesService;

        /// <summary>
        /// The constructor sets only PublicID. Name, owner and privileges are filled in by
        /// UpdateProjectInfo, which Join and RenameProject call.
        /// </summary>
        public Project Project { get; private set; }

        /// <summary>
        /// Looks for the file in four document types, in this order, and stops at the first open
        /// document it finds. The result is true if the file is open in any of them.
        /// </summary>
        public bool IsOpen(ProjectFile targetFile)
        {
            var p = GetOpenDocumentFor(targetFile, DocType.TiledRender);
            p = p ?? GetOpenDocumentFor(targetFile, DocType.Composite);
            p = p ?? GetOpenDocumentFor(targetFile, DocType.LegacyViewable);
            p = p ?? GetOpenDocumentFor(targetFile, DocType.LegacyRender);
            return p != null;
        }

        /// <summary>
        /// Filters the host's open documents down to project documents and matches on file ID, not
        /// on object reference. Two different ProjectFile instances with the same ID therefore find
        /// the same document. The AStudioProjectDocComponent is read straight from each candidate
        /// document. The method returns the first match, or null.
        /// </summary>
        public DMSStudioProjectDocument GetOpenDocumentFor(ProjectFile targetFile, DocType docType)
        {
            var openDocuments = Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).Select(d => d.DMSDocument as DMSStudioProjectDocument);
            return openDocuments.FirstOrDefault(p => p.ProjectFile.ID == targetFile.ID && p.Document.GetComponent<AStudioProjectDocComponent>().DocumentType == docType);
        }

        /// <summary>
        /// Only the public ID is known at this point. Nothing contacts the server until Join or
        /// another operation is called.
        /// </summary>
        public ProjectContext(ICredentialsProvider pCredentialsProvider, string pPublicProjectID, StudioWebService pStudioWebService)
        {
            mCredentialsProvider = pCredentialsProvider;
            Project = new Project();
            Project.PublicID = pPublicProjectID;
            mStudioWebServiceClient = pStudioWebService;

            mProjectCopyConversionService = new ActiveProjectCopyConversionService(this);
        }

        /// <summary>
        /// The getter builds the service on first access from StudioManager's shared cache service,
        /// this context and the web client. The setter allows exactly one injection: it throws on
        /// null, and it throws once the field is set, whether by an earlier set or by an earlier
        /// get. Inject before anything reads the property, because methods such as HasPendingChange
        /// and GetWorkingCopyPathFor create the default service as soon as they run.
        /// </summary>
        public IPendingChangesService PendingChangesService
        {
            get
            {
                if (mPendingChangesService == null)
                {
                    mPendingChangesService = new PendingChangesService(StudioManager.PendingChangesCacheService, this, mStudioWebServiceClient);
                }

                return mPendingChangesService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mPendingChangesService != null)
                {
                    throw new InvalidOperationException();
                }

                mPendingChangesService = value;
            }
        }

        /// <summary>
        /// Read from the credentials provider on every access. Callers that compare it, such as
        /// UpdateProjectInfo, need it to be non-null.
        /// </summary>
        public string Email
        {
            get
            {
                return mCredentialsProvider.Email;
            }
        }

        public string UserPassword
        {
            get
            {
                return mCredentialsProvider.Password;
            }
        }

        /// <summary>
        /// Builds a plain-text invitation and puts it on the clipboard. The heading shows the
        /// inviter's email taken from StudioManager.Credentials, not from this context's provider.
        /// A blank line follows, then three "label: value" lines for the project name, the public
        /// ID and the join link. Clipboard.SetText must run on an STA thread, such as the UI
        /// thread.
        /// </summary>
        public void CopyInvitation()
        {
            // The join link is built from the studio host preference and the project's public ID,
            // which is appended as it is.
            var url = "https://" + PreferenceKeg.StudioURL + "/join.html?ProjectID=" + this.Project.PublicID;
            var b = new StringBuilder();
            b.AppendLine(String.Format(Properties.Resources.StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject, StudioManager.Credentials.Email));
            b.AppendLine();
            b.AppendLine(String.Format("{0}: {1}", Properties.Resources.StrProjectName, this.Project.Name));
            b.AppendLine(String.Format("{0}: {1}", Properties.Resources.StrProjectID, this.Project.PublicID));
            b.AppendLine(String.Format("{0}: {1}", Properties.Resources.StrProjectURL, url));
            Clipboard.SetText(b.ToString());
        }

        /// <summary>
        /// The folder toggles its own state first. Then every item from DepthFirstTraversal has its
        /// sync state cleared, so no descendant keeps a separate setting that differs from the
        /// folder's new one.
        /// </summary>
        public void ToggleSyncState(ProjectFolder target)
        {
            target.ToggleSyncState();
            var dependants = target.DepthFirstTraversal();
            foreach (var child in dependants)
            {
                child.ClearSyncState();
            }

        }

        /// <summary>
        /// A file has no dependants, so only its own state is toggled.
        /// </summary>
        public void ToggleSyncState(ProjectFile target)
        {
            target.ToggleSyncState();
        }

        /// <summary>
        /// Returns the session ID string from the client. Any exception becomes null, so callers
        /// cannot tell a refused request from a network failure.
        /// </summary>
        public string CreateSessionAndJoin(string pSessionName)
        {
            try
            {
                return StudioManager.Client.CreateProjectSession(this.Project.PublicID, pSessionName, false, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike CreateSessionAndJoin, this has no try block, so client exceptions reach the
        /// caller.
        /// </summary>
        public List<SessionDTO> GetSessions()
        {
            return StudioManager.Client.GetSessionsForProject(this.Project.PublicID);
        }

        /// <summary>
        /// Checks the file out to a collaboration session and keeps the local session view current.
        /// Only the first session document in the response is read, so the response must contain
        /// one. A status other than Pending just refreshes the session's documents, and only if the
        /// user is active in that session. Pending adds a placeholder document at once and starts a
        /// background poll that refreshes when the server finishes. In both cases the method then
        /// re-reads the file's info and raises SentFileToSessionEvent without waiting for the poll.
        /// </summary>
        public void CheckoutFileToSession(ProjectFile pProjectFile, string pSessionID)
        {
            var response = mStudioWebServiceClient.CheckoutProjectFileToSession(Project.PublicID, pProjectFile.ID, pSessionID);

            var responseSessionDoc = response.SessionDocuments[0];
            int documentID = responseSessionDoc.DocumentID;
            DocumentStatus status = responseSessionDoc.Status;

            // The default label comes first, but C# matches case labels by value regardless of
            // their order, so Pending still goes to its own case.
            switch (status)
            {
                default:
                    if (StudioManager.Client.ActivelyInSession(pSessionID))
                    {
                        StudioManager.Client.RefreshDocuments();
                    }
                    break;
                case DocumentStatus.Pending:
                    // The placeholder is added only when the user is in the target session,
                    // because ActiveSession is the one being changed. The poll below starts either
                    // way.
                    if (StudioManager.Client.ActivelyInSession(pSessionID))
                    {
                        var sessionDocuments = StudioManager.Client.ActiveSession.SessionDocuments;
                        // The field set is taken from the response's session document, with RSize
                        // left as an empty string.
                        var sessionDocumentDictionary = new Dictionary<string, string>()
                        {
                            { "ID", responseSessionDoc.DocumentID.ToString()},
                            { "Name", responseSessionDoc.Name},
                            { "Uploaded", responseSessionDoc.Uploaded.ToString()},
                            { "Size", responseSessionDoc.Size.ToString()},
                            { "RSize", String.Empty},
                            { "Location", responseSessionDoc.Location},
                            { "Source", responseSessionDoc.Source},
                            { "CRC", responseSessionDoc.CRC},
                        };
                        var sessionDocument = new SessionDocument(sessionDocuments, sessionDocumentDictionary);
                        sessionDocument.SetPending();
                        StudioManager.Client.ActiveSession.SessionDocuments.AddSessionDocument(sessionDocument);
                        StudioManager.Client.ActiveSession.Invalidate();
                    }
                    
                    // The thread sleeps before each poll, so the first server query comes one
                    // second after start. Example: if the server stops reporting Pending at 3.2 s,
                    // the polls at 1, 2 and 3 s still return Pending, the poll at 4 s breaks out,
                    // and the refresh follows. The loop also ends as soon as the user leaves the
                    // session. The thread writes the captured status variable, but the outer
                    // method has returned by then.
                    var sessionPollingthread = ThreadFactory.Create((obj) =>
                    {
                        var currentSessionID = pSessionID;
                        while (StudioManager.Client.ActivelyInSession(currentSessionID))
                        {
                            System.Threading.Thread.Sleep(1000);
                            var poll = mStudioWebServiceClient.GetSessionDocumentInfo(currentSessionID, documentID);
                            status = poll.SessionDocuments[0].Status;
                            if (status != DocumentStatus.Pending)
                            {
                                break;
                            }
                        }

                        // Leaving the session also ends the loop, so this check skips the refresh
                        // in that case.
                        if (StudioManager.Client.ActivelyInSession(currentSessionID))
                        {
                            StudioManager.Client.RefreshDocuments();
                        }
                     
                    });
                    sessionPollingthread.Start();
                    break;
            }

            // This runs right after the poll thread starts, so the file info reflects the
            // check-out request and not the end of session processing.
            UpdateProjectFileInfo(pProjectFile);
            Raise<SentFileToSessionEventArgs>(SentFileToSessionEvent, new SentFileToSessionEventArgs(pProjectFile));
        }

        public void Open(ProjectFile projectFile)
        {
            Raise<ProjectFileOpenedEventArgs>(ProjectFileOpenedEvent, new ProjectFileOpenedEventArgs(projectFile));
        }

        public void FinalizeProjectSessionFile(ProjectFile projectFile)
        {
            Raise<FinalizeProjectSessionFileEventArgs>(FinalizeProjectSessionFileEvent, new FinalizeProjectSessionFileEventArgs(projectFile));
        }

        /// <summary>
        /// Downloads the file to the given path and reports progress through DownloadProgressEvent.
        /// A file already at the path has its attributes cleared first, so a read-only copy can be
        /// overwritten. On any failure the target is deleted, even if it existed before this call,
        /// and cleanup errors are ignored before the original exception is rethrown. The finally
        /// block forces an availability check after both success and failure.
        /// </summary>
        public void DownloadProjectFileTo(string downloadTargetPath, ProjectFile pProjectFile)
        {
            var downloader = pProjectFile.GetDownloadOperation(this.mStudioWebServiceClient);
            try
            {
                if (File.Exists(downloadTargetPath))
                {
                    File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
                }

                downloader.Download(downloadTargetPath, DownloadProgressEvent);
            }
            catch (Exception error)
            {
                try
                {
                    File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
                    File.Delete(downloadTargetPath);
                }
                catch (Exception)
                {
                }

                throw error;
            }
            finally
            {
                pProjectFile.ForceAvailabilityCheck();
            }
        }

        /// <summary>
        /// Despite its name, root can be any parent folder. The folder is added to the parent's
        /// Folders collection before the event is raised, and showByForce is passed on to handlers
        /// unchanged.
        /// </summary>
        private ProjectFolder AddFolderToProjectRoot(ProjectFolder root, ProjectFolder folder, bool showByForce)
        {
            root.Folders.Add(folder);
            Raise<AddedFolderToHierarchyEventArgs>(AddedFolderToHierarchyEvent, new AddedFolderToHierarchyEventArgs(folder, showByForce));
            return folder;
        }

        /// <summary>
        /// Creates a new model through Project.CreateFolder and copies only the folder's own
        /// properties. Sub-folders and files in the response are ignored here;
        /// AddFolderTreeToProjectRoot adds them.
        /// </summary>
        private ProjectFolder AddFolderToProjectRoot(ProjectFolder root, ProjectFolderResponse responseModel, bool showByForce)
        {
            var folder = Project.CreateFolder();
            folder.UpdatePropertiesFrom(responseModel);
            AddFolderToProjectRoot(root, folder, showByForce);
            return folder;
        }

        /// <summary>
        /// Adds a server subtree depth first: each folder's event comes before its children's
        /// events. Example: A holds sub-folder B with file f, and A holds file g. The events are
        /// Added(A), Added(B), BatchAdded(B,[f]), then BatchAdded(A,[g]).
        /// </summary>
        private ProjectFolder AddFolderTreeToProjectRoot(ProjectFolder root, ProjectFolderResponse responseModel, bool showByForce)
        {
            var folder = AddFolderToProjectRoot(root, responseModel, showByForce);
            responseModel.ProjectFolders.ForEach(childFolder => AddFolderTreeToProjectRoot(folder, childFolder, showByForce));
            AddFilesToFolder(folder, responseModel.ProjectFiles, showByForce);
            return folder;
        }

        /// <summary>
        /// Changes the existing object in place, so references held by views stay valid. Child
        /// collections are left untouched.
        /// </summary>
        private void UpdateProjectFolderTo(ProjectFolder current, ProjectFolderResponse referenceModel)
        {
            current.UpdatePropertiesFrom(referenceModel);
            Raise(UpdatedProjectFolderEvent, new UpdatedProjectFolderEventArgs(current));
        }
        
        /// <summary>
        /// Changes only the local tree. DeleteFolder makes the server call before calling this.
        /// </summary>
        private void RemoveFolderFromProjectRoot(ProjectFolder root, ProjectFolder folder)
        {
            root.Folders.Remove(folder);
            Raise<RemovedFolderFromHierarchyEventArgs>(RemovedFolderFromHierarchyEvent, new RemovedFolderFromHierarchyEventArgs(folder));
        }

        /// <summary>
        /// A null parent, a null sequence or an empty sequence returns without raising any event.
        /// </summary>
        private void BatchRemoveFoldersFromProjectRoot(ProjectFolder root, IEnumerable<ProjectFolder> folders)
        {
            if (root == null)
                return;

            if (folders == null)
                return;

            if (folders.Any() == false)
                return;

            // Callers pass a lazy query whose filter reads the live child collection through a
            // lazy Except. Calling ToList here runs that filter completely before any Remove
            // changes the collection, and it also gives the event a fixed list.
            var removed = folders.ToList();
            foreach (var folder in removed)
            {
                root.Folders.Remove(folder);
            }

            Raise(BatchRemovedFolderFromHierarchyEvent, new BatchRemovedFolderFromHierarchyEventArgs(root, removed));
        }

        /// <summary>
        /// Adds an already built file model and raises the single-file event.
        /// </summary>
        private ProjectFile AddFileToProjectFolder(ProjectFolder root, ProjectFile file, bool showByForce)
        {
            root.Files.Add(file);
            Raise<AddedFileToHierarchyEventArgs>(AddedFileToHierarchyEvent, new AddedFileToHierarchyEventArgs(file, showByForce));
            return file;
        }

        /// <summary>
        /// Builds one model per response, using the current user's Email for the property copy, and
        /// appends it to the folder. Then one batch event carries every new file. A null or empty
        /// input adds nothing and raises nothing.
        /// </summary>
        private void AddFilesToFolder(ProjectFolder root, IEnumerable<ProjectFileResponse> files, bool showByForce)
        {
            if (root == null)
                return;

            if (files == null)
                return;

            if (files.Any() == false)
                return;
            
            var fileList = new List<ProjectFile>();

            foreach (var sourceFile in files)
            {
                var projectFile = Project.CreateFile();
                projectFile.UpdatePropertiesFrom(sourceFile, Email);
                fileList.Add(projectFile);
                root.Files.Add(projectFile);
            }

            Raise(BatchAddedFileToHierarchyEvent, new BatchAddedFileToHierarchyEventArgs(root, fileList, showByForce));
        }

        /// <summary>
        /// Single-file version of AddFilesToFolder. It raises AddedFileToHierarchyEvent, not the
        /// batch event.
        /// </summary>
        private ProjectFile AddFileToProjectFolder(ProjectFolder root, ProjectFileResponse responseModel, bool showByForce)
        {
            var projectFile = Project.CreateFile();
            projectFile.UpdatePropertiesFrom(responseModel, Email);
            return AddFileToProjectFolder(root, projectFile, showByForce);
        }
        
        /// <summary>
        /// Matches each response to a local file by ID, only among the folder's direct files.
        /// Responses with no local match are skipped silently. Example: responses for IDs 5 and 9
        /// with only 5 held locally update file 5, and the event lists only that file. The batch
        /// event is raised even when nothing matched, as long as the input was non-empty.
        /// </summary>
        private void UpdateFilesInProjectFolder(ProjectFolder root, IEnumerable<ProjectFileResponse> sourceFiles)
        {
            if (root == null)
                return;

            if (sourceFiles == null)
                return;

            if (sourceFiles.Any() == false)
                return;

            var result = new List<ProjectFile>();
            foreach (var sourceFile in sourceFiles)
            {
                var targetFile = root.Files.FirstOrDefault(p => p.ID == sourceFile.ID);
                if (targetFile != null)
                {
                    targetFile.UpdatePropertiesFrom(sourceFile, Email);
                    result.Add(targetFile);
                }
            }

            Raise(BatchUpdatedProjectFileEvent, new BatchUpdatedProjectFileEventArgs(root, result));
        }

        private void UpdateProjectFileTo(ProjectFile current, ProjectFileResponse referenceModel)
        {
            current.UpdatePropertiesFrom(referenceModel, Email);
            Raise(UpdatedProjectFileEvent, new UpdatedProjectFileEventArgs(current));
        }

        /// <summary>
        /// Removes the file from the tree only. DeleteFile handles the server and the local copies.
        /// </summary>
        private void RemoveFileFromProjectFolder(ProjectFolder root, ProjectFile file)
        {
            root.Files.Remove(file);
            Raise<RemovedFileFromHierarchyEventArgs>(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(file));
        }

        /// <summary>
        /// Same guards and snapshot as BatchRemoveFoldersFromProjectRoot: ToList runs the caller's
        /// lazy filter before any file is removed.
        /// </summary>
        private void BatchRemovedFilesFromProjectFolder(ProjectFolder root, IEnumerable<ProjectFile> files)
        {
            if (root == null)
                return;

            if (files == null)
                return;

            if (files.Any() == false)
                return;

            var removed = files.ToList();
            foreach (var file in removed)
            {
                root.Files.Remove(file);
            }

            Raise(BatchRemovedFileFromHierarchyEvent, new BatchRemovedFileFromHierarchyEventArgs(root, removed));
        }

        /// <summary>
        /// Each step must succeed before the next one runs. If the join or the info load throws, no
        /// ProjectJoinedEvent is raised.
        /// </summary>
        public void Join()
        {
            mStudioWebServiceClient.Join(Project.PublicID);
            UpdateProjectInfo();

            Raise<ProjectJoinedEventArgs>(ProjectJoinedEvent, new ProjectJoinedEventArgs(this));
        }

        /// <summary>
        /// Returns false without doing anything while the host application is closing. Otherwise it
        /// asks the application whether the open project documents may close. If that is refused,
        /// the method returns false and raises nothing. If it is approved, each document is closed
        /// without a further prompt and ProjectLeftEvent is raised. The return value is true only
        /// if every document then reports IsClosed, but the event is raised either way.
        /// </summary>
        public bool Leave()
        {
            if (Core.Closing)
                return false;

            var notClosedDocuments = Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).ToList();
            if (Revu.Application.CheckClosingFiles(false, notClosedDocuments))
            {
                foreach (var pdfDocument in notClosedDocuments)
                {
                    Core.Documents.Close(pdfDocument, false);
                }

                Raise<ProjectLeftEventArgs>(ProjectLeftEvent, new ProjectLeftEventArgs(this));
                
                return notClosedDocuments.All(d => d.IsClosed);
            }

            return false;
        }

        /// <summary>
        /// Closes every open project document during a forced exit, without asking the user. It
        /// does nothing while the host is closing, and it moves to the UI thread when called from
        /// another thread.
        /// </summary>
        public void SaveChangesAndLeaveAbruptly()
        {
            if (Mirilix.Framework.Redline.Core.Closing)
            {
                return;
            }

            // Invoke runs synchronously on the UI thread, so the calling thread waits until all
            // documents have been handled.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke((Action)SaveChangesAndLeaveAbruptly);
                return;
            }

            var notClosedDocuments = Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).ToList();
            
            var docs = notClosedDocuments.Select(d => d.DMSDocument as DMSStudioProjectDocument)
                .Select(p => p.ProjectFile)
                .ToList();

            // GetOpenDocumentFor reads the live document list on each pass. If a file is open in
            // two document types, the first pass closes the higher-priority one and the second
            // pass then finds the other.
            foreach (var projectFile in docs)
            {
                var doc = GetOpenDocumentFor(projectFile, DocType.TiledRender) ??
                          GetOpenDocumentFor(projectFile, DocType.Composite) ??
                          GetOpenDocumentFor(projectFile, DocType.LegacyViewable) ??
                          GetOpenDocumentFor(projectFile, DocType.LegacyRender);

                if (doc != null)
                {
                    // SkipClose is set before Close so the flag is already in place while the
                    // document closes.
                    doc.SkipClose = true;
                    Core.Documents.Close(doc.Document, false);
                }
            }
        }

        /// <summary>
        /// The closing event carries the host document and is raised only when the server supports
        /// session documents. The closed event always follows it.
        /// </summary>
        public void Close(ProjectFile targetFile, DradeZa.Document pDocument)
        {
            if (this.IsFeatureSupported(Feature.CollaborationSessionDocument))
            {
                Raise(ProjectFileClosingEvent, new ProjectFileClosingEventArgs(targetFile, pDocument));
            }

            Raise<ProjectFileClosedEventArgs>(ProjectFileClosedEvent, new ProjectFileClosedEventArgs(targetFile));
        }
        
        /// <summary>
        /// Recursively merges one server folder subtree into the matching local folder. The folder
        /// is looked up under targetFolder by ID and used without a null check, so callers pass
        /// only folders already in the tree. Example: local sub-folders {1,2} and files {10,11},
        /// against source sub-folders {2,3} and files {11,12}. Folder 1 is removed, the tree for 3
        /// is added, 2 is merged recursively, file 10 is removed, 12 is added and 11 is updated.
        /// </summary>
        private void UpdateFolderContentsInMemory(ProjectFolder targetFolder, ProjectFolderResponse sourceFolder, bool showByForce)
        {
            var folder = targetFolder.FindFolderByID(sourceFolder.ID);
            UpdateProjectFolderTo(folder, sourceFolder);

            // Remove any folders that don't exist in source folder
            var sourceSubFolders = sourceFolder.ProjectFolders.Select(p => p.ID);
            // These ID sequences stay lazy and are read again on every Contains check. This works
            // because the delete set is used up by the ToList in the batch removal before any add,
            // and each add contributes only the ID being checked.
            var targettSubFolders = folder.Folders.Select(p => p.ID);

            var targetSubFolderIDsToDelete = targettSubFolders.Except(sourceSubFolders);
            var targetSubFolderIDsToAdd = sourceSubFolders.Except(targettSubFolders);

            var subFoldersToDelete = folder.Folders.ToList().Where(p => targetSubFolderIDsToDelete.Contains(p.ID));
            BatchRemoveFoldersFromProjectRoot(folder, subFoldersToDelete);

            var projectFolders = sourceFolder.ProjectFolders.ToList();
            foreach (var projectFolder in projectFolders)
            {
                if (targetSubFolderIDsToAdd.Contains(projectFolder.ID))
                {
                    AddFolderTreeToProjectRoot(folder, projectFolder, showByForce);
                    continue;
                }

                UpdateFolderContentsInMemory(folder, projectFolder, showByForce);
            }

            // Remove any files that don't exist in source folder
            var sourceFiles = sourceFolder.ProjectFiles.Select(p => p.ID);
            var targetFiles = folder.Files.Select(p => p.ID);

            var targetFileIDsToDelete = targetFiles.Except(sourceFiles);
            // ToList fixes the add set before AddFilesToFolder runs. If it stayed lazy, the new
            // files would already be in folder.Files when filesToUpdate is evaluated, and they
            // would be updated as well.
            var targetFileIDsToAdd = sourceFiles.Except(targetFiles).ToList();

            var filesToDelete = folder.Files.ToList().Where(p => targetFileIDsToDelete.Contains(p.ID));
            BatchRemovedFilesFromProjectFolder(folder, filesToDelete);

            var projectFiles = sourceFolder.ProjectFiles.ToList();
            var filesToAdd = projectFiles.Where(p => targetFileIDsToAdd.Contains(p.ID));
            AddFilesToFolder(folder, filesToAdd, showByForce);

            // Whatever the source lists that was not newly added already exists locally, so it
            // gets a batch update.
            var filesToUpdate = projectFiles.Where(p => targetFileIDsToAdd.Contains(p.ID) == false);
            UpdateFilesInProjectFolder(folder, filesToUpdate);
        }

        /// <summary>
        /// Merges the server's view of a folder's children into the tree. A null target means the
        /// project root. The server returns the target's direct children and receives the recursive
        /// flag as well. Without recursion, existing sub-folders only have their properties
        /// refreshed and their contents stay as they are. With recursion, each one goes through
        /// UpdateFolderContentsInMemory. The method always returns true, and server errors are
        /// thrown.
        /// </summary>
        public bool RefreshFolderContents(ProjectFolder target, bool showByForce = true, bool recursive = false)
        {
            if (target == null)
            {
                target = Project.Root;
            }

            // Grab any new folders added to this folder
            var response = mStudioWebServiceClient.GetProjectItems(Project.PublicID, target.ID, recursive);

            var sourceFolderIDs = response.ProjectFolders.Select(p => p.ID);
            var targetFolderIDs = target.Folders.Select(p => p.ID);

            var targetSubFolderIDsToDelete = targetFolderIDs.Except(sourceFolderIDs);
            // This set stays lazy and is checked once for each source sub-folder against the live
            // Folders collection. Each source ID is checked before it could be added, so newly
            // added trees do not change the result for other IDs.
            var targetSubFolderIDsToAdd = sourceFolderIDs.Except(targetFolderIDs);

            // Delete folders that don't exist on server (but exist locally)
            var subFoldersToDelete = target.Folders.ToList().Where(p => targetSubFolderIDsToDelete.Contains(p.ID));
            BatchRemoveFoldersFromProjectRoot(target, subFoldersToDelete);

            var sourceSubFolders = response.ProjectFolders.ToList();
            foreach (var subFolder in sourceSubFolders)
            {
                if (targetSubFolderIDsToAdd.Contains(subFolder.ID))
                {
                    AddFolderTreeToProjectRoot(target, subFolder, showByForce);
                    continue;
                }

                if (recursive)
                {
                    UpdateFolderContentsInMemory(target, subFolder, showByForce);
                    continue;
                }

                // The folder must exist here, since its ID was not in the add set and was
                // therefore already a child of target.
                var folder = target.FindFolderByID(subFolder.ID);
                UpdateProjectFolderTo(folder, subFolder);
            }

            var sourceFileIDs = response.ProjectFiles.Select(p => p.ID);
            var targetFileIDs = target.Files.Select(p => p.ID);

            var targetFileIDsToDelete = targetFileIDs.Except(sourceFileIDs);
            // Fixed with ToList so that the add set and the update set below split the source
            // files on the state before the add.
            var targetFileIDsToAdd = sourceFileIDs.Except(targetFileIDs).ToList();

            {
                var filesToDelete = target.Files.ToList().Where(p => targetFileIDsToDelete.Contains(p.ID));
                BatchRemovedFilesFromProjectFolder(target, filesToDelete);

                var pFiles = response.ProjectFiles.ToList();

                var filesToAdd = pFiles.Where(p => targetFileIDsToAdd.Contains(p.ID));
                AddFilesToFolder(target, filesToAdd, showByForce);   // This provides batch updates.
                var filesToUpdate = pFiles.Where(p => targetFileIDsToAdd.Contains(p.ID) == false);
                UpdateFilesInProjectFolder(target, filesToUpdate); // This too provides batch updates.
            }

            return true;
        }

        /// <summary>
        /// The server returns the new folder's ID, and a second call fetches its full info. The
        /// folder is added with showByForce true so views display it. It is new, so it has no
        /// contents to load.
        /// </summary>
        public ProjectFolder AddFolderToFolder(string newFolderName, ProjectFolder parent)
        {
            var id = mStudioWebServiceClient.CreateProjectFolder(Project.PublicID, parent.ID, newFolderName);
            var result = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, id);
            var folder = AddFolderToProjectRoot(parent, result.ProjectFolders[0], true);
            return folder;
        }

        /// <summary>
        /// Uploads a local file as a new project file, and returns null without touching the tree
        /// if the upload reports failure. UpdateProjectFileInfo then looks the file up by its ID,
        /// so a successful upload must leave the model's ID set. If that lookup throws, the parent
        /// folder is refreshed and the exception is rethrown, so the explicit add below never runs.
        /// Otherwise UpdatedProjectFileEvent fires while the file is not yet in the tree, and
        /// AddedFileToHierarchyEvent follows.
        /// </summary>
        public ProjectFile AddFileToFolder(string sourcePath, string fileName, ProjectFolder folder)
        {
            var file = Project.CreateFile();
            file.ParentFolderID = folder.ID;
            file.Name = fileName;

            var uploader = file.GetUploadOperation(this.mStudioWebServiceClient);
            var isUploadSucceeded = uploader.Upload(sourcePath, UploadProgressEvent);
            if (!isUploadSucceeded)
            {
                return null;
            }

            UpdateProjectFileInfo(file);
            // The path is computed after the info update, so the ID and name come from the server.
            var targetPath = GetProjectCopyPathFor(file);
            try
            {
                // The source is copied in as the project copy, replacing any earlier file at that
                // path, and marked read-only. Copy errors are ignored, so the add still succeeds
                // without a local copy.
                if (File.Exists(sourcePath))
                {
                    if (File.Exists(targetPath))
                    {
                        File.SetAttributes(targetPath, FileAttributes.Normal);
                        File.Delete(targetPath);
                    }

                    File.Copy(sourcePath, targetPath);
                    File.SetAttributes(targetPath, FileAttributes.ReadOnly);
                }
            }
            catch
            { }

            AddFileToProjectFolder(folder, file, true);
            return file;
        }

        /// <summary>
        /// After the server rename, the folder's properties are fetched again, so the model holds
        /// the name the server stored.
        /// </summary>
        public bool RenameFolder(ProjectFolder pFolder, string pName)
        {
            mStudioWebServiceClient.RenameProjectItem(Project.PublicID, pFolder.ID, pName);
            UpdateProjectFolderInfo(pFolder);
            Raise<RenamedFolderEventArgs>(RenamedFolderEvent, new RenamedFolderEventArgs(pFolder));
            return true;
        }

        /// <summary>
        /// The project copy path depends on the file name, so the old path is captured before the
        /// rename and the new path after the re-fetch. Example: file 42 renamed from "a.pdf" to
        /// "b.pdf" gives two paths that differ only in the name. A file already at the new path is
        /// replaced, the old copy is moved there and marked read-only again. Local file errors are
        /// ignored, for example when no project copy exists yet. The event carries the old name.
        /// </summary>
        public bool RenameFile(ProjectFile pFile, string pName)
        {
            var oldName = pFile.Name;
            var o = GetProjectCopyPathFor(pFile);
            mStudioWebServiceClient.RenameProjectItem(Project.PublicID, pFile.ID, pName);
            UpdateProjectFileInfo(pFile);
            var n = GetProjectCopyPathFor(pFile);
            try
            {
                if (File.Exists(n))
                {
                    File.SetAttributes(n, FileAttributes.Normal);
                    File.Delete(n);
                }

                File.SetAttributes(o, FileAttributes.Normal);
                File.Move(o, n);
                File.SetAttributes(n, FileAttributes.ReadOnly);
            }
            catch
            { }

            Raise<RenamedFileEventArgs>(RenamedFileEvent, new RenamedFileEventArgs(oldName, pFile));
            return true;
        }

        /// <summary>
        /// On a server failure, project info is refreshed on a best-effort basis and the original
        /// exception is rethrown. The finally block always re-reads the file info, ignoring errors,
        /// and forces an availability check. CheckedOutFileEvent runs only on success and after
        /// that refresh, and it carries the CRC override unchanged.
        /// </summary>
        public void CheckOut(ProjectFile pProjectFile, int pCRCOverride)
        {
            try
            {
                mStudioWebServiceClient.CheckOutProjectItem(Project.PublicID, pProjectFile.ID);
            }
            catch
            {
                try
                {
                    UpdateProjectInfo();
                }
                catch { }

                throw;
            }
            finally
            {
                try
                {
                    UpdateProjectFileInfo(pProjectFile);
                }
                catch { }

                pProjectFile.ForceAvailabilityCheck();
            }

            Raise<CheckedOutFileEventArgs>(CheckedOutFileEvent, new CheckedOutFileEventArgs(pProjectFile, pCRCOverride));
        }

        /// <summary>
        /// Checks in the working copy, which is the pending change's path when one exists. A false
        /// result becomes an OperationCanceledException, so a cancelled check-in takes the same
        /// catch path as a failure: project info is refreshed and the exception reaches the caller.
        /// CheckedInFileEvent is raised before the finally block re-reads the file info.
        /// </summary>
        public void CheckIn(ProjectFile pProjectFile, string pComment)
        {
            try
            {
                var checkin = pProjectFile.GetCheckInOperation(mStudioWebServiceClient);
                var currentFilePath = GetWorkingCopyPathFor(pProjectFile);
                var isCheckInSucceeded = checkin.CheckIn(pComment, currentFilePath, CheckInProgressEvent);

                if (isCheckInSucceeded)
                {
                    Raise<CheckedInFileEventArgs>(CheckedInFileEvent, new CheckedInFileEventArgs(pProjectFile));
                }
                else
                {
                    throw new OperationCanceledException();
                }
            }
            catch
            {
                try
                {
                    UpdateProjectInfo();
                }
                catch { }
                
                throw;
            }
            finally
            {
                try
                {
                    UpdateProjectFileInfo(pProjectFile);
                }
                catch { }

                pProjectFile.ForceAvailabilityCheck();
            }
        }

        /// <summary>
        /// Follows the same recovery pattern as CheckOut, but the event is raised inside the try
        /// block, before the file info refresh in finally.
        /// </summary>
        public void UndoCheckOut(ProjectFile pProjectFile)
        {
            try
            {
                mStudioWebServiceClient.UndoCheckOut(Project.PublicID, pProjectFile.ID);
                Raise<UndoCheckOutFileEventArgs>(UndoCheckOutFileEvent, new UndoCheckOutFileEventArgs(pProjectFile));
            }
            catch
            {
                try
                {
                    UpdateProjectInfo();
                }
                catch { }

                throw;
            }
            finally
            {
                try
                {
                    UpdateProjectFileInfo(pProjectFile);
                }
                catch { }

                pProjectFile.ForceAvailabilityCheck();
            }
        }

        /// <summary>
        /// Reads the first folder entry of the response, and raises UpdatedProjectFolderEvent
        /// through UpdateProjectFolderTo. Errors are not caught.
        /// </summary>
        public void UpdateProjectFolderInfo(ProjectFolder pProjectFolder)
        {
            var response = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, pProjectFolder.ID);
            var projectFolder = response.ProjectFolders[0];
            UpdateProjectFolderTo(pProjectFolder, projectFolder);
        }

        /// <summary>
        /// Re-reads one file from the server and updates the model in place. On any failure,
        /// including an empty response where reading the first entry throws, the parent folder is
        /// refreshed so the tree matches the server, and the original exception is rethrown.
        /// </summary>
        public void UpdateProjectFileInfo(ProjectFile pProjectFile)
        {
            try
            {
                var response = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, pProjectFile.ID);
                var projectFile = response.ProjectFiles[0];
                UpdateProjectFileTo(pProjectFile, projectFile);
                pProjectFile.ForceAvailabilityCheck();
            }
            catch
            {
                try
                {
                    // If the parent folder is not found, RefreshFolderContents receives null and
                    // refreshes the project root. showByForce is false, so re-added items are not
                    // forced into view.
                    var targetFolder = Project.FindFolderByID(pProjectFile.ParentFolderID);
                    RefreshFolderContents(targetFolder, false);
                }
                catch { }

                throw;
            }
        }

        /// <summary>
        /// Loads the project's properties and then the current user's privileges from the first
        /// permission entry. Both emails must be non-null for the owner check.
        /// </summary>
        public bool UpdateProjectInfo()
        {
            var response = mStudioWebServiceClient.GetProjectInfo(Project.PublicID);
            Project.UpdatePropertiesFrom(response.Projects[0]);

            var capabilitiesResponse = mStudioWebServiceClient.GetProjectPrivileges(Project.PublicID);
            Project.Privileges.UpdatePropertiesFrom(capabilitiesResponse.UserPermissions[0]);
            // The emails are compared after lowering their case, so an owner email that differs
            // only in case still matches. The owner gets FullControl whatever the server's
            // privilege entry says.
            if (Email.ToLower() == Project.OwnerEmail.ToLower())
            {
                Project.Privileges.FullControl = true;
            }

            Raise<UpdatedProjectEventArgs>(UpdatedProjectEvent, new UpdatedProjectEventArgs(Project));
            return true;
        }

        /// <summary>
        /// Builds history entries in server order. Only add, check-in, copy and move operations are
        /// kept, and any other operation type is dropped.
        /// </summary>
        public List<ProjectItemHistoryDTO> GetProjectItemHistoryByID(int pFileID)
        {
            var items = new List<ProjectItemHistoryDTO>();
            var response = mStudioWebServiceClient.GetProjectItemHistory(Project.PublicID, pFileID);
            foreach (var record in response.ProjectItemHistories)
            {
                var dto = new ProjectItemHistoryDTO
                          {
                              Comment = record.Comment,
                              Timestamp = record.Timestamp,
                              UserEmail = record.UserEmail,
                              UserName = record.UserName,
                          };

                bool addItem = true;
                switch (record.OperationType)
                {
                    case ProjectItemOperationType.AddItem:
                        dto.Type = ProjectItemHistoryRecordType.Added;
                        break;
                    case ProjectItemOperationType.CheckinItem:
                        dto.Type = ProjectItemHistoryRecordType.CheckedIn;
                        break;
                    case ProjectItemOperationType.CopyItem:
                        dto.Type = ProjectItemHistoryRecordType.Copy;
                        break;
                    case ProjectItemOperationType.MoveItem:
                        dto.Type = ProjectItemHistoryRecordType.Move;
                        break;
                    default:
                        addItem = false;
                        break;
                }

                if (addItem)
                {
                    items.Add(dto);
                }
            }

            return items;
        }

        /// <summary>
        /// The server delete runs first, so a failure there throws before the tree or any local
        /// file is changed. The file is then removed from its parent in the tree. The working copy
        /// is deleted along with its whole containing directory, recursively. If deleting the
        /// working copy file fails, the directory deletion in the same try block is skipped as
        /// well. The project copy and its directory are removed only if the copy exists, and all
        /// local errors are ignored.
        /// </summary>
        public bool DeleteFile(ProjectFile pProjectFile)
        {
            mStudioWebServiceClient.DeleteProjectItem(Project.PublicID, pProjectFile.ID);
            var folder = pProjectFile.ParentFolder;
            this.RemoveFileFromProjectFolder(folder, pProjectFile);

            var filePath = GetWorkingCopyPathFor(pProjectFile);
            try
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
                Directory.Delete(Path.GetDirectoryName(filePath), true);
            }
            catch
            { }

            var projectCopyFilePath = GetProjectCopyPathFor(pProjectFile);
            try
            {
                if (File.Exists(projectCopyFilePath))
                {
                    File.SetAttributes(projectCopyFilePath, FileAttributes.Normal);
                    File.Delete(projectCopyFilePath);
                    Directory.Delete(Path.GetDirectoryName(projectCopyFilePath), true);
                }
            }
            catch
            { }

            return true;
        }

        /// <summary>
        /// Only the server and the tree are changed. Local copies of files inside the folder are
        /// left on disk.
        /// </summary>
        public bool DeleteFolder(ProjectFolder pFolder)
        {
            mStudioWebServiceClient.DeleteProjectItem(Project.PublicID, pFolder.ID);
            var folder = pFolder.ParentFolder;
            RemoveFolderFromProjectRoot(folder, pFolder);
            return true;
        }

        /// <summary>
        /// Returns one entry per permission holder, with the values typed as object. The
        /// project-wide "Everyone" unit maps to a RootProjectPermissionsDTO, and each group and
        /// user maps to a ProjectPermissionsDTO. UpdatePermissions casts the values back according
        /// to the unit's Type. Every unit starts Clean, so nothing is sent back until the caller
        /// marks it.
        /// </summary>
        public Dictionary<OrganizationUnit, object> GetProjectPermissions()
        {
            var response = mStudioWebServiceClient.GetProjectPermissions(Project.PublicID);
            var permissions = new Dictionary<OrganizationUnit, object>();
            var unit = new OrganizationUnit
                       {
                           Name = Mirilix.Windows.Properties.Resources.StrEveryone,
                           Type = OrganizationUnitType.ProjectGroup,
                           State = UIState.Clean
                       };

            RootProjectPermissionsDTO rootPermissions = new RootProjectPermissionsDTO();
            // Each entry's numeric type is cast to ProjectPermissionType, and its Update extension
            // writes the Allow value into the matching DTO field.
            foreach (var projectPermission in response.ProjectPermissions[0].Permissions)
            {
                var type = (ProjectPermissionType)projectPermission.Type;
                type.Update(rootPermissions, projectPermission.Allow);
            }

            permissions.Add(unit, rootPermissions);

            foreach (var group in response.ProjectPermissions[0].GroupPermissions)
            {
                var groupUnit = new OrganizationUnit()
                                {
                                    Name = group.Name,
                                    Type = OrganizationUnitType.Group,
                                    State = UIState.Clean
                                };

                var groupPermissions = new ProjectPermissionsDTO();

                foreach (var projectPermission in group.Permissions)
                {
                    var type = (ProjectPermissionType)projectPermission.Type;
                    type.Update(groupPermissions, projectPermission.Allow);
                }

                permissions.Add(groupUnit, groupPermissions);
            }

            foreach (var userPermission in response.ProjectPermissions[0].UserPermissions)
            {
                var userUnit = new OrganizationUnit()
                               {
                                   Name = userPermission.Email,
                                   Type = OrganizationUnitType.User,
                                   State = UIState.Clean
                               };

                var userPermissions = new ProjectPermissionsDTO();

                foreach (var projectPermission in userPermission.Permissions)
                {
                    var type = (ProjectPermissionType)projectPermission.Type;
                    type.Update(userPermissions, projectPermission.Allow);
                }

                permissions.Add(userUnit, userPermissions);
            }

            return permissions;
        }

        /// <summary>
        /// Groups come first and members after them, each from its own server call. Every unit is
        /// returned Clean.
        /// </summary>
        public List<OrganizationUnit> GetProjectOrganization()
        {
            var organization = new List<OrganizationUnit>();
            var response = mStudioWebServiceClient.GetProjectGroups(Project.PublicID);

            var groups = new List<OrganizationUnit>();
            foreach (var group in response.Groups)
            {
                var unit = new OrganizationUnit()
                           {
                               Name = group.Name,
                               Type = OrganizationUnitType.Group,
                               State = UIState.Clean
                           };

                groups.Add(unit);
            }

            organization.AddRange(groups);

            response = mStudioWebServiceClient.GetProjectMembers(Project.PublicID);

            var users = new List<OrganizationUnit>();
            foreach (var user in response.ProjectMembers)
            {
                var unit = new OrganizationUnit()
                           {
                               Name = user.Email,
                               Type = OrganizationUnitType.User,
                               State = UIState.Clean
                           };

                users.Add(unit);
            }

            organization.AddRange(users);
            return organization;
        }

        /// <summary>
        /// Makes one server call for the groups and then one more per group for its members.
        /// Example: five groups cost six calls.
        /// </summary>
        public Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships()
        {
            var response = mStudioWebServiceClient.GetProjectGroups(Project.PublicID);

            var groups = new List<OrganizationUnit>();
            var results = new Dictionary<OrganizationUnit, List<OrganizationUnit>>();

            foreach (var group in response.Groups)
            {
                var unit = new OrganizationUnit
                           {
                               Name = group.Name,
                               Type = OrganizationUnitType.Group,
                               State = UIState.Clean
                           };

                groups.Add(unit);
            }

            foreach (var group in groups)
            {
                var users = GetUsersForGroup(group);
                results.Add(group, users);
            }

            return results;
        }

        /// <summary>
        /// Looks the group up by name and reads only the first group in the response.
        /// </summary>
        private List<OrganizationUnit> GetUsersForGroup(OrganizationUnit unit)
        {
            var response = mStudioWebServiceClient.GetProjectGroupMembers(Project.PublicID, unit.Name);
            var users = new List<OrganizationUnit>();
            foreach (var user in response.Groups[0].GroupMembers)
            {
                var found = new OrganizationUnit();
                found.Name = user.Email;
                found.Type = OrganizationUnitType.User;
                found.State = UIState.Clean;
                users.Add(found);
            }

            return users;
        }

        /// <summary>
        /// Sends changes for each unit according to its State. Units marked for create or update
        /// send all ten permission flags of their DTO. Units marked for delete have their group or
        /// user flags reset to Default. The project-wide unit is never deleted, and Clean units are
        /// skipped. A server error stops the loop, and units already sent stay changed on the
        /// server.
        /// </summary>
        public bool UpdatePermissions(Dictionary<OrganizationUnit, object> pPermissions)
        {
            foreach (var unit in pPermissions.Keys)
            {
                switch (unit.State)
                {
                    case UIState.MarkedForCreate:
                    case UIState.MarkedForUpdate:
                        switch (unit.Type)
                        {
                            case OrganizationUnitType.ProjectGroup:
                                UpdateRootProjectPermissions(pPermissions[unit] as RootProjectPermissionsDTO);
                                break;
                            case OrganizationUnitType.Group:
                                UpdateGroupPermissions(unit, pPermissions[unit] as ProjectPermissionsDTO);
                                break;
                            case OrganizationUnitType.User:
                                UpdateUserPermissions(unit, pPermissions[unit] as ProjectPermissionsDTO);
                                break;
                        }
                        break;
                    case UIState.MarkedForDelete:
                        switch (unit.Type)
                        {
                            case OrganizationUnitType.ProjectGroup:
                                break;
                            case OrganizationUnitType.Group:
                                RevertGroupPermissions(unit);
                                break;
                            case OrganizationUnitType.User:
                                RevertUserPermissions(unit);
                                break;
                        }
                        break;
                    case UIState.Clean:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends one server call per permission type, ten in all. A failure partway through leaves
        /// the earlier flags already applied.
        /// </summary>
        private void UpdateRootProjectPermissions(RootProjectPermissionsDTO dto)
        {
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.AddItems, dto.AddItems);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.CreateSessions, dto.CreateSessions);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.DeleteItems, dto.DeleteItems);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.Invite, dto.Invite);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.ManageParticipants, dto.ManageParticipants);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.RenameItems, dto.RenameItems);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.ReviseFiles, dto.ReviseFiles);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.UndoCheckouts, dto.UndoCheckouts);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.FullControl, dto.FullControl);
            mStudioWebServiceClient.UpdateProjectPermission(Project.PublicID, ProjectPermissionType.ManagePermissions, dto.ManagePermissions);
        }

        /// <summary>
        /// The group is identified by its Name.
        /// </summary>
        private void UpdateGroupPermissions(OrganizationUnit unit, ProjectPermissionsDTO dto)
        {
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.AddItems, dto.AddItems);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.CreateSessions, dto.CreateSessions);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.DeleteItems, dto.DeleteItems);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.Invite, dto.Invite);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManageParticipants, dto.ManageParticipants);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.RenameItems, dto.RenameItems);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ReviseFiles, dto.ReviseFiles);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, dto.UndoCheckouts);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.FullControl, dto.FullControl);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManagePermissions, dto.ManagePermissions);
        }

        /// <summary>
        /// The user is identified by Name, which GetProjectPermissions fills from the user's email.
        /// </summary>
        private void UpdateUserPermissions(OrganizationUnit unit, ProjectPermissionsDTO dto)
        {
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.AddItems, dto.AddItems);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.CreateSessions, dto.CreateSessions);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.DeleteItems, dto.DeleteItems);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.Invite, dto.Invite);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManageParticipants, dto.ManageParticipants);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.RenameItems, dto.RenameItems);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ReviseFiles, dto.ReviseFiles);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, dto.UndoCheckouts);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.FullControl, dto.FullControl);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManagePermissions, dto.ManagePermissions);
        }

        /// <summary>
        /// Resets the same ten permission types to PermissionSetting.Default for the named group.
        /// </summary>
        private void RevertGroupPermissions(OrganizationUnit unit)
        {
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.AddItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.CreateSessions, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.DeleteItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.Invite, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManageParticipants, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.RenameItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ReviseFiles, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.FullControl, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectGroupPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManagePermissions, PermissionSetting.Default);
        }

        private void RevertUserPermissions(OrganizationUnit unit)
        {
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.AddItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.CreateSessions, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.DeleteItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.Invite, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManageParticipants, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.RenameItems, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ReviseFiles, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.FullControl, PermissionSetting.Default);
            mStudioWebServiceClient.UpdateProjectUserPermission(Project.PublicID, unit.Name, ProjectPermissionType.ManagePermissions, PermissionSetting.Default);
        }

        /// <summary>
        /// Missing counts become 0. A project has a quota only when MaxBytes is present and
        /// non-zero. Example: a null MaxBytes and a MaxBytes of 0 both give no quota and a capacity
        /// of 0. The account quota uses the same rule on StorageCapacity.
        /// </summary>
        public bool UpdateStatistics()
        {
            var response = mStudioWebServiceClient.GetProjectStatistics(Project.PublicID);
            var projectStatisticsDto = Project.Statistics;
            projectStatisticsDto.ProjectHasStorageQuota = response.Projects[0].MaxBytes != null && response.Projects[0].MaxBytes != 0;
            projectStatisticsDto.TotalFilesInProject = response.Projects[0].FileCount ?? 0;
            projectStatisticsDto.TotalFoldersInProject = response.Projects[0].FolderCount ?? 0;
            projectStatisticsDto.TotalMembersInProject = response.Projects[0].UserCount ?? 0;
            projectStatisticsDto.TotalDiskSpaceUsedInProject = response.Projects[0].TotalBytes ?? 0;
            projectStatisticsDto.DiskSpaceCapacityInProject = response.Projects[0].MaxBytes ?? 0;

            response = mStudioWebServiceClient.GetAccountInfo();
            projectStatisticsDto = Project.Statistics;
            projectStatisticsDto.AccountHasStorageQuota = response.AccountInfos[0].StorageCapacity != null && response.AccountInfos[0].StorageCapacity != 0;
            projectStatisticsDto.TotalDiskSpaceUsedInAccount = response.AccountInfos[0].StorageUsed;
            projectStatisticsDto.DiskSpaceCapacityInAccount = response.AccountInfos[0].StorageCapacity ?? 0;
            return true;
        }

        /// <summary>
        /// UpdateProjectInfo reloads the name and raises UpdatedProjectEvent.
        /// </summary>
        public bool RenameProject(string pNewName)
        {
            mStudioWebServiceClient.RenameProject(Project.PublicID, pNewName);
            UpdateProjectInfo();
            return true;
        }

        /// <summary>
        /// Maps each server access setting to a RestrictedUser. A status outside the four handled
        /// ones leaves Access at its default value.
        /// </summary>
        public List<RestrictedUser> GetRestrictedUsers()
        {
            var response = mStudioWebServiceClient.GetProjectUserAccessSettings(Project.PublicID);
            var items = new List<RestrictedUser>();
            foreach (var user in response.UserAccessSettings)
            {
                var restrictedUser = new RestrictedUser()
                                     {
                                         Name = user.UserEmail,
                                         State = UIState.Clean,
                                         Type = OrganizationUnitType.RestrictedUser
                                     };

                switch (user.Status)
                {
                    case RestrictedUserStatus.Allowed:
                        restrictedUser.Access = RestrictedStatusEnum.Allow;
                        break;
                    case RestrictedUserStatus.Denied:
                        restrictedUser.Access = RestrictedStatusEnum.Deny;
                        break;
                    case RestrictedUserStatus.Pending:
                        restrictedUser.Access = RestrictedStatusEnum.Pending;
                        break;
                    case RestrictedUserStatus.NOT_FOUND:
                        restrictedUser.Access = RestrictedStatusEnum.NOT_FOUND;
                        break;
                    default:
                        break;
                }

                items.Add(restrictedUser);
            }

            return items;
        }

        /// <summary>
        /// The status integer is passed to the server unchanged.
        /// </summary>
        public bool UpdateUserAccess(string pUserEmail, int pStatus)
        {
            mStudioWebServiceClient.UpdateUserAccess(Project.PublicID, pUserEmail, pStatus);
            return true;
        }

        /// <summary>
        /// Sends the access mode and notification setting currently on Project, so callers set them
        /// first. The event is raised without reading the settings back from the server.
        /// </summary>
        public bool UpdateProjectSettings()
        {
            mStudioWebServiceClient.UpdateProjectSettings(Project.PublicID, (int)Project.AccessControlMode, Project.EmailNotifications);
            Raise<UpdatedProjectEventArgs>(UpdatedProjectEvent, new UpdatedProjectEventArgs(Project));
            return true;
        }

        public bool SendProjectInvite(string pInviteeEmail, string pMessage)
        {
            mStudioWebServiceClient.InviteToProject(Project.PublicID, pInviteeEmail, pMessage);
            return true;
        }

        /// <summary>
        /// Moves the item on the server only. The local tree is not changed, so callers refresh the
        /// affected folders afterwards.
        /// </summary>
        public bool MoveFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID)
        {
            mStudioWebServiceClient.MoveProjectSubtree(Project.PublicID, pFromFileID, pToFolderID, pFromFileName);
            return true;
        }

        public bool MoveFolderToFolder(string pFromFolderName, int pFromFolderID, int pToFolderID)
        {
            mStudioWebServiceClient.MoveProjectSubtree(Project.PublicID, pFromFolderID, pToFolderID, pFromFolderName);
            return true;
        }

        /// <summary>
        /// The copy's new ID is used to fetch its info. The copy is then added under the
        /// destination folder, which must already be loaded in the tree.
        /// </summary>
        public bool CopyFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID)
        {
            var result = mStudioWebServiceClient.CopyProjectFile(Project.PublicID, pFromFileID, pToFolderID, pFromFileName);
            var response = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, result);
            AddFileToProjectFolder(Project.FindFolderByID(pToFolderID), response.ProjectFiles[0], true);
            return true;
        }

        /// <summary>
        /// Resolves the path to an item ID, then makes sure the folder and every missing ancestor
        /// exist in the tree. Any failure returns null.
        /// </summary>
        public ProjectFolder LoadHierarchyForProjectFolderByPath(string path)
        {
            try
            {
                var projectItemID = mStudioWebServiceClient.GetProjectItemIDFromPath(Project.PublicID, path);
                var projectItem = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, projectItemID);
                return LoadHierarchyFromReference(projectItem.ProjectFolders[0]);
            }
            catch
            {
                return null;
            }
        }

        public ProjectFile LoadHierarchyForProjectFileByPath(string path)
        {
            try
            {
                var projectItemID = mStudioWebServiceClient.GetProjectItemIDFromPath(Project.PublicID, path);
                return LoadHierarchyForProjectFileByID(projectItemID);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the path version, this has no try block, so server errors reach the caller.
        /// </summary>
        public ProjectFile LoadHierarchyForProjectFileByID(int projectFileID)
        {
            var projectItem = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, projectFileID);
            return LoadHierarchyFromReference(projectItem.ProjectFiles[0]);
        }

        /// <summary>
        /// A parent ID of 0 means the project root. Otherwise the parent chain is loaded
        /// recursively first. A file already in the parent is returned as it is, and a new one is
        /// added without forcing it into view. If the folder loader returns null, reading
        /// parent.Files throws.
        /// </summary>
        private ProjectFile LoadHierarchyFromReference(ProjectFileResponse fileResponseObject)
        {
            ProjectFolder parent = null;

            if (fileResponseObject.ParentFolderID == 0)
            {
                parent = Project.Root;
            }
            else
            {
                var response = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, fileResponseObject.ParentFolderID);
                parent = LoadHierarchyFromReference(response.ProjectFolders[0]);
            }

            var file = parent.Files.Find(p => p.ID == fileResponseObject.ID);
            if (file != null)
            {
                return file;
            }

            file = AddFileToProjectFolder(parent, fileResponseObject, false);
            return file;
        }

        /// <summary>
        /// Returns the folder if the tree already holds it. Otherwise it loads the missing
        /// ancestors and adds each folder without its contents. Example: only the root is loaded
        /// and B is requested, where B sits in A under the root. A is fetched and added to the
        /// root, then B is added under A. Any exception, including a null parent from a failed
        /// inner call, returns null.
        /// </summary>
        private ProjectFolder LoadHierarchyFromReference(ProjectFolderResponse folderResponseObject)
        {
            try
            {
                var folder = Project.FindFolderByID(folderResponseObject.ID);

                if (folder == null)
                {
                    if (folderResponseObject.ParentFolderID == 0)
                    {
                        var parent = Project.Root;
                        folder = AddFolderToProjectRoot(parent, folderResponseObject, false);
                    }
                    else
                    {
                        var response = mStudioWebServiceClient.GetProjectItemInfo(Project.PublicID, folderResponseObject.ParentFolderID);
                        var parent = LoadHierarchyFromReference(response.ProjectFolders[0]);
                        folder = AddFolderToProjectRoot(parent, folderResponseObject, false);
                    }
                }


                return folder;
            }
            catch
            {
                return null;
            }
        }

        public void DiscardChanges(ProjectFile targetFile)
        {
            Raise(DiscardChangesRequestedEvent, new DiscardChangesRequestedEventArgs(targetFile));
        }

        /// <summary>
        /// Having no subscribers is a no-op. A handler that throws stops any later handlers and
        /// sends the exception to the calling operation.
        /// </summary>
        protected void Raise<T>(Action<T> pEvent, T pArgs) where T : EventArgs
        {
            if (pEvent != null)
                pEvent(pArgs);
        }

        /// <summary>
        /// Same as Raise, but a handler exception is reported through PDFUtil.Report.Err and does
        /// not reach the caller.
        /// </summary>
        protected void TryRaise<T>(Action<T> pEvent, T pArgs) where T : EventArgs
        {
            try
            {
                this.Raise<T>(pEvent, pArgs);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
        }

        public void EditOffline(ProjectFile targetFile)
        {
            Raise(EditOfflineRequestedEvent, new EditOfflineRequestedEventArgs(targetFile));
        }

        public bool IsFeatureSupported(Feature feature)
        {
            return mStudioWebServiceClient.IsFeatureSupported(feature);
        }

        public MirilixCollaborationResponse GetAllProjectItems(int targetFolderID)
        {
            return mStudioWebServiceClient.GetAllProjectItems(Project.PublicID, targetFolderID);
        }

        /// <summary>
        /// A null pending change means the file has none. This call also creates the default
        /// PendingChangesService if none exists yet.
        /// </summary>
        public bool HasPendingChange(IProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            return item != null;
        }

        /// <summary>
        /// Reads the pending change without a null check, so call HasPendingChange first.
        /// </summary>
        public int GetCRCFromPendingChangeFor(IProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            return item.OriginalCRC;
        }

        /// <summary>
        /// Each state query returns false when the file has no pending change, and otherwise
        /// compares the change's State with one value.
        /// </summary>
        public bool HasRogueEdit(ProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            if (item == null)
            {
                return false;
            }

            return item.State == PendingChangeState.RogueEdit;
        }

        public bool HasConflictFor(ProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            if (item == null)
            {
                return false;
            }

            return item.State == PendingChangeState.Conflicted;
        }

        public bool HasCompliantEditFor(ProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            if (item == null)
            {
                return false;
            }

            return item.State == PendingChangeState.CompliantEdit;
        }

        /// <summary>
        /// Conflict detection belongs to the pending changes service. Reading the property creates
        /// that service if needed.
        /// </summary>
        public void StartDetectingConflicts()
        {
            PendingChangesService.StartDetectingConflicts();
        }

        public void StopDetectingConflicts()
        {
            PendingChangesService.StopDetectingConflicts();
        }

        /// <summary>
        /// In this class it gives the same result as HasConflictFor.
        /// </summary>
        public bool DetectConflictFor(ProjectFile targetFile)
        {
            var item = this.PendingChangesService.GetPendingChange(targetFile.ID);
            if (item == null)
            {
                return false;
            }

            return item.State == PendingChangeState.Conflicted;
        }

        /// <summary>
        /// Picks the working copy when the user has the file checked out or a pending change
        /// exists, and the read-only project copy otherwise.
        /// </summary>
        public string GetActiveCopyPathFor(IProjectFile targetFile)
        {
            if (targetFile.State == ProjectFileState.CheckedOutByMe)
            {
                return this.GetWorkingCopyPathFor(targetFile);
            }

            if (HasPendingChange(targetFile))
            {
                return this.GetWorkingCopyPathFor(targetFile);
            }

            return this.GetProjectCopyPathFor(targetFile);
        }
        
        /// <summary>
        /// The user code is derived from the studio host preference and the current Email. When a
        /// pending change exists, its ID and Name are used instead of the file's, so the path stays
        /// on the stored change even after the file is renamed on the server.
        /// </summary>
        public string GetWorkingCopyPathFor(IProjectFile targetFile)
        {
            var pendingChange = PendingChangesService.GetPendingChange(targetFile.ID);
            var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(PreferenceKeg.StudioURL, Email);

            if (pendingChange != null)
            {
                return StudioPathUtil.WorkingCopyPath(userCode, pendingChange.ID, pendingChange.Name);
            }

            return StudioPathUtil.WorkingCopyPath(userCode, targetFile.ID, targetFile.Name);
        }

        /// <summary>
        /// Always built from the file's current ID and name, which is why RenameFile computes it
        /// both before and after the rename.
        /// </summary>
        public string GetProjectCopyPathFor(IProjectFile targetFile)
        {
            var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(PreferenceKeg.StudioURL, Email);
            return StudioPathUtil.ProjectCopyPath(userCode, targetFile.ID, targetFile.Name);
        }
    }
}
