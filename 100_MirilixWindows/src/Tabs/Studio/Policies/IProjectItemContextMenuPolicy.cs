using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Policies
{
    /// <summary>
    /// Interface to streamline validation when displaying file manager context menu options.
    /// </summary>
    public interface IProjectItemContextMenuPolicy
    {
        /// <summary>
        /// Each method returns whether the matching file manager menu entry is allowed for the
        /// given targets.
        /// </summary>
        bool AddToExistingSession(IEnumerable<IProjectFileNode> targets);
        bool AddToNewSession(IEnumerable<IProjectFileNode> targets);
        bool CheckIn(IEnumerable<IProjectFileNode> targets);
        bool CheckOut(IEnumerable<IProjectFileNode> targets);
        /// <summary>
        /// Copy, Cut, Delete and Rename take general items, so both files and folders may be
        /// passed.
        /// </summary>
        bool Copy(IEnumerable<IProjectItemNode> targets);
        bool Cut(IEnumerable<IProjectItemNode> targets);
        bool Delete(IEnumerable<IProjectItemNode> targets);
        bool DiscardChanges(IEnumerable<IProjectFileNode> targets);

        /// <summary>
        /// Determine whether downloading a copy of the target folder is permitted.
        /// </summary>
        /// <param name="target">The target folder, or <c>null</c> if none.</param>
        bool DownloadCopy(IProjectFolderNode target);

        /// <summary>
        /// Determine whether downloading a copy of the target document is permitted.
        /// </summary>
        /// <param name="target">The target document, or <c>null</c> if none.</param>
        bool DownloadCopy(IProjectFileNode target);
        /// <summary>
        /// Single target methods are meant for one selected item.
        /// </summary>
        bool EditOffline(IProjectFileNode target);
        bool JoinSession(IProjectFileNode target);
        /// <summary>
        /// Takes the folder the new folder would be created in.
        /// </summary>
        bool NewFolder(IProjectFolderNode target);
        bool Open(IEnumerable<IProjectFileNode> targets);
        bool OpenProjectCopy(IEnumerable<IProjectFileNode> targets);

        /// <summary>
        /// Determine whether refreshing the target folder is permitted.
        /// </summary>
        /// <param name="target">The target folder, or <c>null</c> if none.</param>
        bool Refresh(IProjectFolderNode target);
        /// <summary>
        /// Takes one item, so renaming works on single selections only.
        /// </summary>
        bool Rename(IProjectItemNode target);

        /// <summary>
        /// Determine whether replacing the target document is permitted.
        /// </summary>
        /// <param name="target">The target document, or <c>null</c> if none.</param>
        bool ReplaceFile(IProjectFileNode target);
        bool RevertChanges(IEnumerable<IProjectFileNode> targets);
        /// <summary>
        /// Revoking a checkout works on one document at a time.
        /// </summary>
        bool RevokeCheckOut(IProjectFileNode target);
        /// <summary>
        /// Folder methods are given the selected folder rather than its files.
        /// </summary>
        bool ShowCheckOutReview(IProjectFolderNode target);
        bool ShowHistory(IProjectFileNode target);
        bool ShowProperties(IProjectItemNode target);
        bool ShowSessions(IProjectFolderNode target);
        bool ShareLink(IProjectFileNode target);
        bool UndoCheckOut(IEnumerable<IProjectFileNode> targets);
        /// <summary>
        /// Takes several files, so the policy must decide for the whole selection.
        /// </summary>
        bool UpdateServerCopy(IEnumerable<IProjectFileNode> targets);
        bool UploadFiles(IProjectFolderNode target);
        bool UploadFolder(IProjectFolderNode target);
    }
}
