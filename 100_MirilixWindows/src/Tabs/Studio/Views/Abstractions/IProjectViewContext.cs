/*
 * Declares what a project view offers to the rest of the studio. It extends IView bound to an
 * IProjectViewController, exposes a ReadyToPaste flag and declares one method per user command on
 * project files, folders and items. Many file commands come as a pair of overloads, one for a
 * single IProjectFile and one for a sequence, so a caller can pass either one selected file or
 * several. SaveAs, ReplaceFile, RevokeCheckOut and ShowHistory take only a single file. The
 * implementing view carries out the behaviour, since the interface fixes only names and parameter
 * types.
 */
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Controllers.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IProjectViewContext : IView<IProjectViewController>
    {
        /// <summary>
        /// Only a getter is declared, so the implementing view alone decides whether a paste is
        /// possible.
        /// </summary>
        bool ReadyToPaste { get; }

        void UpdateServerCopy(IEnumerable<IProjectFile> targetFiles);

        void UpdateServerCopy(IProjectFile targetFile);

        void EditOffline(IEnumerable<IProjectFile> targetFiles);

        void EditOffline(IProjectFile targetFile);

        void DiscardChanges(IEnumerable<IProjectFile> targetFiles);

        void DiscardChanges(IProjectFile targetFile);

        void RevertChanges(IEnumerable<IProjectFile> targetFiles);

        void RevertChanges(IProjectFile targetFile);

        void SaveAs(IProjectFile targetFile);

        void UploadFiles(IProjectFolder targetFolder);

        void UploadFolder(IProjectFolder targetFolder);

        void CheckIn(IEnumerable<IProjectFile> targetFiles);

        void CheckIn(IProjectFile targetFile);

        void CheckOut(IEnumerable<IProjectFile> targetFiles);

        void CheckOut(IProjectFile targetFile);

        /// <summary>
        /// Copy, Cut and DeleteItems take sequences of IProjectItem rather than files or folders,
        /// and none of them has a single-item overload.
        /// </summary>
        void Copy(IEnumerable<IProjectItem> targetItems);

        void NewFolder(IProjectFolder targetFolder);

        void Cut(IEnumerable<IProjectItem> targetItems);

        void DeleteFile(IEnumerable<IProjectFile> targetFiles);

        void DeleteFile(IProjectFile targetFile);

        void DeleteFolder(IEnumerable<IProjectFolder> targetFolders);

        void DeleteFolder(IProjectFolder targetFolder);

        void DeleteItems(IEnumerable<IProjectItem> targetItems);

        void DownloadCopy(IProjectFolder targetFolder);

        void DownloadCopy(IProjectFile targetFile);

        /// <summary>
        /// Join and Leave take no arguments, so the implementer must work out their target from its
        /// own state.
        /// </summary>
        void Join();

        void JoinSession(IProjectFile targetFile);

        /// <summary>
        /// This overload joins by a public session ID string instead of by file;
        /// SendToExistingSession identifies its session the same way.
        /// </summary>
        void JoinSession(string publicSessionID);

        void Leave();

        void Open(IEnumerable<IProjectFile> targetFiles);

        void Open(IProjectFile targetFile);

        void OpenProjectCopy(IProjectFile targetFile);

        void OpenProjectCopy(IEnumerable<IProjectFile> targetFiles);

        /// <summary>
        /// Paste receives only the destination folder, and no parameter carries the items to paste,
        /// so they must come from state the implementer keeps.
        /// </summary>
        void Paste(IProjectFolder targetFolder);

        void Refresh();

        void RenameFile(IProjectFile targetFile);

        void RenameFolder(IProjectFolder targetFolder);

        void ReplaceFile(IProjectFile targetFile);

        void SendToExistingSession(IEnumerable<IProjectFile> targetFiles, string publicSessionID);

        void SendToExistingSession(IProjectFile targetFile, string publicSessionID);

        void SendToNewSession(IEnumerable<IProjectFile> targetFiles);

        void ShowCheckOutReview(IProjectFolder targetFolder);

        void ShowHistory(IProjectFile targetFile);

        void ShowProperties(IProjectFile targetFile);

        void ShowProperties(IProjectFolder targetFolder);

        void ShowSessions();

        void UndoCheckOut(IEnumerable<IProjectFile> targetFiles);

        void UndoCheckOut(IProjectFile targetFile);

        void RevokeCheckOut(IProjectFile targetFile);

        /// <summary>
        /// Passes the StudioClientMode in effect at sign-in to the view.
        /// </summary>
        void HandleSignInEvent(StudioClientMode mode);
    }
}
