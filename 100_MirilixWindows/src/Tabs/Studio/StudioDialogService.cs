using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.Web;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS;
using Mirilix.Redline.Dialogs;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using DradeZa;
using static DradeZa.Documents;

namespace Mirilix.Windows.Tabs.Studio
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Shows the dialogs of the Studio view models and of the sign-in over the main window: messages and questions
    /// as the program's message dialogs (a show-again answer kept by the core's DialogShowAgainManager under the
    /// prompt's kind), file pickers as the system dialogs, web sign-in pages through the WPF dialog service, and
    /// each view model in the window that shows it.
    /// </summary>
    public partial class StudioDialogService : IStudioDialogService
    {
        private readonly Redline _core;
        private readonly IWin32Window _owner;

        /// <param name="pCore">The program whose main window owns the dialogs and whose invoker shows them.</param>
        /// <param name="pOwner">The window the dialogs are shown over; null for the program's main window.</param>
        /// <param name="pLogger">The Studio log.</param>
        public StudioDialogService(Redline pCore, IWin32Window pOwner, IStudioLogger pLogger)
        {
            _core = pCore;
            _owner = pOwner;
            Logger = pLogger;
        }

        public IStudioLogger Logger { get; }

        private IWin32Window Owner => _owner ?? _core?.ParentWindow;

        /// <summary>
        /// Runs pFunc on the main thread (dialogs are modal forms) and returns its result.
        /// </summary>
        private T OnMainThread<T>(Func<T> pFunc)
        {
            IMainThreadInvoker invoker = _core?.GetInvoker();
            if (invoker != null && invoker.InvokeRequired)
                return invoker.Invoke(pFunc);
            return pFunc();
        }

        private void OnMainThread(Action pAction)
        {
            OnMainThread(() =>
            {
                pAction();
                return true;
            });
        }

        #region Messages and questions

        public BBDialogResult ShowMessageBox(string pMessage, string pTitle = null, string pMessageHeader = null,
            AlertButtons pButtons = AlertButtons.Ok, AlertIcons pIcon = AlertIcons.None,
            string pCustomIcon = null, YesNoDialogType pDialogType = YesNoDialogType.None, params BBDialogResult[] pResultsToSave)
        {
            string statement = String.IsNullOrEmpty(pMessageHeader) ? pMessage : pMessageHeader + Environment.NewLine + Environment.NewLine + pMessage;
            Image customImage = !String.IsNullOrEmpty(pCustomIcon) && File.Exists(pCustomIcon) ? Image.FromFile(pCustomIcon) : null;

            return OnMainThread(() =>
            {
                DialogResult result;
                if (pDialogType != YesNoDialogType.None && pResultsToSave != null && pResultsToSave.Length > 0)
                {
                    string key = pDialogType.ToString();
                    result = _core.DialogShowAgainManager.ShowDialog(Owner, ToQuestionButtons(pButtons), ToMessageType(pIcon),
                        customImage, pTitle, statement, key, false);
                    // Only the answers the caller lists may be remembered; any other keeps the prompt showing.
                    if (!pResultsToSave.Contains(ToBBDialogResult(result)))
                        _core.DialogShowAgainManager.SetShowAgainState(key, true);
                }
                else
                {
                    using (DialogQuestion dialog = new DialogQuestion())
                    {
                        dialog.DiaglogMsgType = ToMessageType(pIcon);
                        dialog.SetupQuestion(pTitle, statement, ToQuestionButtons(pButtons));
                        if (customImage != null)
                            dialog.CustomImage = customImage;
                        result = dialog.ShowDialog(Owner);
                    }
                }
                return ToBBDialogResult(result);
            });
        }

        public Task PresentMessage(string pMessage, DialogMessageEnum pMessageType = DialogMessageEnum.None)
        {
            ShowMessageBox(pMessage, null, null, AlertButtons.Ok, ToAlertIcon(pMessageType));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks what to do with an upload the server refused: retry it, cancel it (the item is dropped) or work offline.
        /// </summary>
        public Task<FailedUploadProcessEnum> PresentFailedUploadMessage(PendingItem pPendingItem)
        {
            string message = pPendingItem.UploadError == null ? pPendingItem.Message : pPendingItem.Message + Environment.NewLine + pPendingItem.UploadError.Message;
            var dialog = new MessageBoxViewModel(pTitle: CoreLoc.Translated.StrUploadFailed, pMessageHeader: null, pMessage: message, pAlertType: AlertIcons.Warning,
                pButtonText: new[] { CoreLoc.Translated.StrRetry, CoreLoc.Translated.StrCancelUpload, CoreLoc.Translated.StrWorkOffline });
            OnMainThread(() => dialog.DialogService.ShowModal(dialog, Owner));
            switch (dialog.ResultIndex)
            {
                case 0:
                    return Task.FromResult(FailedUploadProcessEnum.RetryUpload);
                case 1:
                    return Task.FromResult(FailedUploadProcessEnum.DropUploadItem);
                default:
                    return Task.FromResult(FailedUploadProcessEnum.WorkOffline);
            }
        }

        public bool PresentYesNoDialog(string pTitle, string pQuestion, Action pYesAction, YesNoDialogType pType, bool pHasShowAgainCheckbox = true, bool instantAccept = false)
        {
            // The dialog is modal, so pYesAction has run when this returns, as instantAccept asks.
            BBDialogResult answer = pHasShowAgainCheckbox
                ? ShowMessageBox(pQuestion, pTitle, null, AlertButtons.YesNo, AlertIcons.Question, null, pType, BBDialogResult.Yes, BBDialogResult.No)
                : ShowMessageBox(pQuestion, pTitle, null, AlertButtons.YesNo, AlertIcons.Question);
            if (answer != BBDialogResult.Yes)
                return false;

            pYesAction?.Invoke();
            return true;
        }

        public Task<bool> PresentAlertViewYesNoAsync(string pTitle, string pQuestion, YesNoDialogType Type)
        {
            return Task.FromResult(ShowMessageBox(pQuestion, pTitle, null, AlertButtons.YesNo, AlertIcons.Question, null, Type,
                BBDialogResult.Yes, BBDialogResult.No) == BBDialogResult.Yes);
        }

        public void PresentYesNoCancelDialog(string pTitle, string pQuestion, Action pYesAction, Action pNoAction)
        {
            switch (ShowMessageBox(pQuestion, pTitle, null, AlertButtons.YesNoCancel, AlertIcons.Question))
            {
                case BBDialogResult.Yes:
                    pYesAction?.Invoke();
                    break;
                case BBDialogResult.No:
                    pNoAction?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// A notice to confirm with OK; ticking "do not show again" answers OK from then on (kept under its statement,
        /// encoded as the name the saved settings take).
        /// </summary>
        public Task<bool> PresentShowAgainDialog(string pTitle, string pStatement, DialogMessageEnum pMessageEnum = DialogMessageEnum.None)
        {
            DialogResult result = OnMainThread(() => _core.DialogShowAgainManager.ShowDialog(Owner, DialogQuestion.DialogQuestionEnum.OK_Cancel,
                ToMessageType(ToAlertIcon(pMessageEnum)), pTitle, pStatement, System.Xml.XmlConvert.EncodeLocalName(pStatement)));
            return Task.FromResult(result == DialogResult.OK);
        }

        public bool PresentPendingAttendeeDialogQuestion()
        {
            return ShowMessageBox(Properties.Resources.StrYouNeedPermissionFromTheHostToJoinThisSession, null, null,
                AlertButtons.OkCancel, AlertIcons.Information) == BBDialogResult.OK;
        }

        /// <summary>
        /// Tells that the account signed in is not the one expected; true when the user goes on with it.
        /// </summary>
        public bool ShowSwitchedEmailError(string expected, string actual)
        {
            return ShowMessageBox(expected + " / " + actual, null, CoreLoc.Translated.StrEmailNotMatch,
                AlertButtons.YesNo, AlertIcons.Warning) == BBDialogResult.Yes;
        }

        public bool PresentEditOfflineDialog()
        {
            return ShowMessageBox(CoreLoc.Translated.StrConfirmEditOffline, CoreLoc.Translated.StrEditOffline, null, AlertButtons.YesNo,
                AlertIcons.Question, null, YesNoDialogType.EditDocumentsOffline, BBDialogResult.Yes) == BBDialogResult.Yes;
        }

        /// <summary>
        /// Asks whether project documents open in a split view; the answer is the preference the dashboard reads.
        /// </summary>
        public void PresentOpenProjectsInSplitView()
        {
            BBDialogResult answer = ShowMessageBox(CoreLoc.Translated.StrProjectSplitViewPrompt, CoreLoc.Translated.StrOpenProjectDocSplitView, null,
                AlertButtons.YesNo, AlertIcons.Question, null, YesNoDialogType.OpenProjectsInSplitView, BBDialogResult.Yes, BBDialogResult.No);
            APreferences.Keg.StudioOpenProjectDocsSplitView = answer == BBDialogResult.Yes;
        }

        /// <summary>
        /// Asks whether the project's documents close with its dashboard; the answer is the preference the caller reads.
        /// </summary>
        public void PresentCloseDocsWithProjectDashboard(StudioViewModel pViewModel, string pTitle, string pQuestion)
        {
            BBDialogResult answer = ShowMessageBox(pQuestion, pTitle, null, AlertButtons.YesNo, AlertIcons.Question, null,
                YesNoDialogType.CloseRelatedDocsForProjectDashboard, BBDialogResult.Yes, BBDialogResult.No);
            pViewModel.StudioPreferences.CloseRelatedDocsWithDashboard = answer == BBDialogResult.Yes;
        }

        public bool PresentSwitchServersDialog(string pServer)
        {
            return OnMainThread(() =>
            {
                using (var dialog = new DialogChangeServers(pServer, StudioManager.Instance.StudioViewModel.ActiveServer.ToLower(), true))
                {
                    return dialog.ShowDialog(Owner) == DialogResult.Yes;
                }
            });
        }

        /// <summary>
        /// Asks whether the unsaved documents are saved: true once they are saved (or left unsaved by choice), false when
        /// the user cancels or a save fails. pKeepDocsOpen tells the prompt the documents are not about to close.
        /// </summary>
        public bool? PresentDirtySave(List<Document> pDirtyDocList, bool pKeepDocsOpen = false)
        {
            return OnMainThread<bool?>(() =>
            {
                var viewModel = new DialogPromptSaveViewModel(pDirtyDocList.Select(d => d.FileName).ToArray(), !pKeepDocsOpen);
                using (var dialog = new DialogPromptSave(viewModel))
                {
                    dialog.ShowDialog(Owner);
                }

                switch (viewModel.ReturnValue)
                {
                    case DialogPromptSaveViewModel.DialogAction.Save:
                        return pDirtyDocList.All(d => d.Save(APreferences.Keg.DocumentSaveMode, -1));
                    case DialogPromptSaveViewModel.DialogAction.NoSave:
                        return true;
                    default:
                        return false;
                }
            });
        }

        private static DialogQuestion.DialogQuestionEnum ToQuestionButtons(AlertButtons pButtons)
        {
            switch (pButtons)
            {
                case AlertButtons.OkCancel:
                    return DialogQuestion.DialogQuestionEnum.OK_Cancel;
                case AlertButtons.YesNo:
                    return DialogQuestion.DialogQuestionEnum.Yes_No;
                case AlertButtons.YesNoCancel:
                    return DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
                default:
                    return DialogQuestion.DialogQuestionEnum.OK;
            }
        }

        private static DialogMessage.DialogMessageEnum ToMessageType(AlertIcons pIcon)
        {
            switch (pIcon)
            {
                case AlertIcons.Information:
                    return DialogMessage.DialogMessageEnum.Msg;
                case AlertIcons.Warning:
                    return DialogMessage.DialogMessageEnum.Warn;
                case AlertIcons.Error:
                    return DialogMessage.DialogMessageEnum.Err;
                case AlertIcons.Question:
                case AlertIcons.OrangeQuestion:
                    return DialogMessage.DialogMessageEnum.Question;
                default:
                    return DialogMessage.DialogMessageEnum.None;
            }
        }

        private static AlertIcons ToAlertIcon(DialogMessageEnum pMessageType)
        {
            switch (pMessageType)
            {
                case DialogMessageEnum.Err:
                    return AlertIcons.Error;
                case DialogMessageEnum.Warn:
                    return AlertIcons.Warning;
                case DialogMessageEnum.Msg:
                case DialogMessageEnum.Info:
                    return AlertIcons.Information;
                default:
                    return AlertIcons.None;
            }
        }

        private static BBDialogResult ToBBDialogResult(DialogResult pResult)
        {
            switch (pResult)
            {
                case DialogResult.OK:
                    return BBDialogResult.OK;
                case DialogResult.Cancel:
                    return BBDialogResult.Cancel;
                case DialogResult.Abort:
                    return BBDialogResult.Abort;
                case DialogResult.Retry:
                    return BBDialogResult.Retry;
                case DialogResult.Ignore:
                    return BBDialogResult.Ignore;
                case DialogResult.Yes:
                    return BBDialogResult.Yes;
                case DialogResult.No:
                    return BBDialogResult.No;
                default:
                    return BBDialogResult.None;
            }
        }

        #endregion

        #region Text input

        public void PresentInputDialog(string pTitle, Action<string> pCompletionAction, string pStatement, string pPrompt, DialogInputValidation pInputValidation = DialogInputValidation.None)
        {
            string text = AskText(pTitle, pStatement, pPrompt, pInputValidation == DialogInputValidation.SessionName
                ? (ValidateInputHandler)ValidSessionName
                : null);
            if (text != null)
                pCompletionAction(text);
        }

        public void PresentInputDialog(string pTitle, Action<string> pCompletionAction, string pInputText, string pStatement, string pPrompt, Func<string, Task<bool>> pCheckValidInputFunction)
        {
            string label = String.IsNullOrEmpty(pPrompt) ? pStatement : pStatement + Environment.NewLine + pPrompt;
            string text = AskText(pTitle, label, pInputText, (string pInput, out string pMessage) =>
            {
                pMessage = CoreLoc.Translated.StrInvalidName;
                return pCheckValidInputFunction == null || pCheckValidInputFunction(pInput).GetAwaiter().GetResult();
            });
            if (text != null)
                pCompletionAction(text);
        }

        public void DismissInputDialog()
        {
            CloseDialog(ref _inputDialog);
        }

        public Task PresentCreateProjectDialog(Func<string, Task> pAction)
        {
            string name = AskText(CoreLoc.Translated.StrNewProject, CoreLoc.Translated.StrProjectName, String.Empty, null);
            return name == null ? Task.CompletedTask : pAction(name);
        }

        public void PresentRenameDialog(Action<string> pAction, ProjectFileTreeViewItem pProjectItem, string pCurrentName = "")
        {
            string name = AskText(CoreLoc.Translated.strRename, CoreLoc.Translated.StrName, pCurrentName, null);
            if (name != null && name != pCurrentName)
                pAction(name);
        }

        public void PresentCheckinCommentDialog(Action<string> pAction, string pFileURL = null)
        {
            OnMainThread(() =>
            {
                using (var dialog = new DialogCheckInProjectFile())
                {
                    dialog.ProjectFilePath = pFileURL;
                    if (dialog.ShowDialog(Owner) == DialogResult.OK)
                        pAction(dialog.Comment);
                }
            });
        }

        private Form _inputDialog;

        /// <summary>
        /// Asks for a text in the Studio text dialog; null when the user cancels.
        /// </summary>
        private string AskText(string pTitle, string pLabel, string pInitialText, ValidateInputHandler pValidate)
        {
            return OnMainThread(() =>
            {
                using (var dialog = new DialogSpecifyText(pTitle, pLabel))
                {
                    dialog.InputText = pInitialText ?? String.Empty;
                    if (pValidate != null)
                        dialog.ValidateInputEvent += pValidate;
                    _inputDialog = dialog;
                    try
                    {
                        return dialog.ShowDialog(Owner) == DialogResult.OK ? dialog.InputText : null;
                    }
                    finally
                    {
                        _inputDialog = null;
                    }
                }
            });
        }

        private static bool ValidSessionName(string pInput, out string pMessage)
        {
            pMessage = CoreLoc.Translated.StrInvalidSessionOrProjectName;
            return Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.validSessionName(pInput);
        }

        /// <summary>
        /// Closes a dialog kept open by a Present member (from any thread) and forgets it.
        /// </summary>
        private void CloseDialog(ref Form pDialog)
        {
            Form dialog = pDialog;
            pDialog = null;
            if (dialog != null)
                OnMainThread(() => dialog.Close());
        }

        #endregion

        #region File and folder pickers

        /// <summary>
        /// Picks local files (of pExtension when given); with pDMSBrowser through the document management systems'
        /// browser, which lists Studio Projects too unless the files go to a session.
        /// </summary>
        public void PresentSystemFileBrowser(Func<IEnumerable<FileModel>, Task> pCompletionCommand, string pExtension = null, bool pDMSBrowser = false, bool pIsFromSession = false, bool pIsMultiSelection = true)
        {
            string[] files = OnMainThread(() =>
            {
                if (pDMSBrowser && _core.DMSManager != null)
                {
                    List<ADMSDocument> dmsDocuments;
                    bool isPDF = String.Equals(pExtension, ".pdf", StringComparison.OrdinalIgnoreCase);
                    if (_core.DMSManager.OpenFilesDialog(Owner, null, true, pIsMultiSelection, true, pIsFromSession,
                            isPDF ? DMSFileFilterType.PDF : String.IsNullOrEmpty(pExtension) ? DMSFileFilterType.All : DMSFileFilterType.Custom,
                            out dmsDocuments, pExtension ?? "") != DialogResult.OK || dmsDocuments == null)
                        return null;
                    return dmsDocuments.Select(d => d.LocalFileName).ToArray();
                }

                using (var dialog = new OpenFileDialog())
                {
                    dialog.Multiselect = pIsMultiSelection;
                    if (!String.IsNullOrEmpty(pExtension))
                        dialog.Filter = "*" + pExtension + "|*" + pExtension;
                    return dialog.ShowDialog(Owner) == DialogResult.OK ? dialog.FileNames : null;
                }
            });

            if (files != null && files.Length > 0)
                pCompletionCommand(files.Select(f => new FileModel(f)).ToList());
        }

        public void PresentSystemFileBrowserWithProjects(Func<IEnumerable<FileModel>, Task> pCompletionCommand)
        {
            PresentSystemFileBrowser(pCompletionCommand, null, true);
        }

        /// <summary>
        /// The file browser is modal and closed before PresentSystemFileBrowser returns, so none stays open here.
        /// </summary>
        public void DismissOpenFileDialog()
        {
        }

        public Task<SaveFileDialogResult> PresentSaveFolderDialog(string pTitle = null)
        {
            return Task.FromResult(PickFolder(pTitle));
        }

        private SaveFileDialogResult PickFolder(string pTitle)
        {
            return OnMainThread(() =>
            {
                using (var dialog = new BBFolderBrowserDialog())
                {
                    dialog.Description = pTitle;
                    bool ok = dialog.ShowDialog(Owner) == DialogResult.OK;
                    return new SaveFileDialogResult { OK = ok, FileName = ok ? dialog.SelectedPath : null };
                }
            });
        }

        public Task<SaveFileDialogResult> PresentSaveFileDialog(string pFilename, string pExtension)
        {
            return PresentSaveFileDialog(pFilename, pExtension, null);
        }

        public Task<SaveFileDialogResult> PresentSaveFileDialog(string pFilename, string pExtension, string pInitialDirectory, string pTitle = null)
        {
            return Task.FromResult(OnMainThread(() =>
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.FileName = pFilename;
                    dialog.DefaultExt = pExtension;
                    if (!String.IsNullOrEmpty(pExtension))
                        dialog.Filter = "*" + pExtension + "|*" + pExtension;
                    dialog.InitialDirectory = pInitialDirectory;
                    dialog.OverwritePrompt = true;
                    if (pTitle != null)
                        dialog.Title = pTitle;
                    bool ok = dialog.ShowDialog(Owner) == DialogResult.OK;
                    return new SaveFileDialogResult { OK = ok, FileName = ok ? dialog.FileName : null };
                }
            }));
        }

        /// <summary>
        /// Downloads each file of pArgs, asking first where its local path already holds a file: Yes replaces it,
        /// "Yes to all" replaces the rest too, No skips it, Cancel stops the download (through pSource).
        /// </summary>
        public async Task PresentFileOverwriteDialog(string pTitle, string pMessage, DownloadCopyArgs pArgs, Func<IStudioProjectFile, string, Task> pDownloadAction, CancellationTokenSource pSource)
        {
            bool overwriteAll = false;
            foreach (KeyValuePair<IStudioProjectFile, string> file in pArgs.DownloadFilesPathDict)
            {
                if (pSource.IsCancellationRequested)
                    return;

                if (!overwriteAll && File.Exists(file.Value))
                {
                    DialogResult answer = OnMainThread(() =>
                    {
                        using (var dialog = new DialogQuestion())
                        {
                            dialog.SetupQuestion(pTitle, pMessage + Environment.NewLine + file.Value, DialogQuestion.DialogQuestionEnum.Yes_YesAll_Cancel);
                            return dialog.ShowDialog(Owner);
                        }
                    });
                    if (answer == DialogResult.Cancel)
                    {
                        pSource.Cancel();
                        return;
                    }
                    if (answer == DialogResult.No)
                        continue;
                    overwriteAll = answer == DialogResult.Ignore;
                }

                await pDownloadAction(file.Key, file.Value);
            }
        }

        #endregion

        #region Work of other objects

        public void ShowStudioDockTab()
        {
            OnMainThread(() => _core.DockTabs["Studio"]?.ShowTab());
        }

        public void SetClipboardText(string pMessage)
        {
            // The clipboard needs the main (STA) thread.
            OnMainThread(() => Clipboard.SetText(pMessage));
        }

        public void PresentPasswordDialog(Document pDocument, PromptPasswordEventArgs e)
        {
            OnMainThread(() => _core.DocumentsOnPromptPassword(pDocument, e));
        }

        #endregion
    }
}
