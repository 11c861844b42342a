using Mirilix.Core.Utilities.Web;
using CefSharp;
using CefSharp.Handler;
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Chromium
{
    public class CredentialRequestHandler : RequestHandler
    {
        private readonly Func<CredentialRequest, System.Net.NetworkCredential> _funcGetCredentials;
        private readonly Func<string, bool> _funcProcessStudioURL;

        public CredentialRequestHandler (Func<CredentialRequest, System.Net.NetworkCredential> funcGetCredentials, Func<string, bool> funcProcessStudioURL)
        {
            _funcGetCredentials = funcGetCredentials;
            _funcProcessStudioURL = funcProcessStudioURL;
        }

        protected override bool GetAuthCredentials (IWebBrowser browserControl, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            if (_funcGetCredentials == null)
            {
                return base.GetAuthCredentials(browserControl, browser, originUrl, isProxy, host, port, realm, scheme, callback);
            }

            System.Net.NetworkCredential creds = null;

            CredentialRequest request = new CredentialRequest
            {
                originUrl = originUrl,
                isProxy = isProxy,
                host = host,
                port = port,
                realm = realm,
                scheme = scheme
            };

            // Invoke waits until the callback has run on the browser control's UI thread, so creds
            // is set before the check below. If the callback throws, the exception is discarded
            // and creds stays null.
            Util.RunOnUiThread((Control)browserControl, () => creds = _funcGetCredentials(request));

            // Returning false cancels the authentication request; returning true means the
            // callback is continued with the supplied user name and password.
            if (creds == null)
            {
                return false;
            }

            callback.Continue(creds.UserName, creds.Password);

            return true;
        }

        protected override bool OnBeforeBrowse (IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            if (_funcProcessStudioURL != null && request.Url.StartsWith("studio://", true, null))
            {
                return _funcProcessStudioURL(request.Url);
            }

            return base.OnBeforeBrowse(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);
        }
    }
}
