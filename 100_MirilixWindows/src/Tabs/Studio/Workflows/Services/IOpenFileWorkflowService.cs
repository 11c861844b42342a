namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the OpenFile workflow process.
    /// </summary>
    public interface IOpenFileWorkflowService
    {
        /// <summary>
        /// Throws if not ready for open.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Performs the open.
        /// </summary>
        void PerformOpen();
    }
}
