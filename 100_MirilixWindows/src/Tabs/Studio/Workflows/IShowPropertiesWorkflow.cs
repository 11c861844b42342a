/*
 * Show-properties workflow with a readiness check and the display step.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IShowPropertiesWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PerformShowProperties();
    }
}
