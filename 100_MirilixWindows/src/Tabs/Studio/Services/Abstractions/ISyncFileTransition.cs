using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    /// <summary>
    /// Downloads if necessary during a sync.
    /// </summary>
    public interface ISyncFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }
}
