using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Downloads the file only when a local copy is needed.
    /// </summary>
    public interface IOpenFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }
}
