namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the ShowVersionHistory workflow process.
    /// </summary>
    public interface IShowVersionHistoryWorkflowService
    {
        /// <summary>
        /// Throws if not ready.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Performs the show version history.
        /// </summary>
        void PerformShowVersionHistory();
    }
}
