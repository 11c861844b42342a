namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the UndoCheckout workflow process.
    /// </summary>
    public interface IUndoCheckoutWorkflowService
    {
        /// <summary>
        /// Validates the checkout status.
        /// </summary>
        /// <param name="pRevokeCheckout">True to check for others being checked out as well.</param>
        bool ValidateCheckout( bool pRevokeCheckout );

        /// <summary>
        /// Prompts the user to discard the changes.
        /// </summary>
        /// <param name="pRevokeCheckout">True to indicate this would revoke the checkout as well.</param>
        void PromptToDiscardChanges( bool pRevokeCheckout );

        /// <summary>
        /// Throws if discard changes was canceled.
        /// </summary>
        void ThrowIfDiscardChangesCanceled();

        /// <summary>
        /// Performs the undo checkout.
        /// </summary>
        /// <param name="pRevokeCheckout">True to cancel all checkouts.</param>
        void PerformUndoCheckout( bool pRevokeCheckout );
    }
}
