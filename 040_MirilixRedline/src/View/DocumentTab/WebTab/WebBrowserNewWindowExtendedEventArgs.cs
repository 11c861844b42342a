/*
 * Cancellable event data for a new-window request, holding a URL and a URL context, both set by
 * the constructor and exposed read-only.
 */
using System.ComponentModel;

namespace Mirilix.Redline.View.DocumentTab.WebTab
{
	public class WebBrowserNewWindowExtendedEventArgs : System.ComponentModel.CancelEventArgs
	{
		private string m_sUrl;
		public string Url
		{
			get { return m_sUrl; }
		}

		private string m_sUrlcontext;
		public string UrlContext
		{
			get { return m_sUrlcontext; }
		}

		public WebBrowserNewWindowExtendedEventArgs(string pUrl, string pUrlcontext)
		{
			m_sUrl = pUrl;
			m_sUrlcontext = pUrlcontext;
		}
	}
}
