namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the ShowProperties workflow process.
    /// </summary>
    public interface IShowPropertiesWorkflowService
    {
        /// <summary>
        /// Throws if not ready.
        /// </summary>
        void ThrowIfNotReady();
      
        /// <summary>
        /// Performs the show properties.
        /// </summary>
        void PerformShowProperties();
    }
}
