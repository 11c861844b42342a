/*
 * Names the actions on a project file, such as opening, checking out or in, and syncing.
 */
namespace Mirilix.Core.Application.ViewModels.Studio {
    public enum ProjectFileAction {
        Open,
        Checkout,
        Checkin,
        UndoCheckout,
        RevertChanges,
        OpenProjectCopy,
        EditOffline,
        ReplaceFile,
        SyncFile,
        OpenRevision,
        RefreshDms
    }
}
