/*
 * Adds to the file transition an offline edit of the file that a project file token identifies.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IEditOfflineFileTransition : IFileTransition
    {
        void EditOffline(IProjectFileToken pToken);
    }
}
