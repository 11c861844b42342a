/*
 * Asks the user for proxy credentials through a modal dialog, and lets concurrent callers share
 * one pending prompt. GetProxyCredentials, under a semaphore, starts ShowCredentialsDialog on the
 * thread pool only when no prompt is running, and every caller awaits that same task. The dialog
 * waits for application initialization, is shown through the framework invoker, and a second
 * semaphore signals back when it closes.
 */
using System.Net;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Localization;

using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public class RevuProxyCredentialsProvider : IProxyCredentialsProvider
    {
        #region ~~~~~~~~~~| Fields |~~~~~~~~~~~~~
        private Task<NetworkCredential> _getProxyCredentials;
        private readonly SemaphoreSlim _sync = new SemaphoreSlim(1);
        #endregion ~~~~~~~~~~~~~~~~~~~~~~~~~~~~


        #region ~~~~~~~~~~| Public Methods |~~~~~~~~
        public async Task<ICredentials> GetProxyCredentials()
        {
            Task<NetworkCredential> getCredentials = null;
            await _sync.WaitAsync();
            try
            {
                // A completed task is never reused, so the first call after a prompt finishes
                // shows the dialog again instead of returning the earlier answer.
                if (_getProxyCredentials == null || _getProxyCredentials.IsCompleted)
                    _getProxyCredentials = Task.Run(ShowCredentialsDialog);
                getCredentials = _getProxyCredentials;
            }
            finally
            {
                _sync.Release();
            }
            // Awaited outside the lock so that other callers can join the same pending prompt
            // while this one waits.
            return (await getCredentials);
        }
        #endregion ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~

        #region ~~~~~~~~~| Private Methods |~~~~~~~~
        private async Task<NetworkCredential> ShowCredentialsDialog()
        {
            var credentials = new NetworkCredential();

            // Starts at zero, so the WaitAsync below blocks until the dialog callback calls
            // Release.
            var sync = new SemaphoreSlim(0);
            await RevuApplication.Initialized;

            Redline.Core.GetInvoker().BeginInvoke(() =>
            {
                var box = new GetCredentialsBox
                {
                    DataContext = credentials,
                    Title = CoreLoc.Translated.StrProxyAuthenticationRequired
                };

                var result = box.ShowDialog(Redline.Core.ParentWindow);
                // ShowDialog returns a nullable bool, and anything but true, such as cancel or
                // closing the window, makes the result null.
                credentials = (result == true) ? credentials : null;
                sync.Release();
            });

            await sync.WaitAsync();

            return credentials;
        }
        #endregion ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
    }
}
