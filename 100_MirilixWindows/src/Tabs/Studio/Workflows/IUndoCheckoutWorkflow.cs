/*
 * Undo-checkout steps. Validation, the discard prompt and the undo each take the same
 * pRevokeCheckout flag, while the cancel check takes none.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IUndoCheckoutWorkflow : IWorkflow
    {
        bool ValidateCheckout(bool pRevokeCheckout);

        void PromptToDiscardChanges(bool pRevokeCheckout);

        void ThrowIfDiscardChangesCanceled();

        void PerformUndoCheckout(bool pRevokeCheckout);
    }
}
