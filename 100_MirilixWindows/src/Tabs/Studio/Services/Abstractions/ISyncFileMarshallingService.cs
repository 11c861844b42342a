/*
 * Updates the project copy reference for a file token; the alias binds IProjectFileToken to the
 * client library's type ahead of the imported namespaces.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface ISyncFileMarshallingService
    {
        void UpdateProjectCopyFileReference(IProjectFileToken targetFileToken);
    }
}
