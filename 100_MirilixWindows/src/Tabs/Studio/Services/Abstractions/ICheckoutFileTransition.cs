/*
 * Adds to the file transition a checkout of the file that a project file token identifies.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface ICheckoutFileTransition : IFileTransition
    {
        void Checkout(IProjectFileToken pToken);
    }
}
