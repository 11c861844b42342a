/*
 * Project-copy open workflow: a readiness check, then the open itself.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IOpenProjectCopyFileWorkflowService
    {
        void ThrowIfNotReady();
        void PerformOpenProjectCopy();
    }
}
