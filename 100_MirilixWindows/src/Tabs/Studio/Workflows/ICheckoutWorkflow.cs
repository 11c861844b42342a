/*
 * Checkout steps: a readiness check, a save prompt with its cancel check, and the checkout.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface ICheckoutWorkflow : IWorkflow
    {
        void ThrowIfNotReady();

        void PromptToSave();
        void ThrowIfPromptToSaveCanceled();
        void PerformCheckout();
    }
}
