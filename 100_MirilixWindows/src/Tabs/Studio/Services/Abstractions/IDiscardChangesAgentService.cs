/*
 * Discard step contract with a single parameterless call that refreshes the active document.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IDiscardChangesAgentService
    {
        void UpdateActiveDocument();
    }
}
