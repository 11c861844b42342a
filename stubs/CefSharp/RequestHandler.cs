// Stand-in for CefSharp (the Chromium Embedded Framework for .NET, not served by any registry): the request
// handler base class that 208_MirilixWindowsChromium's CredentialRequestHandler derives from, with the two
// members it overrides, and the sign-in callback it answers.
namespace CefSharp
{
	/// <summary>
	/// Answers a server's or proxy's sign-in request.
	/// </summary>
	public interface IAuthCallback
	{
		void Continue(string username, string password);
	}
}

namespace CefSharp.Handler
{
	/// <summary>
	/// Handles the browser's requests; by default it gives no credentials and lets every navigation go on.
	/// </summary>
	public class RequestHandler
	{
		/// <summary>
		/// True where the callback is (or will be) answered; false cancels the sign-in.
		/// </summary>
		protected virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
		{
			return false;
		}

		/// <summary>
		/// True cancels the navigation.
		/// </summary>
		protected virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
		{
			return false;
		}
	}
}
