/*
 * Names the status icon a project file cell shows; None means no icon.
 */
namespace Mirilix.Core.Application.ViewModels.Studio {
    public enum ProjectFileCellIconType {
        None,
        Checked,
        Locked,
        CheckedOutByOtherUser,
        Session,
        RogueEdit,
        Conflict
    }
}
