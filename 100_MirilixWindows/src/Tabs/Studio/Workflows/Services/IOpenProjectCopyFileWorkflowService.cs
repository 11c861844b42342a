namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the OpenProjectCopyFile process.
    /// </summary>
    public interface IOpenProjectCopyFileWorkflowService
    {
        /// <summary>
        /// Throws if not ready for open.
        /// </summary>
        void ThrowIfNotReady();

        /// <summary>
        /// Performs the open.
        /// </summary>
        void PerformOpenProjectCopy();
    }
}
