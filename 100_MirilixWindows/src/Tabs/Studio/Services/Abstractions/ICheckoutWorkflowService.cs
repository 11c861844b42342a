/*
 * Checkout workflow steps: readiness check, save prompt with its cancel check, then checkout.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckoutWorkflowService
    {
        void ThrowIfNotReady();
        void PromptToSave();
        void ThrowIfPromptToSaveCanceled();
        void PerformCheckout();
    }
}
