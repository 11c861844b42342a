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
        /// <summary>
        /// With a progress view model, the download's progress is shown there and its Cancel stops the download.
        /// </summary>
        void DownloadIfNecessary(IProjectFileToken pToken, Mirilix.Revu.ViewModel.Core.Interfaces.IProgressViewModel pProgressViewModel = null);
    }
}
