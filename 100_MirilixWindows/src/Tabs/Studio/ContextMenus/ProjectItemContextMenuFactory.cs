/*
 * Builds the Windows Forms right-click menu for the project items selected in the studio tree: one
 * file, one folder, several files, several folders, or a mix of files and folders. GetContextMenu
 * sorts the selection into one of these cases and calls a layout method that adds entries in a
 * fixed order through the builder. Each entry goes through a helper that asks the policy whether
 * the entry belongs in the menu and, if so, registers a click handler that forwards to the view
 * context. The project context supplies the open-readiness specifications and the session list
 * used for the send-to-existing-session entries.
 */
using Mirilix.Windows.Tabs.Studio.Specifications;
namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Specifications;
    using Mirilix.Windows.Tabs.Studio.Policies;
    using Mirilix.Windows.Tabs.Studio.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using IProjectItemContextMenuPolicy = Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions.IProjectItemContextMenuPolicy;
    using Session = Mirilix.Studio.Client.SDK.Data.Session;

    /// <summary>
    /// All layout methods write into the single Builder instance, and GetContextMenu returns
    /// whatever that builder has collected.
    /// </summary>
    public class ProjectItemContextMenuFactory : IContextMenuFactory
    {
        /// <summary>
        /// Upper bound on send-to-existing-session entries; GetSessions keeps at most this many of
        /// the user's sessions, so with 20 matching sessions only 14 entries appear.
        /// </summary>
        public const int MaxNumberOfSessionsInContextMenu = 14;

        /// <summary>
        /// Decides entry by entry whether it is added; no entry reaches the builder without a true
        /// answer from it.
        /// </summary>
        private readonly IProjectItemContextMenuPolicy policy;
        /// <summary>
        /// Target of every click handler; the handlers capture it along with the selected items, so
        /// actions run against the view when clicked, not when the menu is built.
        /// </summary>
        private readonly IProjectViewContext view;
        /// <summary>
        /// Used to build the open-readiness specifications and, in GetSessions, to read the session
        /// list and the user's email.
        /// </summary>
        private readonly IProjectContext project;

        /// <summary>
        /// The selection split by kind. The first two constructors hold one-element lists; the
        /// third holds deferred OfType queries over the caller's sequence, so each Count, First or
        /// ToList enumerates that sequence again and sees any change the caller has made to it
        /// since construction.
        /// </summary>
        private readonly IEnumerable<IStudioProjectFile> projectFiles;
        private readonly IEnumerable<IStudioProjectFolder> projectFolders;

        /// <summary>
        /// Null until Builder is first read or assigned.
        /// </summary>
        private IProjectItemContextMenuBuilder builder;

        /// <summary>
        /// Single-file selection; the folder list is empty, so GetContextMenu takes the one-file
        /// path.
        /// </summary>
        public ProjectItemContextMenuFactory(
            IProjectItemContextMenuPolicy pPolicy,
            IProjectViewContext pView,
            IProjectContext pProject,
            IStudioProjectFile pProjectFile)
        {
            policy = pPolicy;
            view = pView;
            project = pProject;

            projectFiles = new List<IStudioProjectFile> { pProjectFile };
            projectFolders = new List<IStudioProjectFolder>();
        }

        /// <summary>
        /// Single-folder selection; the file list is empty, so GetContextMenu takes the one-folder
        /// path.
        /// </summary>
        public ProjectItemContextMenuFactory(
            IProjectItemContextMenuPolicy pPolicy,
            IProjectViewContext pView,
            IProjectContext pProject,
            IStudioProjectFolder pProjectFolder)
        {
            policy = pPolicy;
            view = pView;
            project = pProject;

            projectFiles = new List<IStudioProjectFile>();
            projectFolders = new List<IStudioProjectFolder> { pProjectFolder };
        }

        /// <summary>
        /// Mixed selection; items that are neither files nor folders fall into neither list and are
        /// ignored. A null sequence is not checked here and makes OfType throw
        /// ArgumentNullException.
        /// </summary>
        public ProjectItemContextMenuFactory(
            IProjectItemContextMenuPolicy pPolicy,
            IProjectViewContext pView,
            IProjectContext pProject,
            IEnumerable<IStudioProjectItem> pProjectItems)
        {
            policy = pPolicy;
            view = pView;
            project = pProject;

            projectFiles = pProjectItems.OfType<IStudioProjectFile>();
            projectFolders = pProjectItems.OfType<IStudioProjectFolder>();
        }

        /// <summary>
        /// Lazily creates the default ProjectItemContextMenuBuilder on first read. A replacement
        /// can be set only once and only before anything reads the property: the setter throws
        /// InvalidOperationException for null and whenever a builder already exists, including the
        /// default one created by a read, so it must be assigned before GetContextMenu is called.
        /// </summary>
        public IProjectItemContextMenuBuilder Builder
        {
            get
            {
                if (builder == null)
                {
                    builder = new ProjectItemContextMenuBuilder();
                }

                return builder;
            }
            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }

                if (builder != null)
                {
                    throw new System.InvalidOperationException();
                }

                builder = value;
            }
        }

        /// <summary>
        /// Chooses the layout from the counts, lets it add entries to Builder, and returns the
        /// builder's items. Example: two files and one folder give counts 2 and 1 and go to
        /// ProjectItemsExist; three files and no folders go to MultipleProjectFilesExist. With an
        /// empty selection no branch runs and only what Builder already holds is returned. A second
        /// call runs the layout again against the same builder instance.
        /// </summary>
        public ToolStripItem[] GetContextMenu()
        {
            var numberOfProjectFiles = projectFiles.Count();
            var numberOfProjectFolders = projectFolders.Count();

            if (numberOfProjectFiles > 0 && numberOfProjectFolders > 0)
            {
                this.ProjectItemsExist();
            }
            else if (numberOfProjectFiles > 0)
            {
                if (numberOfProjectFiles == 1)
                {
                    this.ProjectFileExists();
                }
                else
                {
                    this.MultipleProjectFilesExist();
                }
            }
            else if (numberOfProjectFolders > 0)
            {
                if (numberOfProjectFolders == 1)
                {
                    this.FolderExists();
                }
                else
                {
                    this.MultipleFoldersExist();
                }
            }

            return this.Builder.GetContextMenu();
        }

        // Single File
        private void ProjectFileExists()
        {
            // First is safe here because GetContextMenu only calls this when the file count is
            // exactly one.
            var projectFile = projectFiles.First();

            // A detected conflict overrides the state, so a conflicted file gets the conflict
            // layout whatever its State is.
            if (projectFile.ConflictDetected)
            {
                this.ProjectFileHasConflict(projectFile);
                return;
            }

            // State picks the layout: Available goes to ProjectFileIsCheckedIn, CheckedOut to
            // ProjectFileIsCheckedOutByOther, CheckedOutByMe to ProjectFileIsCheckedOut, InSession
            // to ProjectFileIsInSession; any other value adds no entries.
            switch (projectFile.State)
            {
                case ProjectFileState.Available:
                    this.ProjectFileIsCheckedIn(projectFile);
                    break;
                case ProjectFileState.CheckedOut:
                    this.ProjectFileIsCheckedOutByOther(projectFile);
                    break;
                case ProjectFileState.CheckedOutByMe:
                    this.ProjectFileIsCheckedOut(projectFile);
                    break;
                case ProjectFileState.InSession:
                    this.ProjectFileIsInSession(projectFile);
                    break;
            }
        }

        /// <summary>
        /// Conflict layout: open, open project copy, download copy and discard changes, then share
        /// link, history and properties; no checkout or file-operation entries are offered.
        /// </summary>
        private void ProjectFileHasConflict(IStudioProjectFile projectFile)
        {
            OpenItem(projectFile);
            OpenProjectCopyItem(projectFile);
            DownloadCopyItem(projectFile);
            // Separators are added whether or not the policy kept any entry in the neighbouring
            // group.
            Builder.AddSeparator();
            DiscardChangesItem(projectFile);
            Builder.AddSeparator();
            ShareLink(projectFile);
            PropertyItem(projectFile);
            PropertyItems(projectFile);
        }

        /// <summary>
        /// Layout for an available file, the fullest set: checkout, offline edit, rename, cut,
        /// copy, delete, replace, revert, discard and the session entries.
        /// </summary>
        private void ProjectFileIsCheckedIn(IStudioProjectFile projectFile)
        {
            OpenItem(projectFile);
            OpenProjectCopyItem(projectFile);
            CheckOutItem(projectFile);
            EditOfflineItem(projectFile);
            DownloadCopyItem(projectFile);
            Builder.AddSeparator();
            RenameItem(projectFile);
            CutItem(projectFile);
            CopyItem(projectFile);
            DeleteItem(projectFile);
            ReplaceFileItem(projectFile);
            RevertChangesItem(projectFile);
            DiscardChangesItem(projectFile);
            Builder.AddSeparator();

            // The policy is asked here and again inside the helper; at the existing-session step
            // the outer check also keeps GetSessions from being called when the entries would be
            // rejected.
            if (policy.AddToNewSession(new List<IStudioProjectFile> { projectFile }))
            {
                AddToNewSession(projectFile);
            }

            if (policy.AddToExistingSession(new List<IStudioProjectFile> { projectFile }))
            {
                // Each returned session becomes one entry carrying its Name and PublicID; an empty
                // list from GetSessions adds none.
                var sessions = GetSessions();

                foreach (var s in sessions)
                {
                    this.AddToExistingSession(projectFile, s.Name, s.PublicID);
                }
            }

            Builder.AddSeparator();
            ShareLink(projectFile);
            PropertyItem(projectFile);
            PropertyItems(projectFile);
        }

        /// <summary>
        /// Layout for CheckedOutByMe: check in, update server copy and undo checkout replace
        /// checkout, and there is no rename, cut or delete.
        /// </summary>
        private void ProjectFileIsCheckedOut(IStudioProjectFile projectFile)
        {
            OpenItem(projectFile);
            OpenProjectCopyItem(projectFile);
            DownloadCopyItem(projectFile);
            Builder.AddSeparator();
            CheckInItem(projectFile);
            UpdateServerCopyItem(projectFile);
            UndoCheckOutItem(projectFile);
            ReplaceFileItem(projectFile);
            RevertChangesItem(projectFile);
            CopyItem(projectFile);
            Builder.AddSeparator();
            ShareLink(projectFile);
            PropertyItem(projectFile);
            PropertyItems(projectFile);
        }

        /// <summary>
        /// Layout for the CheckedOut state: open, download, revoke checkout and copy, then the
        /// trailing share, history and properties entries.
        /// </summary>
        private void ProjectFileIsCheckedOutByOther(IStudioProjectFile projectFile)
        {
            OpenItem(projectFile);
            DownloadCopyItem(projectFile);
            Builder.AddSeparator();
            RevokeCheckOutItem(projectFile);
            CopyItem(projectFile);
            Builder.AddSeparator();
            ShareLink(projectFile);
            PropertyItem(projectFile);
            PropertyItems(projectFile);
        }

        /// <summary>
        /// Layout for a file in a session: adds a join-session entry labelled from the file's own
        /// session data.
        /// </summary>
        private void ProjectFileIsInSession(IStudioProjectFile projectFile)
        {
            OpenItem(projectFile);
            DownloadCopyItem(projectFile);
            Builder.AddSeparator();
            JoinSessionItem(projectFile);
            RevokeCheckOutItem(projectFile);
            CopyItem(projectFile);
            Builder.AddSeparator();
            ShareLink(projectFile);
            PropertyItem(projectFile);
            PropertyItems(projectFile);
        }

        // Multiple Selection - Only Files
        private void MultipleProjectFilesExist()
        {
            // Materialised once so the policy checks and the click handlers all use the same fixed
            // list rather than re-running a deferred query. The same List<IStudioProjectFile> is
            // passed to Cut, Copy and Delete as IEnumerable<IStudioProjectItem> through interface
            // covariance. This layout has no share, history or properties entries.
            var projectFiles = this.projectFiles.ToList();

            OpenItem(projectFiles);
            CheckOutItem(projectFiles);
            CheckInItem(projectFiles);
            UndoCheckOutItem(projectFiles);
            Builder.AddSeparator();
            CutItem(projectFiles);
            CopyItem(projectFiles);
            DeleteItem(projectFiles);
            Builder.AddSeparator();

            if (policy.AddToNewSession(projectFiles))
            {
                AddToNewSession(projectFiles);
            }

            if (policy.AddToExistingSession(projectFiles))
            {
                var sessions = GetSessions();

                foreach (var s in sessions)
                {
                    this.AddToExistingSession(projectFiles, s.Name, s.PublicID);
                }
            }
        }

        // File Items
        private void OpenItem(IEnumerable<IStudioProjectFile> targetFiles)
        {
            // The entry is labelled with the first file's name and is added even when disabled; it
            // is enabled only if every file satisfies ProjectFileOpenReadySpecification, so one
            // unready file among three disables it.
            if (policy.Open(targetFiles))
            {
                var fileName = targetFiles.First().Name;

                var item = Builder.Open(fileName, (s, e) => view.Open(targetFiles));

                var spec = new ProjectFileOpenReadySpecification(project);
                item.Enabled = targetFiles.All(p => spec.IsSpecifiedBy(p));
            }
        }

        /// <summary>
        /// The sequence overloads pass the whole selection to the policy and to the view in one
        /// call rather than file by file.
        /// </summary>
        private void CheckOutItem(IEnumerable<IStudioProjectFile> targetFiles)
        {
            if (policy.CheckOut(targetFiles))
            {
                Builder.CheckOut((s, e) => view.CheckOut(targetFiles));
            }
        }

        private void CheckInItem(IEnumerable<IStudioProjectFile> targetFiles)
        {
            if (policy.CheckIn(targetFiles))
            {
                Builder.CheckIn((s, e) => view.CheckIn(targetFiles));
            }
        }
        private void UpdateServerCopyItem(IEnumerable<IStudioProjectFile> targetFiles)
        {
            if (policy.UpdateServerCopy(targetFiles))
            {
                Builder.UpdateServerCopy((s, e) => view.UpdateServerCopy(targetFiles));
            }
        }
        private void UndoCheckOutItem(IEnumerable<IStudioProjectFile> targetFiles)
        {
            if (policy.UndoCheckOut(targetFiles))
            {
                Builder.UndoCheckOut((s, e) => view.UndoCheckOut(targetFiles));
            }
        }

        /// <summary>
        /// Shared by the multi-file, multi-folder and mixed layouts; the view receives the same
        /// sequence the policy approved.
        /// </summary>
        private void CutItem(IEnumerable<IStudioProjectItem> targetItems)
        {
            if (policy.Cut(targetItems))
            {
                Builder.Cut((s, e) => view.Cut(targetItems));
            }
        }

        private void CopyItem(IEnumerable<IStudioProjectItem> targetItems)
        {
            if (policy.Copy(targetItems))
            {
                Builder.Copy((s, e) => view.Copy(targetItems));
            }
        }

        /// <summary>
        /// Routes to view.DeleteItems, whereas the single-file and single-folder overloads call
        /// DeleteFile and DeleteFolder.
        /// </summary>
        private void DeleteItem(IEnumerable<IStudioProjectItem> targetItems)
        {
            if (policy.Delete(targetItems))
            {
                Builder.Delete((s, e) => view.DeleteItems(targetItems));
            }
        }

        private void AddToNewSession(IEnumerable<IStudioProjectFile> targetFiles)
        {
            if (policy.AddToNewSession(targetFiles))
            {
                Builder.SendToNewSession((s, e) => view.SendToNewSession(targetFiles));
            }
        }

        /// <summary>
        /// The public session ID is captured per entry, so each session entry sends the files to
        /// its own session.
        /// </summary>
        private void AddToExistingSession(IEnumerable<IStudioProjectFile> targetFiles, string sessionName, string publicSessionID)
        {
            if (policy.AddToExistingSession(targetFiles))
            {
                Builder.SendToExistingSession(sessionName, publicSessionID, (s, e) => view.SendToExistingSession(targetFiles, publicSessionID));
            }
        }

        // Folder Item
        private void FolderExists()
        {
            // A folder with ID 0 gets the LocalFolderIsSelected layout; any other ID gets
            // ProjectFolderIsSelected.
            var projectFolder = projectFolders.First();

            if (projectFolder.ID == 0)
            {
                LocalFolderIsSelected(projectFolder);
            }
            else
            {
                this.ProjectFolderIsSelected(projectFolder);
            }
        }

        /// <summary>
        /// Layout for the ID 0 folder: creation, upload, download and paste, plus the sessions,
        /// checkout review and refresh entries, but no rename, cut, copy, delete or properties.
        /// </summary>
        private void LocalFolderIsSelected(IStudioProjectFolder projectFolder)
        {
            this.NewFolderItem(projectFolder);
            this.UploadFilesItem(projectFolder);
            this.UploadFolderItem(projectFolder);
            this.DownloadCopyItem(projectFolder);
            Builder.AddSeparator();
            this.PasteItem(projectFolder);
            Builder.AddSeparator();
            this.ExpiredSessionsItem(projectFolder);
            this.CheckOutReviewItem(projectFolder);
            Builder.AddSeparator();
            this.RefreshItem(projectFolder);
        }

        /// <summary>
        /// Layout for any other folder: adds rename, cut, copy and delete and ends with checkout
        /// review and properties, with no sessions or refresh entries.
        /// </summary>
        private void ProjectFolderIsSelected(IStudioProjectFolder projectFolder)
        {
            this.NewFolderItem(projectFolder);
            this.UploadFilesItem(projectFolder);
            this.UploadFolderItem(projectFolder);
            this.DownloadCopyItem(projectFolder);
            Builder.AddSeparator();
            this.RenameItem(projectFolder);
            this.CutItem(projectFolder);
            this.CopyItem(projectFolder);
            this.PasteItem(projectFolder);
            this.DeleteItem(projectFolder);
            Builder.AddSeparator();
            this.CheckOutReviewItem(projectFolder);
            this.PropertyItem(projectFolder);
        }

        // Multiple Selection - Only Folders
        private void MultipleFoldersExist()
        {
            // Several folders get only cut, copy and delete, with no separators.
            var projectFolders = this.projectFolders.ToList();

            CutItem(projectFolders);
            CopyItem(projectFolders);
            DeleteItem(projectFolders);
        }

        // Multiple Project Item Selection
        private void ProjectItemsExist()
        {
            // Files are placed before folders, so the policy and view receive all files first
            // regardless of the order of the original selection.
            var projectItems = new List<IStudioProjectItem>();
            projectItems.AddRange(this.projectFiles);
            projectItems.AddRange(this.projectFolders);

            CutItem(projectItems);
            CopyItem(projectItems);

            DeleteItem(projectItems);
        }

        // Folder Item
        private void NewFolderItem(IStudioProjectFolder targetFolder)
        {
            if (policy.NewFolder(targetFolder))
            {
                Builder.NewFolder((s, e) => view.NewFolder(targetFolder));
            }
        }

        private void UploadFilesItem(IStudioProjectFolder targetFolder)
        {
            if (policy.UploadFiles(targetFolder))
            {
                Builder.UploadFiles((s, e) => view.UploadFiles(targetFolder));
            }
        }

        private void UploadFolderItem(IStudioProjectFolder targetFolder)
        {
            if (policy.UploadFolder(targetFolder))
            {
                Builder.UploadFolder((s, e) => view.UploadFolder(targetFolder));
            }
        }

        private void DownloadCopyItem(IStudioProjectFolder targetFolder)
        {
            if (policy.DownloadCopy(targetFolder))
            {
                Builder.DownloadCopy((s, e) => view.DownloadCopy(targetFolder));
            }
        }

        private void DownloadCopyItem(IStudioProjectFile targetFile)
        {
            if (policy.DownloadCopy(targetFile))
            {
                Builder.DownloadCopy((s, e) => view.DownloadCopy(targetFile));
            }
        }

        private void RenameItem(IStudioProjectFolder targetFolder)
        {
            if (policy.Rename(targetFolder))
            {
                Builder.Rename((s, e) => view.RenameFolder(targetFolder));
            }
        }

        /// <summary>
        /// The policy receives a one-element folder list, while the click handler builds a fresh
        /// one-element IStudioProjectItem list for the view each time it runs.
        /// </summary>
        private void CutItem(IStudioProjectFolder targetFolder)
        {
            if (policy.Cut(new List<IStudioProjectFolder> { targetFolder }))
            {
                Builder.Cut((s, e) => view.Cut(new List<IStudioProjectItem> { targetFolder }));
            }
        }

        private void CopyItem(IStudioProjectFolder targetFolder)
        {
            if (policy.Copy(new List<IStudioProjectFolder> { targetFolder }))
            {
                Builder.Copy((s, e) => view.Copy(new List<IStudioProjectItem> { targetFolder }));
            }
        }

        private void PasteItem(IStudioProjectFolder targetFolder)
        {
            // The view is passed to the policy along with the folder, the only check in this class
            // that receives it.
            if (policy.Paste(view, targetFolder))
            {
                Builder.Paste((s, e) => view.Paste(targetFolder));
            }
        }

        private void DeleteItem(IStudioProjectFolder targetFolder)
        {
            if (policy.Delete(new List<IStudioProjectFolder> { targetFolder }))
            {
                Builder.Delete((s, e) => view.DeleteFolder(targetFolder));
            }
        }

        /// <summary>
        /// Uses the ShowSessions method as the handler rather than a lambda; the folder is used
        /// only for the policy check.
        /// </summary>
        private void ExpiredSessionsItem(IStudioProjectFolder targetFolder)
        {
            if (policy.ShowSessions(targetFolder))
            {
                Builder.ShowSessions(ShowSessions);
            }
        }

        private void CheckOutReviewItem(IStudioProjectFolder targetFolder)
        {
            if (policy.ShowCheckOutReview(targetFolder))
            {
                Builder.ShowCheckOutReview((s, e) => view.ShowCheckOutReview(targetFolder));
            }
        }

        private void PropertyItem(IStudioProjectFolder targetFolder)
        {
            if (policy.ShowProperties(targetFolder))
            {
                Builder.ShowProperties((s, e) => view.ShowProperties(targetFolder));
            }
        }

        // File Items
        private void OpenItem(IStudioProjectFile targetFile)
        {
            // Single-file open: the enabled state comes straight from
            // ProjectFileOpenReadySpecification for this file, and the label is its name.
            if (policy.Open(new List<IStudioProjectFile> { targetFile }))
            {
                var item = Builder.Open(targetFile.Name, (s, e) => view.Open(targetFile));

                var spec = new ProjectFileOpenReadySpecification(project);
                item.Enabled = spec.IsSpecifiedBy(targetFile);
            }
        }

        /// <summary>
        /// Same pattern with ProjectCopyFileOpenReadySpecification, so this entry's enabled state
        /// is decided separately from the plain open entry.
        /// </summary>
        private void OpenProjectCopyItem(IStudioProjectFile targetFile)
        {
            if (policy.OpenProjectCopy(new List<IStudioProjectFile> { targetFile }))
            {
                var item = Builder.OpenProjectCopy(targetFile.Name, (s, e) => view.OpenProjectCopy(targetFile));

                var spec = new ProjectCopyFileOpenReadySpecification(project);
                item.Enabled = spec.IsSpecifiedBy(targetFile);
            }
        }

        private void CheckOutItem(IStudioProjectFile targetFile)
        {
            if (policy.CheckOut(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.CheckOut((s, e) => view.CheckOut(targetFile));
            }
        }

        private void RenameItem(IStudioProjectFile targetFile)
        {
            if (policy.Rename(targetFile))
            {
                Builder.Rename((s, e) => view.RenameFile(targetFile));
            }
        }

        private void CutItem(IStudioProjectFile targetFile)
        {
            if (policy.Cut(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.Cut((s, e) => view.Cut(new List<IStudioProjectItem> { targetFile }));
            }
        }

        private void CopyItem(IStudioProjectFile targetFile)
        {
            if (policy.Copy(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.Copy((s, e) => view.Copy(new List<IStudioProjectItem> { targetFile }));
            }
        }

        private void DeleteItem(IStudioProjectFile targetFile)
        {
            if (policy.Delete(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.Delete((s, e) => view.DeleteFile(targetFile));
            }
        }

        private void AddToNewSession(IStudioProjectFile targetFile)
        {
            if (policy.AddToNewSession(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.SendToNewSession((s, e) => view.SendToNewSession(new List<IStudioProjectFile> { targetFile }));
            }
        }

        private void AddToExistingSession(IStudioProjectFile targetFile, string sessionName, string publicSessionID)
        {
            if (policy.AddToExistingSession(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.SendToExistingSession(sessionName, publicSessionID, (s, e) => view.SendToExistingSession(targetFile, publicSessionID));
            }
        }

        /// <summary>
        /// Adds the history entry, gated by ShowHistory; PropertyItems below adds the properties
        /// entry.
        /// </summary>
        private void PropertyItem(IStudioProjectFile targetFile)
        {
            if (policy.ShowHistory(targetFile))
            {
                Builder.ShowHistory((s, e) => view.ShowHistory(targetFile));
            }
        }

        private void PropertyItems(IStudioProjectFile targetFile)
        {
            if (policy.ShowProperties(targetFile))
            {
                Builder.ShowProperties((s, e) => view.ShowProperties(targetFile));
            }
        }

        private void CheckInItem(IStudioProjectFile targetFile)
        {
            if (policy.CheckIn(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.CheckIn((s, e) => view.CheckIn(targetFile));
            }
        }

        private void UpdateServerCopyItem(IStudioProjectFile targetFile)
        {
            if (policy.UpdateServerCopy(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.UpdateServerCopy((s, e) => view.UpdateServerCopy(targetFile));
            }
        }

        private void UndoCheckOutItem(IStudioProjectFile targetFile)
        {
            if (policy.UndoCheckOut(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.UndoCheckOut((s, e) => view.UndoCheckOut(targetFile));
            }
        }

        private void ReplaceFileItem(IStudioProjectFile targetFile)
        {
            if (policy.ReplaceFile(targetFile))
            {
                Builder.ReplaceFile((s, e) => view.ReplaceFile(targetFile));
            }
        }

        private void RevokeCheckOutItem(IStudioProjectFile targetFile)
        {
            if (policy.RevokeCheckOut(targetFile))
            {
                Builder.RevokeCheckOut((s, e) => view.RevokeCheckOut(targetFile));
            }
        }

        private void JoinSessionItem(IStudioProjectFile targetFile)
        {
            if (policy.JoinSession(targetFile))
            {
                // The label uses the file's own SessionName and SessionID, not an entry from
                // GetSessions.
                Builder.JoinSession(targetFile.SessionName, targetFile.SessionID, (s, e) => view.JoinSession(targetFile));
            }
        }

        private void RefreshItem(IStudioProjectFolder targetFolder)
        {
            if (policy.Refresh(targetFolder))
            {
                // The handler is the Refresh method, which ignores the folder and refreshes the
                // whole view.
                Builder.Refresh(Refresh);
            }
        }

        private void EditOfflineItem(IStudioProjectFile targetFile)
        {
            if (policy.EditOffline(targetFile))
            {
                Builder.EditOffline((s, e) => view.EditOffline(targetFile));
            }
        }

        private void RevertChangesItem(IStudioProjectFile targetFile)
        {
            if (policy.RevertChanges(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.RevertChanges((s, e) => view.RevertChanges(targetFile));
            }
        }

        private void DiscardChangesItem(IStudioProjectFile targetFile)
        {
            if (policy.DiscardChanges(new List<IStudioProjectFile> { targetFile }))
            {
                Builder.DiscardChanges((s, e) => view.DiscardChanges(targetFile));
            }
        }

        private void ShareLink(IStudioProjectFile targetFile)
        {
            if (policy.ShareLink(targetFile))
            {
                Builder.ShareLink((s, e) => view.ShowShareLink(targetFile));
            }
        }

        /// <summary>
        /// Fetches the project's sessions, keeps those whose OwnerEmail matches project.Email
        /// ignoring case, reverses the remaining order and keeps the first 14. Example: matching
        /// sessions A to P in fetched order come back as P down to C.
        /// </summary>
        private List<Session> GetSessions()
        {
            try
            {
                var sessions = project.GetSessions();

                // A null OwnerEmail or project.Email throws NullReferenceException here, which the
                // catch turns into an empty result for all sessions. RemoveAll and Reverse change
                // the fetched list in place.
                sessions.RemoveAll(a => a.OwnerEmail.ToLowerInvariant() != project.Email.ToLowerInvariant());

                sessions.Reverse();
                return sessions.Take(MaxNumberOfSessionsInContextMenu).ToList();
            }
            catch (Exception)
            {
                // Any failure yields an empty list, so the menu is built without existing-session
                // entries instead of failing.
                return new List<Session>();
            }
        }

        /// <summary>
        /// Matches the event handler signature that Builder.ShowSessions expects; both arguments
        /// are ignored.
        /// </summary>
        private void ShowSessions(object sender, EventArgs e)
        {
            view.ShowSessions();
        }

        private void Refresh(object sender, EventArgs e)
        {
            view.Refresh();
        }
    }
}
