/*
 * Contract for the client's dialogs: messages, warnings, progress, save-as, connect and check-in
 * prompts. Many take an Action or a Func<bool> for the follow-up work, so the caller supplies what
 * runs next. Members marked RequiresAsync are synchronous as declared.
 */
using System;
using PDF = DradeZa;

namespace Mirilix.Studio.Client
{
    public interface IStudioDialogs
    {
        void DoMessage(string message);
        void DoErrorMessage(string message);
        void DoBroadcastMessage(string message);
        bool ShowLeaveSessionPendingActivityWarning();
        void ShowUploadDocumentPermissionDeniedSaveAs(string DocumentName, Action<string> OkAction);
        void AskFollowQuestion(string pAttendeeName, Action FollowAction); //since this string is a user value it should be passed as a parameter
        /// <summary>
        /// The progress work passed in receives an Action&lt;float&gt; through which it reports
        /// progress to the dialog.
        /// </summary>
        bool ShowAddDocumentProgressDialog(Action<Action<float>> ProgressProcess);
        [RequiresAsync]
        string SessionDocumentSaveAsDialog(string pFilePath);
        [RequiresAsync]
        void ShowDeleteSessionFileWarning(string message, Action CancelAction, Func<bool> saveAsFunc);
        bool ConfirmProjectPermissionUpgrade();
        [RequiresAsync]
        bool ShowSaveLocalDialogs(bool pCloseFile, System.Collections.Generic.ISet<string> pUserSet, PDF.Remote.StudioRemoteDocument pRemoteDocument, Func<bool> DownloadAndOpen, Action Close);
        [RequiresAsync]
        bool SessionDocumentSaveAs(string pFilePath, bool pCloseFile, System.Collections.Generic.ISet<string> pUserSet, PDF.Remote.StudioRemoteDocument pDocument, Func<bool> DownloadAndOpen, Action Close);
        [RequiresAsync]
        void ShowSessionDocumentUploadPermissionDeniedDialog(bool pHasSaveAsPermission, string pSessionDocName, Action<string> pSaveAction);
        [RequiresAsync]
        bool ShowConnectingDialog(Action ConnectAction, Action CancelConnectAction);
        /// <summary>
        /// Returns two values at once as a Tuple of a string and a bool.
        /// </summary>
        Tuple<string, bool> ShowSessionDocumentRequestServerCheckinDialog(string documentPath, Action CancelAction);
        void ShowSessionDocumentDuplicateServerCheckinRequestDialog(string documentName);
        void ShowSessionDocumentServerCheckinProjectNotConnected(string documentName);
        void ShowSessionDocumentServerCheckinRequestSuccess(string documentName);
    }
}
