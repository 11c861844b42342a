/*
 * Declares a single parameterless Execute method, so every workflow is started through the same
 * call.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows.Abstractions
{
    public interface IWorkflow
    {
        void Execute();
    }
}
