/*
 * Implements the Studio dialog interface for the Windows host. Each method builds a framework
 * question, progress, check-in or save-file dialog and shows it modally over a parent window, then
 * returns the user's choice or runs a callback the caller supplied. Text comes from the Studio
 * container's strings or from the resource file. When saving a session document locally,
 * ShowSaveLocalDialogs tries a DMS check-out and falls back to SessionDocumentSaveAsDialog. It
 * then hands the path to SessionDocumentSaveAs, which waits for the document, saves it with retry
 * prompts and can close it. ShowAddDocumentProgressDialog and OnCancel communicate through
 * _cancelRequested.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RevuStudioDialogs : IStudioDialogs
    {
        /// <summary>
        /// Set only by OnCancel and cleared at the start of each ShowAddDocumentProgressDialog
        /// call, so it describes the latest progress dialog only.
        /// </summary>
        bool _cancelRequested;
        /// <summary>
        /// Looked up from the container singleton on every access rather than cached.
        /// </summary>
        private IStudioStrings Strings
        {
            get { return ((IStudioContainerExternal)StudioContainer.Instance).Strings; }
        }

        private IMainThreadInvoker GetInvoker()
        {
            return ((IStudioContainerExternal)StudioContainer.Instance).GetInvoker();
        }

        /// <summary>
        /// Returns true only when the user answers OK; the fixed string is the key under which the
        /// show-again manager tracks this prompt.
        /// </summary>
        public bool ShowLeaveSessionPendingActivityWarning()
        {
            return Framework.Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Properties.Resources.StrPendingActivityConfirmation, "LeaveSessionWhileUploading") == DialogResult.OK;
        }

        public void ShowUploadDocumentPermissionDeniedSaveAs(string DocumentName, Action<string> OkAction)
        {
            // The whole question and save-dialog sequence runs inside the invoker callback, so
            // OkAction is also called from there.
            GetInvoker().Invoke(new Action(() =>
            {
                var queryDialog = new DialogQuestion();
                queryDialog.SetupQuestion(Properties.Resources.StrPermissionDenied, string.Format(
                    Properties.Resources.StrCantUploadDocumentsPermissionDenied,
                    DocumentName), DialogQuestion.DialogQuestionEnum.YesNo);
                queryDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Err;

                // Only Yes leads to the save dialog, and OkAction receives a path only when that
                // dialog returns OK; any other answer ends without a callback.
                if (queryDialog.ShowDialog(Framework.Redline.Core.ParentWindow) == DialogResult.Yes)
                {
                    SaveFileDialog saveFileDlg = new SaveFileDialog()
                    {
                        DefaultExt = ".pdf",
                        FileName = DocumentName,
                        OverwritePrompt = true,
                        Filter = Mirilix.Properties.Resources.StrFilterPDF
                    };

                    if (saveFileDlg.ShowDialog(Framework.Redline.Core.ParentWindow) == DialogResult.OK)
                    {
                        OkAction(saveFileDlg.FileName);
                    }
                }
            }));
        }

        public void AskFollowQuestion(string pAttendeeName, Action FollowAction)
        {
            // The attendee name fills the placeholder of the follow-request text; FollowAction
            // runs synchronously and only on Yes.
            string prompt = string.Format(this.Strings.StrFollowRequestQuestion, pAttendeeName);

            var queryDialog = new DialogQuestion();
            queryDialog.SetupQuestion(this.Strings.StrFollowUser, prompt, DialogQuestion.DialogQuestionEnum.YesNo);

            if (queryDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.Yes)
            {
                FollowAction();
            }
        }

        /// <summary>
        /// Returns true when the user cancelled, not when the work succeeded. The dialog raises
        /// OnProgressProcess with itself, ProgressProcess gets a reporter, and each float it
        /// reports is written to that dialog's Progress.
        /// </summary>
        public bool ShowAddDocumentProgressDialog(Action<Action<float>> ProgressProcess)
        {
            // Cleared before showing so that a cancel from an earlier dialog cannot leak into this
            // result.
            _cancelRequested = false;
            var progressDialog = new DialogProgress()
            {
                Abortable = true,
                Message = this.Strings.StrOpeningDocumentDot3X
            };

            progressDialog.OnProgressCancel += OnCancel;
            progressDialog.OnProgressProcess += (p) =>
            {
                ProgressProcess((processProgress) => 
                    {
                        p.Progress = processProgress;
                    });
            };

            // The DialogResult is ignored; after the modal dialog closes, only the flag decides
            // the return value.
            progressDialog.ShowDialog(Revu.Application.ParentWindow);

            return _cancelRequested;
        }

        /// <summary>
        /// Sets the flag before closing the dialog with Cancel, so the flag is already true when
        /// ShowDialog returns in ShowAddDocumentProgressDialog.
        /// </summary>
        private void OnCancel(DialogProgress p)
        {
            _cancelRequested = true;
            p.DialogResult = DialogResult.Cancel;
        }

        [RequiresMainThread]
        [RequiresAsync]
        public string SessionDocumentSaveAsDialog(string pFilePath)
        {
            // Seeds the dialog from pFilePath; for example "C:\Docs\plan.pdf" gives DefaultExt
            // ".pdf", FileName "plan.pdf" and InitialDirectory "C:\Docs". Returns null when the
            // dialog is dismissed, and callers test the result with IsNullOrEmpty.
            SaveFileDialog saveFileDlg = new SaveFileDialog()
            {
                DefaultExt = Path.GetExtension(pFilePath),
                FileName = Path.GetFileName(pFilePath),
                InitialDirectory = Path.GetDirectoryName(pFilePath),
                OverwritePrompt = true,
                Filter = this.Strings.StrFilterPDF
            };

            if (saveFileDlg.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
            {
                return saveFileDlg.FileName;
            }
            return null;
        }

        [RequiresAsync]
        [WaitsForUserInput]
        [RequiresMainThread]
        public void ShowDeleteSessionFileWarning(string FileName, Action CancelAction, Func<bool> saveAsFunc)
        {
            // First step of two: any answer but Yes to the removal warning calls CancelAction and
            // nothing else.
            string question = string.Format(this.Strings.StrAreYouSureRemoveFileFromSession, FileName);

            var queryDialog = new DialogQuestion();
            queryDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warning;
            queryDialog.SetupQuestion(this.Strings.StrRemoveFileFromSession, question, DialogQuestion.DialogQuestionEnum.YesNo);
            queryDialog.FocusCancel = true;

            if (queryDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) != DialogResult.Yes)
            {
                CancelAction();
            }
            else
            {
                // The same dialog object is reconfigured for the local-copy question. Yes runs
                // saveAsFunc and calls CancelAction if it returns false, Cancel calls
                // CancelAction, and No calls nothing.
                queryDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Msg;
                question = string.Format(this.Strings.StrWouldYouLikeToSaveALocalCopy, FileName);
                queryDialog.SetupQuestion(this.Strings.StrRemoveFileFromSession, question, DialogQuestion.DialogQuestionEnum.YesNoCancel);

                var result = queryDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
                switch (result)
                {
                    case DialogResult.Yes:
                        if (!saveAsFunc())
                        {
                            CancelAction();
                        }
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        CancelAction();
                        break;
                }
            }
        }

        public bool ConfirmProjectPermissionUpgrade()
        {
            string question = string.Format(this.Strings.StrConfirmProjectPermissionUpgrade);

            var queryDialog = new DialogQuestion();
            queryDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warning;
            queryDialog.SetupQuestion(this.Strings.StrConfirmPermissionUpgrade, question, DialogQuestion.DialogQuestionEnum.YesNo);
            // Focus starts on the cancel choice; the method returns true only for Yes.
            queryDialog.FocusCancel = true;
            return queryDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.Yes ;
        }

        [WaitsForUserInput]
        [RequiresAsync]
        [RequiresMainThread]
        public Tuple<string, bool> ShowSessionDocumentRequestServerCheckinDialog(string documentPath, Action CancelAction)
        {
            Dialogs.DialogCheckInProjectFile dlgCheckIn = new Dialogs.DialogCheckInProjectFile();
            dlgCheckIn.Text = Properties.Resources.StrCheckIn;
            dlgCheckIn.ProjectFilePath = documentPath;
            // The major/minor choice is shown only when StudioClientUtil reports major/minor
            // versions enabled, but IsMajor is returned either way.
            dlgCheckIn.IsMajorMinorVisible = Mirilix.Studio.Client.StudioClientUtil.MajorMinorVersionsEnabled;
            dlgCheckIn.IsMajorText = Properties.Resources.StrMajor;
            dlgCheckIn.IsMinorText = Properties.Resources.StrMinor;

            // When the dialog is not confirmed, CancelAction is called and the tuple is still
            // returned with whatever comment and major flag the dialog holds. Callers must rely on
            // the callback, not the tuple, to detect a cancel.
            DialogResult result = dlgCheckIn.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            if (result != DialogResult.OK)
            {
                CancelAction();
            }
            return new Tuple<string, bool>(dlgCheckIn.Comment, dlgCheckIn.IsMajor);
        }

        [WaitsForUserInput]
        [RequiresMainThread]
        [RequiresAsync]
        public void ShowSessionDocumentDuplicateServerCheckinRequestDialog(string documentName)
        {
            // Information only: a single OK button, and the result is not read.
            string question = string.Format(Properties.Resources.WarnStrServerCheckinInProgress, documentName);

            var warningDialog = new DialogQuestion();
            warningDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Msg;
            warningDialog.SetupQuestion(Properties.Resources.StrInProgress, question, DialogQuestion.DialogQuestionEnum.OK);

            warningDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
        }

        [RequiresMainThread]
        [RequiresAsync]
        [WaitsForUserInput]
        public void ShowSessionDocumentServerCheckinProjectNotConnected(string documentName)
        {
            // Error-styled notice with only an OK button; nothing happens after it closes.
            string question = string.Format(Properties.Resources.ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin, documentName);

            var errorDialog = new DialogQuestion();
            errorDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Err;
            errorDialog.SetupQuestion(Properties.Resources.ErrStrCannotUpdatProjectCopy, question, DialogQuestion.DialogQuestionEnum.OK);

            errorDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
        }

        [RequiresAsync]
        [RequiresMainThread]
        [WaitsForUserInput]
        public void ShowSessionDocumentServerCheckinRequestSuccess(string documentName)
        {
            // Success notice with only an OK button; the result is ignored.
            string question = string.Format(Properties.Resources.StrServerCheckinRequestComplete, documentName);

            var successDialog = new DialogQuestion();
            successDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Msg;
            successDialog.SetupQuestion(Properties.Resources.StrRequestReceived, question, DialogQuestion.DialogQuestionEnum.OK);

            successDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
        }

        [RequiresAsync]
        [RequiresMainThread]
        [WaitsForUserInput]
        [HasAmbientContextDependencies]
        public bool ShowSaveLocalDialogs(bool pCloseFile, ISet<string> pUserSet, DradeZa.Remote.StudioRemoteDocument pRemoteDocument, Func<bool> DownloadAndOpen, Action Close)
        {
            bool dmsSession = false;

            string checkout, save;
            // save keeps the original SourceLocation for the reopen, while checkout is overwritten
            // with the checked-out path.
            checkout = save = pRemoteDocument.SourceLocation;
            Framework.View.DocumentContext _DocCtx = Framework.Redline.Core.FindDocumentContext(pRemoteDocument.Document);

            bool canceled = false;

            if (Framework.Redline.Core.DMSManager.IsADMS(checkout) || checkout == "Studio Projects")
            {
                dmsSession = true;

                string orgname = pRemoteDocument.Document.FileName;
                // A check-out that reports success but yields a null path is handled like a failed
                // one.
                if (!Framework.Redline.Core.DMSManager.CheckOut(checkout, out checkout) || (checkout == null))
                {
                    Framework.Redline.Core.DoErrorMessage(string.Format(this.Strings.StrCouldNotSaveFile, orgname));
                    
                    bool cont = true;
                    // Leaves only when a path is chosen or the user confirms losing markups;
                    // answering No to that question reopens the save dialog.
                    while (cont)
                    {
                        // Only the file name is passed, so Path.GetDirectoryName gives an empty
                        // initial directory in the save dialog.
                        string s = SessionDocumentSaveAsDialog(Path.GetFileName(orgname));
                        if (string.IsNullOrEmpty(s))
                        {
                            var sureDialog = new DialogQuestion();
                            sureDialog.SetupQuestion(this.Strings.StrMarkupsWillBeLost, this.Strings.StrCancelingSaveWillLoseSessionMarkups, DialogQuestion.DialogQuestionEnum.YesNo);
                            if (sureDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.Yes)
                            {
                                cont = false;
                                canceled = true;
                            }
                        }
                        else
                        {
                            orgname = s;
                            cont = false;
                        }
                    }

                    // checkout now holds the chosen path. Clearing dmsSession stops the
                    // close-and-reopen branch below.
                    checkout = orgname;
                    dmsSession = false;
                }
            }

            // Captured before the save and read again after it, since SessionDocumentSaveAs may
            // download the document and set it on pRemoteDocument.
            DradeZa.Document orgDoc  = pRemoteDocument.Document;
            if (!canceled)
            {
                // pCloseFile is passed as false, so closing is left to this method rather than to
                // the Close callback; the save's return value is not used.
                SessionDocumentSaveAs(checkout, false, new HashSet<string>(pUserSet), (DradeZa.Remote.StudioRemoteDocument)pRemoteDocument, DownloadAndOpen, Close);
                // Keeps the document that existed before the save; only when there was none does
                // it take the one the save may have downloaded.
                orgDoc = orgDoc ?? pRemoteDocument.Document;
            }

            DradeZa.Documents.DocumentOpenResultEnu openResultEnum;
            // With pCloseFile set, the document is closed if present and the method returns false
            // even for a DMS session.
            if (pCloseFile)
            {
                if (orgDoc != null)
                {
                    orgDoc.Documents.Close(orgDoc);
                }
            }
            else if (dmsSession)
            {
                orgDoc.Documents.Close(orgDoc);
                // Reopens from the original source location, not the check-out path; the open
                // result is not inspected.
                Framework.Redline.Core.DMSManager.Open(save, true, false, out openResultEnum);

                return true;
            }

            return false;
        }

        [WaitsForUserInput]
        [HasAmbientContextDependencies]
        [RequiresMainThread]
        [RequiresAsync]
        public bool SessionDocumentSaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet, DradeZa.Remote.StudioRemoteDocument pDocument, Func<bool> DownloadAndOpen, Action Close)
        {
            // ** NOTE BWW-21768: protected methods locked because async/await may move within a lock or other race **
            DradeZa.Remote.StudioRemoteDocument bwwLock1 = null, bwwLock2 = null;
            try
            {
                // When the document is not open yet, the download is retried every 100 ms, pumping
                // messages in between, until a document appears or a download reports failure
                // while no download of it is running.
                if (pDocument.Document == null)
                {
                    bool downloaded = DownloadAndOpen();
                    DradeZa.Document doc = null;
                    //BWW-21768
                    lock(bwwLock1 = pDocument)
                    {
                        doc = pDocument.Document;
                    }
                    // For example, if DownloadAndOpen returns false and the status is not
                    // Downloading, the loop stops with doc null and the method returns false.
                    // Between tries, DoEvents pumps pending window messages.
                    while (doc == null && (downloaded || pDocument.TransferStatus == DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Downloading))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                        downloaded = DownloadAndOpen();
                        //BWW-21768
                        lock (bwwLock2 = pDocument)
                        {
                            doc = pDocument.Document;
                        }
                    }
                }
                // Pumps window messages once more through the main-thread invoker before saving.
                GetInvoker().Invoke(new Action(() => System.Windows.Forms.Application.DoEvents()));

                var doxCtx = Framework.Redline.Core.FindDocumentContext(pDocument.Document);

                bool canceled = false;
                DradeZa.Document doc2 = pDocument.Document;
                if (doc2 != null)
                {
                    // Uses a copy of the user set, the save mode from preferences, and the canvas
                    // progress ID, or -1 when no document context exists. Each failure shows an
                    // error and asks for a new path, and the next pass retries with it.
                    while (!canceled && !pDocument.Document.SaveAs(pFilePath, new HashSet<string>(pUserSet), DradeZa.APreferences.Keg.DocumentSaveMode, doxCtx != null ? doxCtx.DocumentCanvas.ProgressID : -1))
                    {
                        DoErrorMessage(string.Format(this.Strings.StrCouldNotSaveFile, pFilePath));

                        bool cont = true;
                        while (cont)
                        {
                            // The prompt is seeded with the path that just failed, so it opens in
                            // that folder with that name.
                            string s = SessionDocumentSaveAsDialog(pFilePath);
                            if (string.IsNullOrEmpty(s))
                            {
                                var sureDialog = new DialogQuestion();
                                sureDialog.SetupQuestion(this.Strings.StrMarkupsWillBeLost, this.Strings.StrCancelingSaveWillLoseSessionMarkups, DialogQuestion.DialogQuestionEnum.YesNo);
                                if (sureDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.Yes)
                                {
                                    cont = false;
                                    canceled = true;
                                }
                            }
                            else
                            {
                                pFilePath = s;
                                cont = false;
                            }
                        }
                    }

                    if (pCloseFile)
                    {
                        // Closes the document captured before the save loop, then runs the
                        // caller's Close callback.
                        doc2.Documents.Close(doc2, false);
                        Close();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
                DoErrorMessage(ex.ToString());
            }

            return false;
        }

        [RequiresMainThread]
        [WaitsForUserInput]
        [HasAmbientContextDependencies]
        public void ShowSessionDocumentUploadPermissionDeniedDialog(bool pHasSaveAsPermission, string pSessionDocName, Action<string> pSaveAction)
        {
            // With save-as permission, Yes opens the save dialog and pSaveAction gets the path on
            // OK, while No resets the active annotation. Without permission, the annotation is
            // reset and an error is shown. A Yes followed by a cancelled save dialog resets
            // nothing.
            if (pHasSaveAsPermission)
            {
                var warningDialog = new DialogQuestion();
                warningDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Err;
                warningDialog.SetupQuestion(this.Strings.StrPermissionDenied, string.Format(this.Strings.StrMarkupUploadPermissionDenied, pSessionDocName), DialogQuestion.DialogQuestionEnum.YesNo);

                if (warningDialog.ShowDialog(Framework.Redline.Core.ParentWindow) == DialogResult.Yes)
                {
                    SaveFileDialog saveFileDlg = new SaveFileDialog()
                    {
                        DefaultExt = ".pdf",
                        FileName = pSessionDocName,
                        OverwritePrompt = true,
                        Filter = this.Strings.StrFilterPDF
                    };

                    if (saveFileDlg.ShowDialog(Framework.Redline.Core.ParentWindow) == DialogResult.OK)
                    {
                        pSaveAction(saveFileDlg.FileName);
                    }
                }
                else
                {
                    Framework.Redline.Core.ResetActiveAnnotation();
                }
            }
            else
            {
                Framework.Redline.Core.ResetActiveAnnotation();
                DoErrorMessage(this.Strings.StrMarkupUploadPermissionDeniedNoSave);
            }
        }

        public void DoMessage(string message)
        {
            Framework.Redline.Core.DoMessage(message);
        }

        public void DoErrorMessage(string message)
        {
            Framework.Redline.Core.DoErrorMessage(message);
        }

        [RequiresMainThread]
        [WaitsForUserInput]
        public void DoBroadcastMessage(string message)
        {
            var informationDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, message);
            // The title is the brand's short company name followed by the Studio resource string.
            informationDialog.Text = Mirilix.Utilities.Brand.BrandManager.CompanyNameShort + " " + Properties.Resources.StrStudio;
            informationDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
        }

        public bool ShowConnectingDialog(Action ConnectAction, Action CancelConnectAction)
        {
            // ConnectAction runs under a cancellable progress dialog. Only a Cancel result calls
            // CancelConnectAction and returns false; any other result counts as connected.
            DialogResult cancel = Dialogs.DialogStudioProgress.RunProgress(this.Strings.StrStudioProgressConnecting, true, () =>
            {
                ConnectAction();
            }, 2000);
            if (cancel == DialogResult.Cancel)
            {
                CancelConnectAction();
                return false;
            }

            return true;
        }
    }
}
