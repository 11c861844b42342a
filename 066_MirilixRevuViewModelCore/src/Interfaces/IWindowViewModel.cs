/*
 * Defines a popup window view model's lifecycle: title, icon, open state and dialog result,
 * RequestClose taking the result to close with and the RequestedClose event, and hooks for the
 * window being opened, closing with a cancellable argument, and closed.
 */
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Interface for all ViewModels used by PopupWindows
    /// </summary>
    public interface IWindowViewModel : IViewModel
    {
        string Title { get; }
        string Icon { get; }
        bool IsOpen { get; }
        BBDialogResult Result { get; }

        void ResetResult();
        event System.EventHandler<RequestedCloseEventArgs> RequestedClose;
        void RequestClose(BBDialogResult pResult);

        void OnWindowOpened();
        void OnWindowClosing(CancelEventArgs e);
        void OnWindowClosed();
    }
}
