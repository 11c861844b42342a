namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the Checkout workflow process.
    /// </summary>
    public interface ICheckoutWorkflowService
    {
        /// <summary>
        /// Throws if not ready for checkout.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Prompts to save the project file.
        /// </summary>
        void PromptToSave();

        /// <summary>
        /// Throws if prompt to save was canceled.
        /// </summary>
        void ThrowIfPromptToSaveCanceled();

        /// <summary>
        /// Performs the checkout.
        /// </summary>
        void PerformCheckout();
    }
}
