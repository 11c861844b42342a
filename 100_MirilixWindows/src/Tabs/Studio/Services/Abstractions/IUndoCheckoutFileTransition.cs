/*
 * Adds to the file transition an undo of the checkout of the file a project file token identifies.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    public interface IUndoCheckoutFileTransition : IFileTransition
    {
        void UndoCheckout(IProjectFileToken pToken);
    }
}
