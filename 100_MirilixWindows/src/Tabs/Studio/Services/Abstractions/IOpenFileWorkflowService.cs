/*
 * Open workflow: a readiness check, then the open itself.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IOpenFileWorkflowService
    {
        void ThrowIfNotReady();
        void PerformOpen();
    }
}
