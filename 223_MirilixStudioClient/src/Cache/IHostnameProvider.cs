using System;

namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// Represents a general interface for providing Studio Server hostnames.
	/// </summary>
	public interface IHostnameProvider
	{
		/// <summary>
		/// The server address as a Uri, for display.
		/// </summary>
		Uri DisplayUri { get; }

		/// <summary>
		/// Gets a display friendly hostname with out the leading or trailing host type or port.
		/// For example if the url holds an IP address and a port, only the IP address is returned.
		/// </summary>
		string DisplayHostname { get; }

		/// <summary>
		/// Gets a WCF friendly url with no port number and credentials if windows authentication is being used.
		/// </summary>
		string WcfHostname { get; }

		/// <summary>
		/// Gets a WCF friendly url with no port number and credentials if windows authentication is being used.
		/// </summary>
		string WinAuthWcfHostname { get; }

		/// <summary>
		/// Get the tcp hostname without credentials for the studio server.
		/// </summary>
		string TcpHostname { get; }

		/// <summary>
		/// Get the udp hostname without credentials for the studio server.
		/// </summary>
		string UdpHostname { get; }

		/// <summary>
		/// Address used by the SignalR client connection.
		/// </summary>
		string SignalRHostname { get; }

		/// <summary>
		/// Gets the redirect hostname without credentials.
		/// </summary>
		string RedirectHostname { get; }

		/// <summary>
		/// Gets the hyperlink hostname without credentials.
		/// </summary>
		string HyperlinkHostname { get; }

		/// <summary>
		/// Gets the webtab hostname without credentials.
		/// </summary>
		string WebtabHostname { get; }

		/// <summary>
		/// Webtab addresses for session and project notifications and for shared links.
		/// </summary>
		string WebtabSessionNotificationsHostname { get; }

		string WebtabProjectNotificationsHostname { get; }

		string WebtabSharedLinksHostname { get; }

		/// <summary>
		/// Base address for REST calls.
		/// </summary>
		string RestHostname { get; }
	}
}
