/*
 * Base of the file transition interfaces: each of them inherits this single method taking a
 * project file token.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IFileTransition
    {
        void UpdateActiveDocument(IProjectFileToken pToken);
    }
}
