/*
 * Offline-edit workflow: readiness check, conflict prompt with its paired ThrowIf check, then the
 * edit.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IEditOfflineWorkflowService
    {
        void ThrowIfNotReady();
        void PromptUserOfPotentialConflicts();
        void ThrowIfPotentialConflictsCanceled();
        void PerformOfflineEdit();
    }
}
