/*
 * Six confirmation prompts; every one but the revoke-checkout prompt has a paired ThrowIf method
 * that reports its cancel.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IRevuReminderService
    {
        /// <summary>
        /// This prompt alone has no paired ThrowIf cancel check.
        /// </summary>
        void RevokeCheckoutPrompt();
        void UndoCheckoutPrompt();
        void ThrowIfUndoCheckoutPromptCanceled();
        void PotentialConflictsPrompt();
        void ThrowIfPotentialConflictsPromptCanceled();
        void RevertChangesPrompt();
        void ThrowIfRevertChangesPromptCanceled();
        void DiscardChangesPrompt();
        void ThrowIfDiscardChangesPromptCanceled();
        void ReplaceFilePrompt();
        void ThrowIfReplaceFilePromptCanceled();
    }
}
