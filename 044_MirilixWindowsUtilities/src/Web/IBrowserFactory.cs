using System;
using System.Net;
using Mirilix.Fonts;
using Mirilix.Types.Core.Interfaces;
using JetBrains.Annotations;

namespace Mirilix.Windows.Utilities.Web
{
    /// <summary>
    /// Factory pattern for constructing a browser
    /// </summary>
    public interface IBrowserFactory
    {
        /// <summary>
        /// Creates an embedded browser using the specified url. Once the browser instance has been disposed, it will no longer be usable.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="provideDownloadEvents">Download events available and separate process is created to handle the downloads</param>
        /// <param name="enableRevuEvents">Browser instance  enables Revu-specific javascript events</param>
        /// <param name="funcGetCredentials">Provides credentials for network authentication</param>
        /// <param name="progress">This can be used by the Revu web browser to provide a cancel button.</param>
        /// <exception cref="ArgumentException">
        /// Browser for windows can only be used once. Please make sure you do not dispose of the browser.
        /// </exception>
        [NotNull]
        IWebBrowser Create(string url, bool provideDownloadEvents, bool enableRevuEvents, Func<NetworkCredential> funcGetCredentials, Func<IProgressNoUIViewModel> progress);

        /// <summary>
        /// Creates the browser that would be used in the main window.
        /// </summary>
        [NotNull]
        object CreateWpf();

        /// <summary>
        /// Sets up the <see cref="IBrowserFactory"/> for later use to create browser instances. This needs to be called before calling <see cref="Create"/>
        /// and before a disposed browser instance tries to reinitialize itself.
        /// 
        /// Currently, this method needs to be called from the main UI thread; otherwise, the browser will crash with access violations. It may be possible
        /// but not tested that this method can be called from a different thread (after blocking with Wait() or ContinueWith). I have not tried this out with the System.Threading.Tasks.Task class
        /// but it will probably work. I was worried about the initialization taking place on a thread pool and that causing more problems.
        /// 
        /// Right now, the browser doesn't support async/await calls. This method blocks until initialization is completed. Once the initialization has been completed, then
        /// a browser instance can be created using <see cref="IBrowserFactory.Create"/>
        /// </summary>
        /// <param name="pathCefDirectory">Path to the .dll and directory structure of the chromium embedded framework's binaries for windows.</param>
        /// <param name="pathLogFile">Log file where chromium logging information will be outputted. Potentially will help when debugging crashes and/or versioning problems with the chromium binaries.</param>
        /// <param name="factorySettings">Optional setting.</param>
        void Initialize(string pathCefDirectory, string pathLogFile, [CanBeNull] BrowserFactorySettings factorySettings);
    }
}
