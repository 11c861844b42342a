/*
 * Open-file workflow with a readiness check and the open.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IOpenFileWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PerformOpen();
    }
}
