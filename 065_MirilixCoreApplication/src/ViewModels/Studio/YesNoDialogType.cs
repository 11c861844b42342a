/*
 * Names the kinds of yes/no prompt that ShowMessageBox, PresentYesNoDialog and
 * PresentAlertViewYesNoAsync take, so each prompt keeps its own show-again choice.
 */
namespace Mirilix.Core.Application.ViewModels.Studio {
    public enum YesNoDialogType {
        /// <summary>
        /// The default for ShowMessageBox, used when a prompt needs no kind of its own.
        /// </summary>
        None,
        SignInOffline,
        DeleteDocument,
        DismissAlert,
        PendingUploadFailed,
        LeaveSessionWhileUploading,
        FollowRequest,
        DeleteProject,
        RemoveProjectFromList,
        OpenProjectsInSplitView,
        CloseRelatedDocsForProjectDashboard,
        MarkupOnDeletedDocument,
        DeletedDocumentWithModifiedMarkups,
        InactiveSessionRenew,
        SignOutCancelUploads,
        OverwriteProjectFile,
        EditDocumentsOffline
    }
}
