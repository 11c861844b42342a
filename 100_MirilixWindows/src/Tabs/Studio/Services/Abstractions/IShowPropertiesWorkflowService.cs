/*
 * Properties workflow: a readiness check, then the properties display.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IShowPropertiesWorkflowService
    {
        void ThrowIfNotReady();
        void PerformShowProperties();
    }
}
