using System;
using Mirilix.Fonts;
using JetBrains.Annotations;

namespace Mirilix.Windows.Utilities.Web
{
	/// <summary>
	/// Abstract wrapper since it is probable we will be switching to a browser control
	/// such as Awesomium or Chrominium. These are not free software so it is better if we
	/// make it as easy as possible to switch away from IE.
	/// </summary>
	public interface IWebBrowser : IDisposable
	{
		/// <summary>
		/// This is read-only. Navigation happens through GoTo, GoBack and GoForward, not by setting
		/// the address.
		/// </summary>
		string Address {
			get;
		}

		string TooltipText {
			get;
		}

		/// <summary>
		/// Check these before calling GoBack or GoForward, because history may be empty.
		/// </summary>
		bool CanGoBack { get; }
		bool CanGoForward { get; }

		/// <summary>
		/// Navigation methods only start a request. Loading progress is reported through IsLoading
		/// and PageLoadingStateChanged.
		/// </summary>
		void GoForward();
		void GoBack();

		/// <summary>
		/// Navigates to the specified URL.
		/// </summary>
		void GoTo( string url );

		/// <summary>
		/// Navigates the web browser control to the specified  URL and posts data to the server.
		/// </summary>
		void GoTo( string url, byte[] postData, string contentType );

		/// <summary>
		/// Refreshes the current page.
		/// </summary>
		void ReloadPage();

		/// <summary>
		/// Discontinues any pending navigation.
		/// </summary>
		void Stop();

        /// <summary>
        /// Shows the print dialog
        /// </summary>
        void ShowPrintDialog();

        /// <summary>
        /// Stops the finding on page, supressing highlight
        /// </summary>
        void StopFindingOnPage();

        /// <summary>
        /// Request search for the previous occurance
        /// </summary>
        /// <param name="text">Text to look for</param>
        /// <param name="matchCase">Specifies whether the search should be case sensitive</param>
        void FindOnPagePrev( string text, bool matchCase );

        /// <summary>
        /// Request search for the next occurance
        /// </summary>
        /// <param name="text">Text to look for</param>
        /// <param name="matchCase">Specifies whether the search should be case sensitive</param>
        void FindOnPageNext( string text, bool matchCase );



		/// <summary>
		/// Gets the title of the current document.
		/// </summary>
		string Title
		{
			get;
		}

		/// <summary>
		/// This flips as pages start and finish loading, and PageLoadingStateChanged is raised on
		/// each change.
		/// </summary>
		bool IsLoading
		{
			get;
		}

		/// <summary>
		/// These use plain EventArgs, so handlers read the new value back from Title, IsLoading or
		/// Address.
		/// </summary>
		event EventHandler DocumentTitleChanged;
		event EventHandler PageLoadingStateChanged;
		event EventHandler URLChanged;
		/// <summary>
		/// The DownloadRequest argument describes the finished download.
		/// </summary>
		event EventHandler<DownloadRequest> OnDownloadComplete;
		event EventHandler<BrowserContextMenuParameters> OnContextMenuRequested;
		/// <summary>
		/// This is an Action rather than an EventHandler, so handlers receive no sender or
		/// arguments.
		/// </summary>
		event Action OnEscapeKeyPressed;

        /// <summary>
        /// Registers event to be called from javascript. eg javascript: revu.eventName()
        /// </summary>
        void RegisterRevuEvent( string key, Action callback );

        /// <summary>
        /// Registers event to be called from javascript with string parameter eg javascript: revu.eventName("some thing")
        /// </summary>
        void RegisterRevuEvent( string key, Action<string> callback );


        /// <summary>
        /// Do background initialization that we can javascript of this browser
        /// when/if it's called eg, we setup Revu BrowserAPI so that Javascript can call Revu.connect to use this API
        /// </summary>
        void DoBackgroundInitialize();

        /// <summary>
        /// Prepare to this browser to be deleted
        /// </summary>
        void Cleanup();
	}
}
