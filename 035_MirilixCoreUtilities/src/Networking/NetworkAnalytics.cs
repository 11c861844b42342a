using Mirilix.Core.Analytics;
using System;

namespace Mirilix.Core.Utilities.Networking
{
    /// <summary>
    /// Provides event tracking for the current network connectivity.
    /// </summary>
    public class NetworkAnalytics
    {
        private readonly INetworkListManager _manager;
        private readonly IAnalytics _analytics;
        private readonly NetworkListManagerEventsWrapper _events;

        private string _connectivity;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkAnalytics"/> class.
        /// </summary>
        /// <param name="manager">The <see cref="INetworkListManager"/>.</param>
        /// <param name="analytics">The <see cref="IAnalytics"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="manager"/> is null - or - <paramref name="analytics"/> is null
        /// </exception>
        public NetworkAnalytics(INetworkListManager manager, IAnalytics analytics)
        {
            // The manager is kept so Activate can read the current connectivity directly, besides
            // feeding the event wrapper below.
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            _analytics = analytics ?? throw new ArgumentNullException(nameof(analytics));
            _events = new NetworkListManagerEventsWrapper(manager);
        }

        /// <summary>
        /// Activates this instance to enable analytics events.
        /// </summary>
        public void Activate()
        {
            // Removing before adding keeps repeated Activate calls from subscribing twice, which
            // would track every change twice.
            _events.ConnectivityChanged -= OnConnectivityChanged;
            _events.ConnectivityChanged += OnConnectivityChanged;

            // The baseline is recorded and sent on each activation so later change events only
            // report real transitions.
            _connectivity = _manager.GetConnectivity().ToAnalyticsString();
            _analytics.EventTrack(AnalyticsCategory.NetworkStatus, _connectivity);
        }

        /// <summary>
        /// Deactivates this instance to disable analytics events.
        /// </summary>
        public void Deactivate()
        {
            _events.ConnectivityChanged -= OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityEventArgs e)
        {
            var connectivity = e.Connectivity.ToAnalyticsString();

            // Events are compared by their coarse string, so a change between flag sets with the
            // same result (for example IPv4 to IPv6 internet) is not tracked.
            if (_connectivity != connectivity)
            {
                _connectivity = connectivity;
                _analytics.EventTrack(AnalyticsCategory.NetworkStatus, _connectivity);
            }
        }
    }
}
