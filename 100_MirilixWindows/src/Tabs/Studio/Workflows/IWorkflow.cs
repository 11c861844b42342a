/*
 * Single Execute entry point that every workflow interface here extends.
 */
namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IWorkflow
    {
        void Execute();
    }
}
