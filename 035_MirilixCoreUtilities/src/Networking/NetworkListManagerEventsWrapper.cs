/*
 * Turns COM network-list connectivity callbacks into a .NET event. The wrapper subscribes itself
 * to the manager's connection point when the first handler is added. It unsubscribes when the last
 * handler is removed. Each callback from the manager is raised as ConnectivityChanged, carrying a
 * ConnectivityEventArgs.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Core.Utilities.Networking
{
    public class NetworkListManagerEventsWrapper : INetworkListManagerEvents
    {
        private readonly INetworkListManager _manager;
        private IConnectionPoint _connectionPoint;
        private int _cookie;

        event EventHandler<ConnectivityEventArgs> _connectivityChanged;

        public NetworkListManagerEventsWrapper(INetworkListManager manager)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        public event EventHandler<ConnectivityEventArgs> ConnectivityChanged
        {
            add
            {
                // A null delegate means there are no handlers and no active subscription, so
                // connect before adding the first one.
                if (_connectivityChanged == null)
                {
                    ConnectEvents();
                }
                _connectivityChanged += value;
            }
            remove
            {
                _connectivityChanged -= value;
                if (_connectivityChanged == null)
                {
                    DisconnectEvents();
                }
            }
        }

        private void ConnectEvents()
        {
            // This guard stops a second Advise while a cookie is still held.
            if (_connectionPoint != null) { return; }

            var guid = typeof(INetworkListManagerEvents).GUID;

            // The cast throws InvalidCastException if the manager object lacks
            // IConnectionPointContainer.
            var container = (IConnectionPointContainer)_manager;
            container.FindConnectionPoint(ref guid, out _connectionPoint);
            _connectionPoint.Advise(this, out _cookie);
        }

        private void DisconnectEvents()
        {
            try
            {
                var connectionPoint = _connectionPoint;
                if (connectionPoint == null) return;
                connectionPoint.Unadvise(_cookie);
            }
            finally
            {
                // Clearing the point and cookie even when Unadvise throws lets a later add
                // reconnect.
                _connectionPoint = null;
                _cookie = 0;
            }
        }

        #region INetworkListManagerEvents
        void INetworkListManagerEvents.ConnectivityChanged(NLM_CONNECTIVITY newConnectivity)
        {
            _connectivityChanged?.Invoke(this, new ConnectivityEventArgs(newConnectivity));
        }
        #endregion
    }
}
