/*
 * Sync step contract whose two calls take an IProjectFileToken rather than a ProjectFile. The
 * alias binds that name to the client library's type, and inside the namespace it takes precedence
 * over any same-named type from the imported namespaces.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface ISyncAgentService
    {
        void DownloadIfNecessary(IProjectFileToken targetFileToken);

        void UpdateActiveDocument(IProjectFileToken targetFileToken);
    }
}
