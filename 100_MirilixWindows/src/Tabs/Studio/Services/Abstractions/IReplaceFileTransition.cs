/*
 * Adds a prompt for a replacement file and its paired cancel check, both keyed by a project file
 * token.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IReplaceFileTransition : IFileTransition
    {
        void PromptUserToSpecifyFile(IProjectFileToken pToken);
        void ThrowIfPromptUserToSpecifyFileCanceled(IProjectFileToken pToken);
    }
}
