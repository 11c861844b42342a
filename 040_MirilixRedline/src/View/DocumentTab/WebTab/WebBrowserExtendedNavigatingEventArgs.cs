/*
 * Cancellable event data holding a navigation's URL and frame name, both fixed by the constructor
 * and exposed read-only.
 */
using System.ComponentModel;

namespace Mirilix.Redline.View.DocumentTab.WebTab
{
	public class WebBrowserExtendedNavigatingEventArgs : System.ComponentModel.CancelEventArgs
	{
		private string m_sUrl;
		public string Url
		{
			get { return m_sUrl; }
		}

		private string m_sFrame;
		public string Frame
		{
			get { return m_sFrame; }
		}

		public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
		{
			m_sUrl = url;
			m_sFrame = frame;
		}
	}
}
