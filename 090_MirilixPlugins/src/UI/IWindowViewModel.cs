using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Plugins.UI
{
    /// <summary>
    /// View model that has its own window with a title, an icon, an open state and a result.
    /// </summary>
    public interface IWindowViewModel : IViewModel
    {
        string Title
        {
            get;
        }

        string Icon
        {
            get;
        }

        bool IsOpen
        {
            get;
        }

        BBDialogResult Result
        {
            get;
        }

        /// <summary>
        /// Clears the previous result so the view model can be shown again.
        /// </summary>
        void ResetResult();

        /// <summary>
        /// Occurs whenever the view model is requested to close.
        /// </summary>
        event EventHandler<RequestedCloseEventArgs> RequestedClose;

        /// <summary>
        /// Requests the window manager to close the given view model.
        /// </summary>
        /// <param name="pResult">Optional dialog return value</param>
        void RequestClose(BBDialogResult pResult);

        void OnWindowOpened();
        /// <summary>
        /// Setting Cancel on the arguments keeps the window open.
        /// </summary>
        void OnWindowClosing(CancelEventArgs e);
        void OnWindowClosed();
    }
}
