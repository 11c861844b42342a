/*
 * Check-in steps: a readiness check, a save prompt and auto-save of given documents, and a comment
 * prompt, each prompt with its cancel check, plus the check-in itself.
 */
using DradeZa;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface ICheckinWorkflow : IWorkflow
    {
        string Comment { get; }
        bool EnablePromptForComment { get; }
        void ThrowIfNotReady();
        void PromptToSave();
        void ThrowIfCanceledSave();
        void AutoSave(IEnumerable<Document> documents);
        void PromptForComment();
        void ThrowIfCanceledComment();
        void PerformCheckin();
    }
}
