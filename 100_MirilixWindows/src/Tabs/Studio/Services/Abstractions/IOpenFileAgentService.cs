/*
 * Open step contract: a parameterless download-if-necessary call and an active-document refresh.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IOpenFileAgentService
    {
        void DownloadIfNecessary();
        void UpdateActiveDocument();
    }
}
