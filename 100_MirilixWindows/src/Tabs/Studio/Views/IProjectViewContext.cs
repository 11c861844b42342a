using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Studio.Client;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using IProjectViewController = Mirilix.Windows.Tabs.Studio.Controllers.IProjectViewController;

    /// <summary>
    /// Extends both the generic and the non-generic IView, so implementers satisfy both contracts.
    /// </summary>
    public interface IProjectViewContext : IView<IProjectViewController>, IView
    {
        /// <summary>
        /// Copy and Cut take the items while Paste takes only the target folder, so the items are
        /// kept between those calls.
        /// </summary>
        bool ReadyToPaste { get; }

        // impose 3 refresh state on file(s) in the list. 

        // Verify - it's still going to be displayed with +/- check out highligh, it is to check for possible additions, 
        // deletions or revision update. If there is any difference, the target file will become 'outdated' from the current revision
        // if there is no difference, the current revision be maintained and the file will be 'verified'
        void UpdateServerCopy(IEnumerable<IStudioProjectFile> targetFiles);
        /// <summary>
        /// Single-file overload; the verify rules above apply to both.
        /// </summary>
        void UpdateServerCopy(IStudioProjectFile targetFile);

        // Edit Offline - this has to be called even on unresolved credential case - this forcefully get a token on behalf of
        // the registered credential when token request returns 401 (user hasn't signed in)
        void EditOffline(IEnumerable<IStudioProjectFile> targetFiles);
        /// <summary>
        /// Single-file overload; the credential note above applies to it too.
        /// </summary>
        void EditOffline(IStudioProjectFile targetFile);

        // discard changes implies current revision be maintained, with a fresh downloaded local copy, depending on the
        // outdated status of the current revision
        void DiscardChanges(IEnumerable<IStudioProjectFile> targetFiles);
        void DiscardChanges(IStudioProjectFile targetFile);

        // Revert Changes means the current local copy be replaced by the server copy
        void RevertChanges(IEnumerable<IStudioProjectFile> targetFiles);
        void RevertChanges(IStudioProjectFile targetFile);

        void SaveAs(IStudioProjectFile targetFile);
        void UploadFiles(IStudioProjectFolder targetFolder);
        void UploadFolder(IStudioProjectFolder targetFolder);

        void CheckIn(IEnumerable<IStudioProjectFile> targetFiles);
        void CheckIn(IStudioProjectFile targetFile);
        void CheckOut(IEnumerable<IStudioProjectFile> targetFiles);
        void CheckOut(IStudioProjectFile targetFile);
        void Copy(IEnumerable<IStudioProjectItem> targetItems);
        void NewFolder(IStudioProjectFolder targetFolder);
        void Cut(IEnumerable<IStudioProjectItem> targetItems);

        /// <summary>
        /// DeleteFile and DeleteFolder each have single and batch forms; DeleteItems takes files
        /// and folders mixed.
        /// </summary>
        void DeleteFile(IEnumerable<IStudioProjectFile> targetFiles);
        void DeleteFile(IStudioProjectFile targetFile);

        void DeleteFolder(IEnumerable<IStudioProjectFolder> targetFolders);
        void DeleteFolder(IStudioProjectFolder targetFolder);

        void DeleteItems(IEnumerable<IStudioProjectItem> targetItems);
        /// <summary>
        /// DownloadCopy has folder and file overloads but no batch form.
        /// </summary>
        void DownloadCopy(IStudioProjectFolder targetFolder);
        void DownloadCopy(IStudioProjectFile targetFile);
        /// <summary>
        /// Join and Leave take no arguments; JoinSession accepts either a project file or a public
        /// session id.
        /// </summary>
        void Join();
        void JoinSession(IStudioProjectFile targetFile);
        void JoinSession(string publicSessionID);
        void Leave();
        void Open(IEnumerable<IStudioProjectFile> targetFiles);
        void Open(IStudioProjectFile targetFile);
        void OpenProjectCopy(IStudioProjectFile targetFile);
        void OpenProjectCopy(IEnumerable<IStudioProjectFile> targetFiles);
        void Paste(IStudioProjectFolder targetFolder);
        void Refresh();
        void RenameFile(IStudioProjectFile targetFile);
        void RenameFolder(IStudioProjectFolder targetFolder);
        void ReplaceFile(IStudioProjectFile targetFile);

        /// <summary>
        /// Sending to an existing session needs its public session id; SendToNewSession has no
        /// single-file overload.
        /// </summary>
        void SendToExistingSession(IEnumerable<IStudioProjectFile> targetFiles, string publicSessionID);
        void SendToExistingSession(IStudioProjectFile targetFile, string publicSessionID);
        void SendToNewSession(IEnumerable<IStudioProjectFile> targetFiles);
        void ShowCheckOutReview(IStudioProjectFolder targetFolder);
        void ShowHistory(IStudioProjectFile targetFile);
        void ShowProperties(IStudioProjectFile targetFile);
        void ShowProperties(IStudioProjectFolder targetFolder);
        void ShowSessions();
        void ShowShareLink(IStudioProjectFile targetFile);
        void UndoCheckOut(IEnumerable<IStudioProjectFile> targetFiles);
        void UndoCheckOut(IStudioProjectFile targetFile);
        /// <summary>
        /// RevokeCheckOut has only a single-file form, unlike UndoCheckOut.
        /// </summary>
        void RevokeCheckOut(IStudioProjectFile targetFile);

        /// <summary>
        /// Takes the StudioClientMode that applies after signing in.
        /// </summary>
        void HandleSignInEvent(StudioClientMode mode);
    }
}
