/*
 * Decides, one method per context-menu command, whether that command is enabled for the current
 * selection of project items. Each method starts from true and ANDs in a fixed series of checks:
 * the shape of the selection (non-empty, item IDs, file states, open or set flags), per-file
 * lookups on the project context held in dss (conflicts, pending changes, rogue or compliant
 * edits), the user's privileges, and whether the matching Feature is supported. Because every step
 * uses &&, the first failing check settles the result and the later checks, including context
 * calls and disk lookups, are not evaluated. The only field is the context passed to the
 * constructor, so the methods can be called in any order; UpdateServerCopy is the one method that
 * builds on another, by calling CheckIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Views;
using System.IO;
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    using IProjectItem = Mirilix.Studio.Client.IStudioProjectItem;
    using IProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    using IProjectFolder = Mirilix.Studio.Client.IStudioProjectFolder;
    /// <summary>
    /// Methods that take several items apply each per-item rule to every item, so a single failing
    /// item disables the command for the whole selection.
    /// </summary>
    public class ProjectItemContextMenuPolicy : IProjectItemContextMenuPolicy
    {
        #region Dependencies

        /// <summary>
        /// Project context given to the constructor; it supplies the privileges, feature support
        /// and per-file conflict and edit lookups that the methods consult.
        /// </summary>
        private readonly IProjectContext dss;

        #endregion

        #region Constructors

        public ProjectItemContextMenuPolicy(IProjectContext pProjectContext)
        {
            dss = pProjectContext;
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// True when the application's Reader flag is false, read again on every access; only
        /// UploadFiles and UploadFolder require it, so every other command is judged without it.
        /// </summary>
        protected bool RevuEditor
        {
            get
            {
                bool isEditor = !Revu.Application.Reader;
                return isEditor;
            }
        }

        #endregion
        #region Methods

        #region IProjectItemContextMenuPolicy Members

        public bool UploadFiles(  IProjectFolder targetFolder )
        {
            bool targetAllowed = true;
            targetAllowed = targetAllowed && RevuEditor;
            targetAllowed = targetAllowed && dss.Privileges.AddItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.AddFiles );
            return targetAllowed;
        }

        public bool UploadFolder(IProjectFolder targetFolder)
        {
            bool targetAllowed = true;
            targetAllowed = targetAllowed && RevuEditor;
            targetAllowed = targetAllowed && dss.Privileges.AddItems;
            // A folder upload needs both AddFolders and AddFiles to be supported, while
            // UploadFiles needs only AddFiles.
            targetAllowed = targetAllowed && dss.IsFeatureSupported(Feature.AddFolders);
            targetAllowed = targetAllowed && dss.IsFeatureSupported(Feature.AddFiles);
            return targetAllowed;
        }

        public bool AddToExistingSession( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            // Any() comes first because All() over an empty selection is true; without it an empty
            // selection would pass every per-file check that follows.
            targetAllowed = targetAllowed && targetFiles.Any();
            targetAllowed = targetAllowed && targetFiles.All( file => file.IsPDF );
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.Available );

            targetAllowed = targetAllowed && dss.Privileges.CreateSessions;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.AddFilesToSession );
            // The rogue-edit lookup on the context is reached only after every earlier check has
            // passed, and one file with a rogue edit disables the command.
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasRogueEdit( file ) );

            return targetAllowed;
        }

        public bool AddToNewSession( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetFiles.Any();
            targetAllowed = targetAllowed && targetFiles.All( file => file.IsPDF );
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.Available );

            targetAllowed = targetAllowed && dss.Privileges.CreateSessions;
            // The rules match AddToExistingSession except for the feature: a new session needs
            // CreateSession, an existing one AddFilesToSession.
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CreateSession );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasRogueEdit( file ) );

            return targetAllowed;
        }

        public bool CheckIn( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetFiles.Any();
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.CheckedOutByMe );
            // Each file's working copy path comes from the context's file system and must exist on
            // the local disk, so a file checked out by the user whose local copy is gone cannot be
            // checked in.
            targetAllowed = targetAllowed && targetFiles.All( file => File.Exists( dss.GetFileSystem().GetWorkingCopyPathFor( file ) ) );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasConflictFor( file ) );

            // Either privilege is enough here, so a user with CreateSessions but not ReviseFiles
            // passes; UpdateServerCopy narrows this to ReviseFiles.
            targetAllowed = targetAllowed && ( dss.Privileges.ReviseFiles || dss.Privileges.CreateSessions );
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CheckInFiles );


            return targetAllowed;
        }

        public bool CheckOut( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetFiles.Any();
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.Available );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasConflictFor( file ) );

            // Unlike CheckIn, checking out accepts only ReviseFiles.
            targetAllowed = targetAllowed && dss.Privileges.ReviseFiles;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CheckOutFiles );

            return targetAllowed;
        }
        public bool Copy( IEnumerable<IProjectItem> targetItems )
        {
            // OfType is lazy and keeps only files, so folders in the selection are held only to
            // the non-empty and ID checks. Example: a folder with ID 7 plus a closed,
            // conflict-free file passes the item checks; if that file is open, Copy returns false.
            var targetFiles = targetItems.OfType<IProjectFile>();

            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetItems.Any();
            // An ID of 0 disables the command for the whole selection; Refresh and ShowSessions,
            // by contrast, accept only a folder whose ID is 0.
            targetAllowed = targetAllowed && targetItems.All( item => item.ID != 0 );
            targetAllowed = targetAllowed && targetFiles.All( file => !file.IsOpen );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.DetectConflictFor( file ) );

            targetAllowed = targetAllowed && dss.Privileges.AddItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CopyItem );


            return targetAllowed;
        }
        public bool Cut( IEnumerable<IProjectItem> targetItems )
        {
            var targetFiles = targetItems.OfType<IProjectFile>();

            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetItems.Any();
            targetAllowed = targetAllowed && targetItems.All( item => item.ID != 0 );
            targetAllowed = targetAllowed && targetFiles.All( file => !file.IsOpen );
            // Moving a file also requires it to be Available and free of pending changes, the same
            // file rules Delete and Rename apply.
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.Available );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasPendingChange( file ) );

            // Cut is gated by RenameItems, the privilege Rename checks, not by AddItems or
            // DeleteItems.
            targetAllowed = targetAllowed && dss.Privileges.RenameItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CutItem );

            return targetAllowed;
        }

        public bool Delete( IEnumerable<IProjectItem> targetItems )
        {
            var targetFiles = targetItems.OfType<IProjectFile>();

            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetItems.Any();
            targetAllowed = targetAllowed && targetItems.All( item => item.ID != 0 );
            targetAllowed = targetAllowed && targetFiles.All( file => !file.IsOpen );
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.Available );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasPendingChange( file ) );

            // Delete applies the same selection rules as Cut and differs only in needing
            // DeleteItems and RemoveItem support.
            targetAllowed = targetAllowed && dss.Privileges.DeleteItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.RemoveItem );

            return targetAllowed;
        }

        public bool DownloadCopy(IProjectFolder targetFolder)
        {
            bool targetAllowed = true;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.DownloadFile );

            return targetAllowed;
        }

        public bool DownloadCopy( IProjectFile targetFile )
        {
            bool targetAllowed = true;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.DownloadFile );

            return targetAllowed;
        }

        public bool JoinSession( IProjectFile targetFile )
        {
            bool targetAllowed = true;

            // Only a file whose state is InSession can be joined.
            targetAllowed = targetAllowed && targetFile.State == ProjectFileState.InSession;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ListSessions );

            return targetAllowed;
        }

        public bool NewFolder(IProjectFolder targetFolder)
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && dss.Privileges.AddItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported(Feature.AddFolders);

            return targetAllowed;
        }
        public bool Open( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetFiles.Any();
            // Opening needs only a non-empty selection and OpenFile support; no file state or edit
            // lookup is checked.
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.OpenFile );

            return targetAllowed;
        }

        public bool Rename( IProjectItem targetItem )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetItem.ID != 0;

            // Only files get the open, state and pending-change checks; a folder is judged by its
            // ID, the RenameItems privilege and RenameItem support alone.
            if (targetItem is IProjectFile)
            {
                var targetFile = targetItem as IProjectFile;
                targetAllowed = targetAllowed && !targetFile.IsOpen;
                targetAllowed = targetAllowed && targetFile.State == ProjectFileState.Available;
                targetAllowed = targetAllowed && !dss.HasPendingChange(targetFile);
            }


            targetAllowed = targetAllowed && dss.Privileges.RenameItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.RenameItem );

            return targetAllowed;
        }

        public bool ReplaceFile( IProjectFile targetFile )
        {
            bool targetAllowed = true;

            // A file counts as checked out here if its state is CheckedOutByMe or the context
            // reports a pending change for it; for example an Available file with a pending change
            // passes this step.
            bool isCheckedOut = targetFile.State == ProjectFileState.CheckedOutByMe
                                || dss.HasPendingChange( targetFile );

            targetAllowed = targetAllowed && isCheckedOut;
            targetAllowed = targetAllowed && dss.Privileges.ReviseFiles;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ReplaceFile );

            return targetAllowed;
        }

        public bool RevokeCheckOut( IProjectFile targetFile )
        {
            // The set lists the two states a check-out can be revoked from, CheckedOut and
            // InSession; a file in CheckedOutByMe fails here, and UndoCheckOut is the command that
            // accepts that state.
            HashSet<ProjectFileState> revokableStates = new HashSet<ProjectFileState>();
            revokableStates.Add( ProjectFileState.CheckedOut );
            revokableStates.Add( ProjectFileState.InSession );

            bool targetAllowed = true;

            targetAllowed = targetAllowed && revokableStates.Contains( targetFile.State );
            targetAllowed = targetAllowed && !dss.HasConflictFor( targetFile );
            // Revoking needs the UndoCheckouts privilege and CancelCheckOut support, the same pair
            // ShowCheckOutReview checks.
            targetAllowed = targetAllowed && dss.Privileges.UndoCheckouts;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CancelCheckOut );

            return targetAllowed;
        }

        public bool ShowCheckOutReview(IProjectFolder targetFolder)
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && dss.Privileges.UndoCheckouts;
            targetAllowed = targetAllowed && dss.IsFeatureSupported(Feature.CancelCheckOut   );
            return targetAllowed;
        }

        public bool ShowHistory( IProjectFile targetFile )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ViewHistory );

            return targetAllowed;
        }

        public bool ShowProperties( IProjectItem targetItem )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ViewProperties );
            
            return targetAllowed;
        }

        public bool UndoCheckOut( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            targetAllowed = targetAllowed && targetFiles.Any();
            // Every file must be CheckedOutByMe; a file checked out by someone else is handled by
            // RevokeCheckOut instead.
            targetAllowed = targetAllowed && targetFiles.All( file => file.State == ProjectFileState.CheckedOutByMe );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasConflictFor( file ) );

            targetAllowed = targetAllowed && ( dss.Privileges.ReviseFiles || dss.Privileges.CreateSessions );
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CheckOutFiles );
            return targetAllowed;
        }

        public bool UpdateServerCopy( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;

            // CheckIn runs first, so every rule it applies (non-empty selection, CheckedOutByMe,
            // working copy on disk, no conflict, either privilege, CheckInFiles support) must hold
            // before the checks below are reached.
            targetAllowed = targetAllowed && CheckIn( targetFiles );
            targetAllowed = targetAllowed && targetFiles.All( file => !dss.HasConflictFor( file ) );
            // Narrows CheckIn's privilege rule: a user with CreateSessions but without ReviseFiles
            // passes CheckIn yet fails here.
            targetAllowed = targetAllowed && dss.Privileges.ReviseFiles;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.CheckOutFiles );

            return targetAllowed;
        }

        public bool Refresh( IProjectFolder targetFolder )
        {
            bool targetAllowed = true;

            // Only a folder whose ID is 0 passes, the value that Copy, Cut, Delete and Rename
            // reject.
            targetAllowed = targetAllowed && targetFolder.ID == 0;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.RefreshFolders );

            return targetAllowed;
        }
        public bool ShowSessions( IProjectFolder targetFolder )
        {
            bool targetAllowed = true;

            // Listing sessions uses the same folder rule as Refresh, paired with ListSessions
            // support, the feature JoinSession also needs.
            targetAllowed = targetAllowed && targetFolder.ID == 0;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ListSessions );

            return targetAllowed;
        }

        public bool ShareLink( IProjectFile targetFile )
        {
            bool targetAllowed = true;
            // A file whose IsSet flag is true never gets a share link.
            targetAllowed = targetAllowed && !targetFile.IsSet;
            targetAllowed = targetAllowed && dss.Privileges.ShareItems;
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.ShareLink );

            return targetAllowed;
        }

        public bool EditOffline( IProjectFile  targetFile )
        {
            // The specification is built from the same context, and its IsSpecifiedBy result is
            // consulted only after the state and pending-change checks have passed.
            var policy = new ProjectCopyFileOpenReadySpecification( dss );
            bool targetAllowed = true;
            targetAllowed = targetAllowed && targetFile.State == ProjectFileState.Available;
            // Offline editing needs a file without pending changes, the opposite of
            // OpenProjectCopy, which needs one on every file.
            targetAllowed = targetAllowed && !dss.HasPendingChange( targetFile );
            targetAllowed = targetAllowed && policy.IsSpecifiedBy( targetFile );
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.EditOffline );

            return targetAllowed;
        }

        public bool Paste( IProjectViewContext view, IProjectFolder targetFolder )
        {
            bool targetAllowed = true;

            // The view decides through ReadyToPaste whether pasting is possible; either copy or
            // cut support is then enough, so a context supporting only CutItem still enables
            // Paste.
            targetAllowed = targetAllowed && view.ReadyToPaste;
            targetAllowed = targetAllowed && ( dss.IsFeatureSupported( Feature.CopyItem ) || dss.IsFeatureSupported( Feature.CutItem ) );

            return targetAllowed;
        }

        public bool OpenProjectCopy( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;
            targetAllowed = targetAllowed && targetFiles.Any();
            // Every file must have a pending change in the context; one file without one disables
            // the command.
            targetAllowed = targetAllowed && targetFiles.All( file => dss.HasPendingChange( file ) );
            targetAllowed = targetAllowed && dss.IsFeatureSupported( Feature.OpenFile );

            return targetAllowed;
        }
        public bool RevertChanges( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;
            // An empty selection cannot be reverted. Each file otherwise needs a compliant edit.
            targetAllowed = targetAllowed && targetFiles.Any();
            targetAllowed = targetAllowed && targetFiles.All( file => dss.HasCompliantEditFor( file ) );
            return targetAllowed;
        }

        public bool DiscardChanges( IEnumerable<IProjectFile> targetFiles )
        {
            bool targetAllowed = true;
            // A file qualifies when the context reports either a rogue edit or a conflict for it;
            // either one alone is enough.
            targetAllowed = targetAllowed && targetFiles.All( file => dss.HasRogueEdit( file ) || dss.HasConflictFor( file ) );
            return targetAllowed;
        }

        #endregion


        #endregion
    }
}
