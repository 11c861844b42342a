using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.Web;
using Mirilix.Framework.Dialogs;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.Dialogs.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.UI.Revu.Browser;
using BrowserNavigationResult = Mirilix.Core.Utilities.Authenticators.BrowserNavigationResult;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// The view models' dialogs: each is shown in the window that shows it (the Studio dialogs beside, or the window
    /// the WPF dialog service has registered for it), and the window kept open is closed by its Dismiss member.
    /// </summary>
    public partial class StudioDialogService
    {
        private Form _loginDialog;
        private Form _createAccountDialog;
        private Form _agreementDialog;
        private Form _joinByIDDialog;
        private Form _addOrEditServerDialog;
        private Form _sessionSettingsDialog;
        private WindowViewModel _createSessionDialog;
        private WindowViewModel _attendeeInvitationDialog;

        /// <summary>
        /// Shows pDialog modally over the main window, keeping it in pField while it is open so a Dismiss member can
        /// close it; the caller disposes it.
        /// </summary>
        private DialogResult ShowKept(Form pDialog, ref Form pField)
        {
            pField = pDialog;
            try
            {
                return pDialog.ShowDialog(Owner);
            }
            finally
            {
                pField = null;
            }
        }

        /// <summary>
        /// Closes a view model's window kept open by a Present member.
        /// </summary>
        private void CloseViewModel(ref WindowViewModel pViewModel)
        {
            WindowViewModel viewModel = pViewModel;
            pViewModel = null;
            if (viewModel != null && viewModel.IsOpen)
                OnMainThread(() => viewModel.RequestClose(BBDialogResult.Cancel));
        }

        #region Sign-in and account

        /// <summary>
        /// The sign-in dialog of the active server; its link to a new account opens the create-account dialog.
        /// </summary>
        public async Task<bool> PresentLoginDialog(LoginDialogViewModel pViewModel, Func<Task> pCallback)
        {
            DialogResult result = OnMainThread(() =>
            {
                using (var dialog = new DialogLogin(null))
                    return ShowKept(dialog, ref _loginDialog);
            });
            if (result == DialogResult.Retry)
                return await PresentCreateAccountDialog(new CreateAccountViewModel(pViewModel.StudioViewModel), pCallback);
            if (result != DialogResult.OK)
                return false;

            if (pCallback != null)
                await pCallback();
            return true;
        }

        public void DismissLoginDialog()
        {
            CloseDialog(ref _loginDialog);
        }

        /// <summary>
        /// The create-account dialog; its link to sign in with an existing account opens the sign-in dialog.
        /// </summary>
        public async Task<bool> PresentCreateAccountDialog(CreateAccountViewModel pViewModel, Func<Task> pCallback)
        {
            DialogResult result = OnMainThread(() =>
            {
                using (var dialog = new DialogCreateAccount())
                    return ShowKept(dialog, ref _createAccountDialog);
            });
            if (result == DialogResult.Retry)
                return await PresentLoginDialog(new LoginDialogViewModel(pViewModel.StudioViewModel), pCallback);
            if (result != DialogResult.OK)
                return false;

            if (pCallback != null)
                await pCallback();
            return true;
        }

        public void DismissCreateAccountDialog()
        {
            CloseDialog(ref _createAccountDialog);
        }

        /// <summary>
        /// The licence agreement of Studio, accepted with OK: the view model's AcceptedCommand records it and runs
        /// pCallback.
        /// </summary>
        public void PresentAgreementDialog(StudioAgreementViewModel pViewModel, Func<Task> pCallback)
        {
            DialogResult result = OnMainThread(() =>
            {
                using (var dialog = new DialogQuestion())
                {
                    dialog.SetupQuestion(CoreLoc.Translated.StrLicenseAgreement, CoreLoc.Translated.StrLicenseAgreement, DialogQuestion.DialogQuestionEnum.OK_Cancel);
                    return ShowKept(dialog, ref _agreementDialog);
                }
            });
            if (result == DialogResult.OK)
                pViewModel.AcceptedCommand.ExecuteAsync(pCallback);
        }

        public void DismissAgreementDialog()
        {
            CloseDialog(ref _agreementDialog);
        }

        public void PresentChangePasswordDialog(ChangePasswordViewModel pViewModel)
        {
            string[] passwords = OnMainThread(() =>
            {
                using (var newPassword = new BBInputBox(CoreLoc.Translated.StrChangePassword, CoreLoc.Translated.StrPassword, true))
                using (var verifyPassword = new BBInputBox(CoreLoc.Translated.StrChangePassword, CoreLoc.Translated.StrPassword, true))
                {
                    if (newPassword.ShowDialog(Owner) != DialogResult.OK || verifyPassword.ShowDialog(Owner) != DialogResult.OK)
                        return null;
                    return new[] { newPassword.Value, verifyPassword.Value };
                }
            });
            if (passwords == null)
                return;

            pViewModel.NewPassword = passwords[0];
            pViewModel.VerifyPassword = passwords[1];
            pViewModel.OkCommand.ExecuteAsync(null);
        }

        #endregion

        #region Servers

        /// <summary>
        /// The servers are managed in the Studio servers panel of the preferences.
        /// </summary>
        public void PresentManageServersDialog(StudioManageServersViewModel pViewModel)
        {
            OnMainThread(() => Revu.Application.ShowPreferences(DialogPreferencesViewModel.PreferencePanel.Servers, Owner));
        }

        /// <summary>
        /// The offline PIN window the WPF dialog service has registered for the view model.
        /// </summary>
        public void PresentOfflineAccessDialog(OfflineAccessViewModel pViewModel)
        {
            OnMainThread(() => pViewModel.DialogService.ShowModal(pViewModel, Owner));
        }

        public void PresentAddServerDialog(AddOrEditServerViewModel pViewModel)
        {
            PresentServerDialog(pViewModel);
        }

        public void PresentEditServerDialog(AddOrEditServerViewModel pViewModel)
        {
            PresentServerDialog(pViewModel);
        }

        /// <summary>
        /// The server profile dialog over the view model's address and account; OK saves them through FinishCommand.
        /// </summary>
        private void PresentServerDialog(AddOrEditServerViewModel pViewModel)
        {
            string[] profile = OnMainThread(() =>
            {
                using (var dialog = new DialogEditServerProfile(pViewModel.ServerURL, pViewModel.ServerEmail, pViewModel.ServerPassword))
                {
                    if (ShowKept(dialog, ref _addOrEditServerDialog) != DialogResult.OK)
                        return null;
                    return new[] { dialog.URL, dialog.Email, dialog.Password };
                }
            });
            if (profile == null)
                return;

            if (pViewModel.CanEditServerURL)
                pViewModel.ServerURL = profile[0];
            pViewModel.ServerEmail = profile[1];
            pViewModel.ServerPassword = profile[2];
            pViewModel.FinishCommand.ExecuteAsync(null);
        }

        #endregion

        #region Sessions

        public void PresentJoinByIDDialog(JoinByIDViewModel pViewModel)
        {
            string id = OnMainThread(() =>
            {
                using (var dialog = new DialogJoin())
                {
                    return ShowKept(dialog, ref _joinByIDDialog) == DialogResult.OK ? dialog.ID : null;
                }
            });
            if (String.IsNullOrWhiteSpace(id))
                return;

            pViewModel.StudioID = id;
            pViewModel.JoinByIDCommand.ExecuteAsync(null);
        }

        public void DismissJoinByIDDialog()
        {
            CloseDialog(ref _joinByIDDialog);
        }

        /// <summary>
        /// The new-session window, over the active document of the main window.
        /// </summary>
        public void PresentCreateSessionDialog(CreateSessionViewModel pViewModel)
        {
            OnMainThread(() =>
            {
                var viewModel = new DialogCreateSessionWpfViewModel(pViewModel.StudioViewModel, _core.ActiveDocument,
                    _core.ActivePage?.Index ?? 0, null, Revu.Application.DMSManager, null);
                _createSessionDialog = viewModel;
                viewModel.DialogService.ShowModal(viewModel, Owner);
                _createSessionDialog = null;
            });
        }

        public void DismissCreateSessionDialog()
        {
            CloseViewModel(ref _createSessionDialog);
        }

        public void PresentSessionOptionsDialog(CreateSessionViewModel pViewModel)
        {
            PresentCreateSessionDialog(pViewModel);
        }

        public void DismissSessionOptionsDialog()
        {
            DismissCreateSessionDialog();
        }

        public void PresentAttendeeInvitationDialog(AttendeeMultiInvitationViewModel pViewModel)
        {
            OnMainThread(() =>
            {
                _attendeeInvitationDialog = pViewModel;
                pViewModel.DialogService.ShowModal(pViewModel, Owner);
                _attendeeInvitationDialog = null;
            });
        }

        public void DismissAttendeeInvitationDialog()
        {
            CloseViewModel(ref _attendeeInvitationDialog);
        }

        /// <summary>
        /// Shows that the host has been asked to let the user in, until pAccessGranted is released (the host agreed),
        /// pLinkedCancelToken is cancelled, or the user cancels the wait.
        /// </summary>
        public async Task<SessionAccessGrantedWaitResult> PresentPendingAttendeeAccessWaitDialog(SemaphoreSlim accessGranted, CancellationToken linkedCancelToken)
        {
            var viewModel = new MessageBoxViewModel(null, Properties.Resources.StrYouNeedPermissionFromTheHostToJoinThisSession,
                AlertButtons.OkCancel, AlertIcons.Information);
            bool granted;
            using (var wait = CancellationTokenSource.CreateLinkedTokenSource(linkedCancelToken))
            {
                // Closing the window ends the wait as a cancel.
                OnMainThread(() => viewModel.DialogService.Show(viewModel, e => wait.Cancel(), Owner));
                try
                {
                    await accessGranted.WaitAsync(wait.Token);
                    granted = true;
                }
                catch (OperationCanceledException)
                {
                    granted = false;
                }

                if (viewModel.IsOpen)
                    OnMainThread(() => viewModel.RequestClose(granted ? BBDialogResult.OK : BBDialogResult.Cancel));
            }
            return new SessionAccessGrantedWaitResult { Cancelled = !granted };
        }

        /// <summary>
        /// The host's dialog over the users waiting to attend the session the Studio client has joined.
        /// </summary>
        public void PresentAttendeeAccessDialog(AttendeeAccessViewModel pViewModel)
        {
            OnMainThread(() => DialogAttendeeAccess.ShowAttendeeAccess(StudioManager.Client.ActiveSession));
        }

        /// <summary>
        /// The attendee access dialog is modal and closed before PresentAttendeeAccessDialog returns.
        /// </summary>
        public void DismissAttendeeAccessDialog()
        {
        }

        public bool PresentFinishSessionDialog(FinalizeSessionViewModel pViewModel)
        {
            return OnMainThread(() =>
            {
                using (var dialog = new DialogFinalizeSession())
                {
                    return dialog.ShowDialog(Owner) == DialogResult.OK;
                }
            });
        }

        public bool PresentSessionReportDialog(SessionReportViewModel pViewModel)
        {
            return OnMainThread(() =>
            {
                using (var dialog = new DialogStudioReport())
                {
                    return dialog.ShowDialog(Owner) == DialogResult.OK;
                }
            });
        }

        #endregion

        #region Progress

        /// <summary>
        /// Shows the progress of pViewModel in the program's progress window, without blocking: the window follows
        /// its title, progress and messages, cancels its token when the user cancels, and closes when it finishes
        /// (if it closes on finish).
        /// </summary>
        public void PresentProgressDialog(StudioProgressViewModel pViewModel)
        {
            if (pViewModel.HideDialog)
                return;

            OnMainThread(() =>
            {
                var dialog = new DialogProgressViewModel(pViewModel.Title, false, 0.0, pViewModel.MaxProgress);
                ShowProgressMessages(dialog, pViewModel);
                dialog.Progress = pViewModel.Progress;

                PropertyChangedEventHandler follow = (s, e) => OnMainThread(() =>
                {
                    switch (e.PropertyName)
                    {
                        case nameof(StudioProgressViewModel.Progress):
                            dialog.Progress = pViewModel.Progress;
                            break;
                        case nameof(StudioProgressViewModel.Messages):
                        case nameof(StudioProgressViewModel.Title):
                            ShowProgressMessages(dialog, pViewModel);
                            break;
                        case nameof(StudioProgressViewModel.Finished):
                            if (pViewModel.Finished && pViewModel.CloseOnFinish && dialog.IsOpen)
                                dialog.RequestClose(BBDialogResult.OK);
                            break;
                    }
                });
                pViewModel.PropertyChanged += follow;
                dialog.OnProgressCancel += d =>
                {
                    if (pViewModel.CancellationEnabled)
                        pViewModel.CancellationTokenSource?.Cancel();
                };
                dialog.DialogService.Show(dialog, e => pViewModel.PropertyChanged -= follow, Owner);
            });
        }

        private static void ShowProgressMessages(DialogProgressViewModel pDialog, StudioProgressViewModel pViewModel)
        {
            pDialog.Message = pViewModel.Messages.FirstOrDefault() ?? pViewModel.Title;
            pDialog.SecondaryMessage = String.Join(Environment.NewLine, pViewModel.Messages.Skip(1));
        }

        #endregion

        #region Projects

        public void PresentAddProjectFolderDialog(AddProjectFolderViewModel pProjectViewModel)
        {
            string name = AskText(CoreLoc.Translated.StrAddFolder, CoreLoc.Translated.StrName, CoreLoc.Translated.StrNewFolder,
                (string pInput, out string pMessage) =>
                {
                    pMessage = CoreLoc.Translated.StrName;
                    return pProjectViewModel.IsNameLegal(pInput);
                });
            if (name == null)
                return;

            pProjectViewModel.FolderName = name;
            pProjectViewModel.AddFolderCommand.ExecuteAsync(null);
        }

        public void PresentUploadProjectFilesDialog(StudioProjectViewModel pViewModel, IProjectFolderNode pFolder)
        {
            PresentSystemFileBrowser(pFiles => pViewModel.UploadFiles(pFolder, pFiles.Select(f => f.FilePath)));
        }

        public void PresentUploadProjectFolderDialog(StudioProjectViewModel pViewModel, ProjectFolderNode pFolder)
        {
            SaveFileDialogResult folder = PickFolder(null);
            if (folder.OK)
                pViewModel.UploadFolderCommand.ExecuteAsync(new UploadProjectFolderArgs(pFolder, folder.FileName));
        }

        public void PresentProjectDocumentPropertiesDialog(ProjectDocumentPropertiesViewModel pViewModel)
        {
            OnMainThread(() =>
            {
                var viewModel = new ProjectDocumentPropertiesV2ViewModel(pViewModel.StudioViewModel, pViewModel.PropertiesArgs);
                viewModel.DialogService.ShowModal(viewModel, Owner);
            });
        }

        /// <summary>
        /// Lists the files checked out under the view model's folder.
        /// </summary>
        public void PresentCheckoutReviewDialog(CheckoutReviewViewModel pViewModel)
        {
            ShowMessageBox(String.Join(Environment.NewLine, pViewModel.Files.Select(f => f.Info.Path)), CoreLoc.Translated.StrCheckoutReview,
                CoreLoc.Translated.StrCheckedOut, AlertButtons.Ok, AlertIcons.Information);
        }

        /// <summary>
        /// Asks what to do with a checked-out file being closed: check it in (with the comment typed), update the
        /// server copy, or undo the checkout; closing the dialog keeps it checked out.
        /// </summary>
        public void PresentCloseCheckedOutFileDialog(CloseCheckedOutFileViewModel pViewModel)
        {
            var dialog = new MessageBoxViewModel(pTitle: CoreLoc.Translated.StrCheckin, pMessageHeader: null, pMessage: pViewModel.ProjectPath, pAlertType: AlertIcons.Question,
                pButtonText: new[] { CoreLoc.Translated.StrCheckin, CoreLoc.Translated.StrUpdateServerCopy, CoreLoc.Translated.StrUndoCheckout, CoreLoc.Translated.StrCancel });
            OnMainThread(() => dialog.DialogService.ShowModal(dialog, Owner));

            switch (dialog.ResultIndex)
            {
                case 0:
                    PresentCheckinCommentDialog(pComment =>
                    {
                        pViewModel.Comment = pComment;
                        pViewModel.CheckinCommand.ExecuteAsync(null);
                    }, pViewModel.ProjectPath);
                    break;
                case 1:
                    pViewModel.UpdateServerCopyCommand.ExecuteAsync(null);
                    break;
                case 2:
                    pViewModel.UndoCheckoutCommand.ExecuteAsync(null);
                    break;
            }
        }

        #endregion

        #region Web sign-in

        public async Task<bool> ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
            Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin, Action<string, string, TimeSpan?, Uri> loggedIn,
            string userAgent, bool noPrompt)
        {
            bool signedIn = false;
            var viewModel = new ModalBrowserViewModel(url, getBrowserDialogTitle, onNavigated, onNavigating, attemptLogin,
                (pToken, pEmail, pLifetime, pUri) =>
                {
                    signedIn = true;
                    loggedIn?.Invoke(pToken, pEmail, pLifetime, pUri);
                },
                WebBrowserUtility.GetInstance(_core?.GetInvoker()), userAgent, noPrompt);
            await OnMainThread(() => viewModel.DialogService.ShowModalAsync(viewModel, Owner));
            return signedIn;
        }

        public Task ShowWebDialog(string title, string url, Func<FrameRequestEventArgs, bool> frameRequest, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded,
            string userAgent, bool noPrompt, bool clearToken)
        {
            var viewModel = new ModalWebViewModel(title, url, frameRequest, frameLoaded, userAgent, noPrompt, clearToken);
            return OnMainThread(() => viewModel.DialogService.ShowModalAsync(viewModel, Owner));
        }

        public Task ShowSignInWebDialog(List<IRegionConfig> pRegionConfigList, Func<FrameRequestEventArgs, bool> frameRequest,
            Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt)
        {
            var viewModel = new DialogSignInWebViewModel(pRegionConfigList, null, frameRequest, frameLoaded, userAgent, noPrompt);
            return OnMainThread(() => viewModel.DialogService.ShowModalAsync(viewModel, Owner));
        }

        /// <summary>
        /// Shows pUrl in the sign-in browser, which closes when pOnNavigated says so, and returns the address it
        /// reached under pResponseUrl (the redirect page, which has no title of its own) or, failing that, the one it
        /// closed on.
        /// </summary>
        public string GetBrowserTitleWithResult(string pUrl, string pResponseUrl, Func<string, Mirilix.Core.Application.ViewModels.Studio.BrowserNavigationResult> pOnNavigated)
        {
            string reached = null;
            var viewModel = new ModalBrowserViewModel(pUrl, () => CoreLoc.Translated.StrSignIn,
                pAddress =>
                {
                    if (pAddress != null && pAddress.StartsWith(pResponseUrl, StringComparison.OrdinalIgnoreCase))
                        reached = pAddress;
                    if (pOnNavigated(pAddress) != Mirilix.Core.Application.ViewModels.Studio.BrowserNavigationResult.CloseImmediately)
                        return BrowserNavigationResult.Ignore;
                    reached = reached ?? pAddress;
                    return BrowserNavigationResult.CloseImmediately;
                },
                pAddress => BrowserNavigationResult.Ignore, null, null, WebBrowserUtility.GetInstance(_core?.GetInvoker()), null, false);
            OnMainThread(() => viewModel.DialogService.ShowModal(viewModel, Owner));
            return reached ?? String.Empty;
        }

        #endregion

        #region Windows that stand nowhere

        // These view models hold no more than the object they are about (a session, a project, a file), and no window
        // shows them in this program: neither a Studio dialog beside nor one the WPF dialog service registers.

        public void PresentAlertAttendeeDialog(AlertAttendeeOrGroupViewModel pViewModel)
        {
            throw new NotSupportedException("No window alerts attendees without the markups to alert them to.");
        }

        public void DismissAlertAttendeeDialog()
        {
        }

        /// <summary>
        /// The deny-users window the WPF dialog service has registered for the view model; true when
        /// it closes with OK.
        /// </summary>
        public bool PresentDenyUsersDialog(DenyUsersViewModel pViewModel)
        {
            return OnMainThread(() => pViewModel.DialogService.ShowModal(pViewModel, Owner) == BBDialogResult.OK);
        }

        /// <summary>
        /// The settings dialog of a project (its folder permissions); a session's settings have no window.
        /// </summary>
        public void PresentSessionSettingsDialog(SessionSettingsViewModel pViewModel)
        {
            if (!(pViewModel.Model is ProjectModel))
                throw new NotSupportedException("No window shows a session's settings.");
            OnMainThread(() =>
            {
                using (var dialog = new DialogSessionSettings(pViewModel))
                    ShowKept(dialog, ref _sessionSettingsDialog);
            });
        }

        public void DismissSessionSettingsDialog()
        {
            CloseDialog(ref _sessionSettingsDialog);
        }

        public void PresentSelectUsersAndGroupsDialog(List<Group> pGroupNames, Func<List<Group>, Task> pCompleteAction)
        {
            throw new NotSupportedException("No window selects the users and groups of a project.");
        }

        public void DismissSelectUsersAndGroupsDialog()
        {
        }

        public void PresentGroupManagementDialog(GroupManagementViewModel pViewModel, bool pIsReadOnly = false)
        {
            throw new NotSupportedException("No window shows GroupManagementViewModel.");
        }

        public void DismissGroupManagementDialog()
        {
        }

        public void PresentSessionDocumentPropertiesDialog(SessionDocumentPropertiesViewModel pViewModel)
        {
            throw new NotSupportedException("No window shows SessionDocumentPropertiesViewModel.");
        }

        public void PresentFileRevisionHistoryDialog(FileRevisionHistoryViewModel pViewModel)
        {
            throw new NotSupportedException("No window shows FileRevisionHistoryViewModel.");
        }

        public void DismissFileRevisionHistoryDialog()
        {
        }

        public void PresentShareLinkDialog(ShareLinkViewModel pViewModel)
        {
            throw new NotSupportedException("No window shows ShareLinkViewModel.");
        }

        public void PresentShareLinkResultDialog(ShareLinkViewModel pViewModel)
        {
            throw new NotSupportedException("No window shows ShareLinkViewModel.");
        }

        public void PresentAvailableSessionDialog(SessionListingViewModel pViewModel)
        {
            throw new NotSupportedException("No window shows SessionListingViewModel.");
        }

        public void DismissAvailableSessionDialog()
        {
        }

        #endregion
    }
}
