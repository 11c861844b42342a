/*
 * Undo-checkout workflow; the prompt and the undo both take a revoke-checkout flag.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IUndoCheckoutWorkflowService
    {
        void PromptToDiscardChanges(bool pRevokeCheckout);
        void ThrowIfDiscardChangesCanceled();
        void PerformUndoCheckout(bool pRevokeCheckout);
    }
}
