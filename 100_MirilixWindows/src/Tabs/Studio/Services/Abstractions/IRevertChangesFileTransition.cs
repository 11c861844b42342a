using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Downloads if necessary when reverting changes.
    /// </summary>
    public interface IRevertChangesFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }
}
