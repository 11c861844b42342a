/*
 * Adds to the file transition a download-if-needed step for the file a project file token
 * identifies.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IOpenFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }
}
