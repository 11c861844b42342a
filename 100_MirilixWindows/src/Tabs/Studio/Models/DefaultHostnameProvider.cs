using System;
using Mirilix.Studio.Client.Cache;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// A default <see cref="IHostnameProvider"/> that sources the Studio hostname from <see cref="PreferenceKeg"/>.
    /// </summary>
    public class DefaultHostnameProvider : IHostnameProvider
    {
        /// <summary>
        /// Gets the Studio hostname specified in <see cref="PreferenceKeg.StudioURL"/>.
        /// </summary>
        public string Hostname
        {
            // This is read on every access, so a changed preference takes effect without
            // recreating the provider.
            get { return APreferences.Keg.StudioURL; }
        }

        /// <summary>
        /// Every service is reached at the one configured host, at the addresses the discovery
        /// provider falls back to when the server advertises none.
        /// </summary>
        public Uri DisplayUri
        {
            get { return new UriBuilder { Scheme = "studio", Host = DisplayHostname }.Uri; }
        }

        public string DisplayHostname
        {
            get { return Hostname; }
        }

        public string WcfHostname
        {
            get { return string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc", Hostname); }
        }

        public string WinAuthWcfHostname
        {
            get { return string.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc/winAuth", Hostname); }
        }

        public string TcpHostname
        {
            get { return Hostname; }
        }

        public string UdpHostname
        {
            get { return Hostname; }
        }

        public string SignalRHostname
        {
            get { return string.Format("https://{0}/signalr", Hostname); }
        }

        public string RedirectHostname
        {
            get { return string.Format("https://{0}/join.html", Hostname); }
        }

        public string HyperlinkHostname
        {
            get { return string.Format("https://{0}/hyperlink.html", Hostname); }
        }

        public string WebtabHostname
        {
            get { return string.Format("https://{0}/Notifications.aspx", Hostname); }
        }

        public string WebtabSessionNotificationsHostname
        {
            get { return WebtabHostname; }
        }

        public string WebtabProjectNotificationsHostname
        {
            get { return WebtabHostname; }
        }

        public string WebtabSharedLinksHostname
        {
            get { return string.Format("https://{0}/SharedLinks.aspx", Hostname); }
        }

        public string RestHostname
        {
            get { return string.Format("https://{0}/api", Hostname); }
        }
    }
}
