/*
 * Serves as a base for a modal window that hosts a web frame and closes itself when the hosted
 * pages ask it to. FrameRequestCommand receives frame requests: requests for a few listed external
 * pages are started outside and cancelled, and all others go to the frameRequest callback. A true
 * result from either callback leads to RequestClose(OK) on the next frame load. Url raises a
 * change notification whenever it is assigned a different value.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
	public class ModalWebViewModel : WindowViewModel
	{
		private readonly Func<FrameRequestEventArgs, bool> _frameRequest;
		/// <summary>
		/// Protected so a derived class can replace it after construction, as the sign-in dialog
		/// does to wrap it.
		/// </summary>
		protected Func<FrameLoadedEventArgs, Task<bool>> _frameLoaded;
		private string _url;
        /// <summary>
        /// Sticky: once any frame-request callback returns true it stays true, and the next frame
        /// load closes the window.
        /// </summary>
        private bool _frameRequestClose;

		public ModalWebViewModel(string title, string url, Func<FrameRequestEventArgs, bool> frameRequest
			, Func<FrameLoadedEventArgs, Task<bool>> frameLoaded, string userAgent, bool noPrompt, bool clearToken = false)
		{
			Title = title ?? throw new ArgumentNullException(nameof(title));
			_url = url ?? throw new ArgumentNullException(nameof(url));
			_frameRequest = frameRequest;
			_frameLoaded = frameLoaded;
			UserAgent = userAgent;
			NoPrompt = noPrompt;
			ClearToken = clearToken;

			FrameRequestCommand = new RelayCommand<object>(FrameRequestExecute);
			FrameLoadedCommand = new RelayCommandAsync<object>(FrameLoadedExecute);
		}

		public override string Title { get; }

		public string UserAgent { get; }

		public bool NoPrompt { get; }

		public bool ClearToken { get; set; }

		public string Url
		{
			get { return _url; }
			set
			{
				if (_url != value)
				{
					_url = value;
					RaisePropertyChanged(nameof(Url));
				}
			}
		}

		public IBBCommand FrameRequestCommand { get; }

		public IAsyncCommand FrameLoadedCommand { get; }

		// style violation here to more closely match the actual event signature
		private void FrameRequestExecute(object obj)
		{
			// its possible for the action to be called without an argument
			if (!(obj is FrameRequestEventArgs e))
			{
				return;
			}

			if (UrlShouldLoadExternally(e.Url))
			{
				Process.Start(e.Url);
				e.Cancel = true;
				return;
			}

			_frameRequestClose |= _frameRequest?.Invoke(e) ?? false;
		}

        private bool UrlShouldLoadExternally(string url)
        {
            if (url.IsNullOrEmpty()) return false;

            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return false;

            // Only absolute http and https URLs qualify; relative URLs and other schemes stay in
            // the frame.
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return false;

            var host = uri.Host.ToLowerInvariant();
            var path = uri.AbsolutePath;

            return (host == "www.vendor.example" && path.StartsWith("/legal", StringComparison.OrdinalIgnoreCase))
                || (host == "www.parentgroup.example" && path.StartsWith("/sites", StringComparison.OrdinalIgnoreCase));
        }

		// style violation here to more closely match the actual event signature
		private async Task FrameLoadedExecute(object obj)
		{
			// its possible for the action to be called without an argument
			if (!(obj is FrameLoadedEventArgs e)) return;

			// A null callback counts as not closing; the callback still runs even when the sticky
			// flag already asks to close.
			var shouldClose = (_frameLoaded != null) && (await _frameLoaded(e));
			if (shouldClose || _frameRequestClose)
			{
				RequestClose(BBDialogResult.OK);
			}
		}
	}
}
