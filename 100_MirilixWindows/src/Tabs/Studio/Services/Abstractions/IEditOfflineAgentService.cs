/*
 * Offline-edit step contract of two parameterless void calls, Prepare and UpdateActiveDocument.
 */
namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IEditOfflineAgentService
    {
        void Prepare();
        void UpdateActiveDocument();
    }
}
