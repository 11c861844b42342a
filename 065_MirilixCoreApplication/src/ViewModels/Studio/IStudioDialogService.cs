/*
 * Declares the dialogs, prompts and pickers that the Studio view models ask to have shown, so they
 * depend on this contract and not on UI types. Many dialogs come as a Present method that takes a
 * view model and a matching Dismiss method that closes it. Results come back in three ways: a
 * return value (bool, bool?, an enum or SaveFileDialogResult), a Task to await, or a callback the
 * caller passes in. The interface also takes in every member of IAuthenticationDialogService.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
using static DradeZa.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Core.Utilities.Authenticators;

namespace Mirilix.Core.Application.ViewModels.Studio {
    public interface IStudioDialogService: IAuthenticationDialogService {
        /// <summary>
        /// Offered here so that a caller holding only this service can also log.
        /// </summary>
        IStudioLogger Logger { get; }

        /// <summary>
        /// Returns Task&lt;bool&gt;, unlike the void agreement dialog, and pCallback is a
        /// Func&lt;Task&gt;, so it can be awaited.
        /// </summary>
        Task<bool> PresentLoginDialog(LoginDialogViewModel pViewModel, Func<Task> pCallback);
        void DismissLoginDialog();

        /// <summary>
        /// Shows the page of pUrl in the sign-in browser, which hands each address it reaches to pOnNavigated until that
        /// closes it (or the user does); returns the browser's title then: the redirect page to pResponseUrl has none, so
        /// it is that page's address with its query.
        /// </summary>
        string GetBrowserTitleWithResult(string pUrl, string pResponseUrl, Func<string, BrowserNavigationResult> pOnNavigated);

        Task<bool> PresentCreateAccountDialog(CreateAccountViewModel pViewModel, Func<Task> pCallback);
        void DismissCreateAccountDialog();

        void PresentAgreementDialog(StudioAgreementViewModel pViewModel, Func<Task> pCallback);
        void DismissAgreementDialog();

        /// <summary>
        /// Returns a Task, so the caller can await it; pMessageType defaults to None.
        /// </summary>
        Task PresentMessage(string pMessage, DialogMessageEnum pMessageType = DialogMessageEnum.None);
        /// <summary>
        /// Answers with a FailedUploadProcessEnum value for the given pending item.
        /// </summary>
        Task<FailedUploadProcessEnum> PresentFailedUploadMessage(PendingItem pPendingItem);

        void PresentJoinByIDDialog(JoinByIDViewModel pViewModel);
        void DismissJoinByIDDialog();

        void PresentCreateSessionDialog(CreateSessionViewModel pViewModel);
        void DismissCreateSessionDialog();

        Task PresentCreateProjectDialog(Func<string, Task> pAction);

        /// <summary>
        /// The defaults allow several files, with no extension filter and neither DMS nor session
        /// mode; pCompletionCommand receives the picked files as one sequence.
        /// </summary>
        void PresentSystemFileBrowser(Func<IEnumerable<FileModel>, Task> pCompletionCommand, string pExtension = null, bool pDMSBrowser = false, bool pIsFromSession = false, bool pIsMultiSelection = true);
        void PresentSystemFileBrowserWithProjects(Func<IEnumerable<FileModel>, Task> pCompletionCommand);
        void DismissOpenFileDialog();

        /// <summary>
        /// Validates with a fixed DialogInputValidation kind, which is None by default; the
        /// overload below takes starting text and an async validity check instead.
        /// </summary>
        void PresentInputDialog(string pTitle, Action<string> pCompletionAction, string pStatement, string pPrompt, DialogInputValidation pInputValidation = DialogInputValidation.None);
        void PresentInputDialog(string pTitle, Action<string> pCompletionAction, string pInputText, string pStatement, string pPrompt, Func<string, Task<bool>> pCheckValidInputFunction);
        void DismissInputDialog();
        void PresentAttendeeInvitationDialog(AttendeeMultiInvitationViewModel pViewModel);
        void DismissAttendeeInvitationDialog();
        /// <summary>
        /// Takes the semaphore tied to granted access and a linked cancellation token, and reports
        /// how the wait ended as a SessionAccessGrantedWaitResult.
        /// </summary>
        Task<SessionAccessGrantedWaitResult> PresentPendingAttendeeAccessWaitDialog(SemaphoreSlim accessGranted, CancellationToken linkedCancelToken);
        bool PresentPendingAttendeeDialogQuestion();
        void PresentAttendeeAccessDialog(AttendeeAccessViewModel pViewModel);
        void DismissAttendeeAccessDialog();
        void PresentSessionOptionsDialog(CreateSessionViewModel pViewModel);
        void DismissSessionOptionsDialog();
        void PresentPasswordDialog(Document pDocument, PromptPasswordEventArgs e);

        void SetClipboardText(string pMessage);
        /// <summary>
        /// Returns bool?, so there is a third outcome beyond true and false; pKeepDocsOpen defaults
        /// to false.
        /// </summary>
        bool? PresentDirtySave(List<Document> pDirtyDocList, bool pKeepDocsOpen = false);
        void PresentManageServersDialog(StudioManageServersViewModel pViewModel);
        void PresentOfflineAccessDialog(OfflineAccessViewModel pViewModel);
        void PresentAddServerDialog(AddOrEditServerViewModel pViewModel);
        void PresentEditServerDialog(AddOrEditServerViewModel pViewModel);
        void PresentSessionSettingsDialog(SessionSettingsViewModel pViewModel);
        void DismissSessionSettingsDialog();
        bool PresentDenyUsersDialog(DenyUsersViewModel pViewModel);
        void PresentSelectUsersAndGroupsDialog(List<Group> pGroupNames, Func<List<Group>, Task> pCompleteAction);
        void DismissSelectUsersAndGroupsDialog();
        /// <summary>
        /// The three save dialogs return a Task of SaveFileDialogResult; pTitle is optional on the
        /// folder dialog and on the longer file overload.
        /// </summary>
        Task<SaveFileDialogResult> PresentSaveFolderDialog(string pTitle = null);
        Task<SaveFileDialogResult> PresentSaveFileDialog(string pFilename, string pExtension);
        Task<SaveFileDialogResult> PresentSaveFileDialog(string pFilename, string pExtension, string pInitialDirectory, string pTitle = null);
        void PresentProgressDialog(StudioProgressViewModel pViewModel);
        bool PresentSessionReportDialog(SessionReportViewModel pViewModel);
        bool PresentFinishSessionDialog(FinalizeSessionViewModel pViewModel);
        /// <summary>
        /// pResultsToSave is a params array, so it must come last and may be left out; the defaults
        /// give an OK button and no icon.
        /// </summary>
        BBDialogResult ShowMessageBox(string pMessage, string pTitle = null, string pMessageHeader = null,
            AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.None,
            string pCustomIcon = null, YesNoDialogType pDialogType = YesNoDialogType.None, params BBDialogResult[] pResultsToSave);
        /// <summary>
        /// pYesAction runs only on yes; pType keys the show-again checkbox, so two prompts sharing
        /// a type share that choice. With instantAccept the dialog is answered before the call
        /// returns, so pYesAction has run when the caller reads its result.
        /// </summary>
        bool PresentYesNoDialog(string pTitle, string pQuestion, Action pYesAction, YesNoDialogType pType, bool pHasShowAgainCheckbox = true, bool instantAccept = false);
        /// <summary>
        /// Unlike PresentYesNoDialog, this returns the answer as Task&lt;bool&gt; and runs no
        /// action.
        /// </summary>
        Task<bool> PresentAlertViewYesNoAsync(string pTitle, string pQuestion, YesNoDialogType Type);
        /// <summary>
        /// Returns nothing, so the answer arrives only through pYesAction or pNoAction; no action
        /// is given for cancel.
        /// </summary>
        void PresentYesNoCancelDialog(string pTitle, string pQuestion, Action pYesAction, Action pNoAction);

        void PresentChangePasswordDialog(ChangePasswordViewModel pViewModel);
        void PresentAlertAttendeeDialog(AlertAttendeeOrGroupViewModel pViewModel);
        void DismissAlertAttendeeDialog();
        void PresentAddProjectFolderDialog(AddProjectFolderViewModel pProjectViewModel);
        /// <summary>
        /// Files take the IProjectFolderNode interface, while the folder upload below needs a
        /// concrete ProjectFolderNode.
        /// </summary>
        void PresentUploadProjectFilesDialog(StudioProjectViewModel pViewModel, IProjectFolderNode pFolder);
        void PresentUploadProjectFolderDialog(StudioProjectViewModel pViewModel, ProjectFolderNode pFolder);
        void PresentGroupManagementDialog(GroupManagementViewModel pViewModel, bool pIsReadOnly = false);
        void DismissGroupManagementDialog();
        void PresentSessionDocumentPropertiesDialog(SessionDocumentPropertiesViewModel pViewModel);
        void PresentRenameDialog(Action<string> pAction, ProjectFileTreeViewItem pProjectItem, string pCurrentName = "");
        void PresentCheckinCommentDialog(Action<string> pAction, string pFileURL = null);
        void PresentFileRevisionHistoryDialog(FileRevisionHistoryViewModel pViewModel);
        void DismissFileRevisionHistoryDialog();
        void PresentCheckoutReviewDialog(CheckoutReviewViewModel pViewModel);
        void PresentShareLinkDialog(ShareLinkViewModel pViewModel);
        void PresentShareLinkResultDialog(ShareLinkViewModel pViewModel);
        Task<bool> PresentShowAgainDialog(string pTitle, string pStatement, DialogMessageEnum pMessageEnum = DialogMessageEnum.None);
        /// <summary>
        /// Receives the CancellationTokenSource itself and not just a token, which lets the callee
        /// cancel; pDownloadAction takes the project file and a string.
        /// </summary>
        Task PresentFileOverwriteDialog(string pTitle, string pMessage, DownloadCopyArgs pArgs, Func<IStudioProjectFile, string, Task> pDownloadAction, CancellationTokenSource pSource);
        void PresentCloseCheckedOutFileDialog(CloseCheckedOutFileViewModel pViewModel);
        void PresentProjectDocumentPropertiesDialog(ProjectDocumentPropertiesViewModel pViewModel);
        void ShowStudioDockTab();
        bool PresentSwitchServersDialog(string pServer);
        void PresentAvailableSessionDialog(SessionListingViewModel pViewModel);
        void DismissAvailableSessionDialog();
        void PresentOpenProjectsInSplitView();
        void PresentCloseDocsWithProjectDashboard(StudioViewModel pViewModel, string pTitle, string pQuestion);
        bool PresentEditOfflineDialog();
    }
}
