/*
 * Project-copy open workflow with a readiness check and the open.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IOpenProjectCopyFileWorkflow : IWorkflow
    {
        void ThrowIfNotReady();
        void PerformOpenProjectCopy();
    }
}
