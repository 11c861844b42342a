/*
 * Same download-if-needed step as the open-file transition, declared as its own type for the
 * project-copy open.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IOpenProjectCopyFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }
}
