/*
 * Reports network status to analytics: Activate subscribes to connectivity changes and logs the
 * current state, and later changes are logged only when their analytics string differs from the
 * last one.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Core.Utilities.Networking
{
    public class NetworkAnalytics
    {
        private readonly INetworkListManager _manager;
        private readonly IAnalytics _analytics;
        private readonly NetworkListManagerEventsWrapper _events;
        private string _connectivity;

        public NetworkAnalytics(INetworkListManager manager, IAnalytics analytics)
        {
            _manager = manager ?? throw new ArgumentNullException("manager");
            _analytics = analytics ?? throw new ArgumentNullException("analytics");
            _events = new NetworkListManagerEventsWrapper(manager);
        }

        public void Activate()
        {
            // Removing before adding keeps repeated Activate calls from subscribing twice.
            _events.ConnectivityChanged -= OnConnectivityChanged;
            _events.ConnectivityChanged += OnConnectivityChanged;
            _connectivity = _manager.GetConnectivity().ToAnalyticsString();
            _analytics.EventTrack(AnalyticsCategory.NetworkStatus, _connectivity);
        }

        public void Deactivate()
        {
            _events.ConnectivityChanged -= OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityEventArgs e)
        {
            string connectivityString = e.Connectivity.ToAnalyticsString();
            // Flag changes that map to the same Internet, Local or None string are not logged
            // again.
            if (_connectivity != connectivityString)
            {
                _connectivity = connectivityString;
                _analytics.EventTrack(AnalyticsCategory.NetworkStatus, _connectivity);
            }
        }
    }
}
