using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.UI.Dialogs;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Browser abstraction. It is IDisposable, so the owner must dispose it. Cleanup is a separate
    /// call.
    /// </summary>
    public interface IWebBrowser : IDisposable
    {
        /// <summary>
        ///     The browser's address bar text.  If you are binding this to a XAML TextBox
        ///     you can combine it with the Address.Loaded event to select all the text as
        ///     the address bar gains focus (to allow you to easily enter a new address)
        ///     You can also listen to DocumentTitleChanged for the actual document title.
        /// </summary>
        /// <example>
        ///     private void AddressTextBox_Loaded(object sender, RoutedEventArgs e)
        ///     {
        ///        AddressTextBox.SelectAll();
        ///        AddressTextBox.Focus();
        ///     }
        /// </example>
        string Address { get; }

        /// <summary>
        /// Gets the alt-text of the current link under mouse cursor.
        /// </summary>
        string TooltipText { get; }

        /// <summary>
        /// Whether the CEF has any session history in the "back" direction
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Whether the CEF has any session history in the "forward" direction
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        ///     Command to tell the browser to navigate forwards one step in the travel history (back/forward list)
        /// </summary>
        void GoForward();

        /// <summary>
        ///     Command to tell the browser to navigate backwards one step in the travel history (back/forward list)
        /// </summary>
        void GoBack();

        /// <summary>
        ///     Command to tell the browser to navigate to the following URL
        /// </summary>
        void GoTo(string url);

        /// <summary>
        ///     Command to tell the browser to navigate to the following URL with given POST data and MIME content type
        /// </summary>
        void GoTo(string url, byte[] postData, string contentType);

        /// <summary>
        /// Command to tell the browser to reload the currently loaded page from the cache, not the network
        /// </summary>
        void ReloadPage();

        /// <summary>
        ///     Command to tell the browser to stop aborts loading the current page
        /// </summary>
        void Stop();

        /// <summary>
        ///     Use this to manually bring up the printer dialog and print the current document
        ///     You can also call javascript: window.print() from script when on a page
        /// </summary>
        void ShowPrintDialog();

        /// <summary>
        ///     Cancel find on page, if searching
        /// </summary>
        void StopFindingOnPage();

        /// <summary>
        ///     Find text on current page, searching for previous instance
        /// </summary>
        /// <param name="text">Search text (must be non-empty and non-null)</param>
        /// <param name="matchCase">Whether match case</param>
        void FindOnPagePrev(string text, bool matchCase);

        /// <summary>
        ///     Find text on current page, searching for next instance
        /// </summary>
        /// <param name="text">Search text (must be non-empty and non-null)</param>
        /// <param name="matchCase">Whether match case</param>
        void FindOnPageNext(string text, bool matchCase);

        /// <summary>
        ///     The browser's title as set by the current web page via the title html tag
        /// </summary>
        string Title { get; }

        /// <summary>
        ///     Whether the browser is currently in the process of loading a web resource
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Register a callback-based Revu event
        /// </summary>
        /// <param name="key">Event name</param>
        /// <param name="callback">Event callback</param>
        void RegisterRevuEvent(string key, Action callback);

        /// <summary>
        /// Register a callback-based Revu event
        /// </summary>
        /// <param name="key">Event name</param>
        /// <param name="callback">Event callback with single string payload</param>
        void RegisterRevuEvent(string key, Action<string> callback);

        /// <summary>
        /// Starts initialization that is not tied to the UI thread.
        /// </summary>
        void DoBackgroundInitialize();

        /// <summary>
        /// Cleanup is declared separately from Dispose. Call it when teardown needs this explicit
        /// step.
        /// </summary>
        void Cleanup();

        /// <summary>
        ///     Fires when the user navigates to a new URL
        /// </summary>
        event EventHandler URLChanged;

        /// <summary>
        ///     Fires when the browser's title is changed
        /// </summary>
        event EventHandler DocumentTitleChanged;

        /// <summary>
        ///     Fires when the browser's isLoading state changes (starts loading, or finishes loading)
        /// </summary>
        event EventHandler PageLoadingStateChanged;

        /// <summary>
        ///     Fires when user hits ESC while browser has focus
        /// </summary>
        event Action OnEscapeKeyPressed;

        /// <summary>
        /// Fired when a download is complete.
        /// </summary>
        event EventHandler<DownloadRequest> OnDownloadComplete;

        /// <summary>
        /// Notifies that a context menu is about to get shown and allows listeners to know
        /// the location in the browser where the mouse pointer is currently at.
        /// </summary>
        event EventHandler<BrowserContextMenuParameters> OnContextMenuRequested;
    }
}
