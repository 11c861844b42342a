/*
 * Check-in workflow as separate steps, with each prompt paired with a ThrowIf method; Comment and
 * its prompt flag are read-only.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckinWorkflowService
    {
        string Comment { get; }
        bool EnablePromptForComment { get; }

        void ThrowIfNotReady();
        void PromptToSave();
        void ThrowIfCanceledSave();
        void PromptForComment();
        void ThrowIfCanceledComment();
        void PerformCheckin();
    }
}
