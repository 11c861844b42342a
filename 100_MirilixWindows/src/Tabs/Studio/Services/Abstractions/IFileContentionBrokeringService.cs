/*
 * Eight per-file notification hooks, one each for check-in, check-out, undo check-out, discard,
 * conflict, close, delete and rename; each takes a ProjectFile and returns nothing, so advising
 * cannot veto the event.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using Models;

    public interface IFileContentionBrokeringService
    {
        void AdviseOnCheckIn(ProjectFile targetFile);

        void AdviseOnCheckOut(ProjectFile targetFile);

        void AdviseOnUndoCheckOut(ProjectFile targetFile);

        void AdviseOnDiscardChanges(ProjectFile targetFile);

        void AdviseOnConflict(ProjectFile targetFile);

        void AdviseOnClose(ProjectFile targetFile);

        void AdviseOnDeleted(ProjectFile targetFile);

        void AdviseOnRenamed(ProjectFile targetFile);
    }
}
