/*
 * Exposes COM network list connectivity notifications as a .NET event. The first handler added
 * advises this object as a sink on the manager's connection point, and removing the last handler
 * unadvises it, so the COM subscription exists only while someone listens.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Core.Utilities.Networking
{
    public class NetworkListManagerEventsWrapper : INetworkListManagerEvents
    {
        private readonly INetworkListManager _manager;
        private IConnectionPoint _connectionPoint;
        /// <summary>
        /// Returned by Advise and needed by Unadvise to end this subscription.
        /// </summary>
        private int _cookie;
        private event EventHandler<ConnectivityEventArgs> _connectivityChanged;

        public NetworkListManagerEventsWrapper(INetworkListManager manager)
        {
            _manager = manager ?? throw new ArgumentNullException("manager");
        }

        public event EventHandler<ConnectivityEventArgs> ConnectivityChanged
        {
            add
            {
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
            if (_connectionPoint != null)
            {
                return; // Already recieving at least one event
            }

            Guid guid = typeof(INetworkListManagerEvents).GUID;
            ((IConnectionPointContainer)_manager).FindConnectionPoint(ref guid, out _connectionPoint);
            _connectionPoint.Advise(this, out _cookie);
        }

        /// <summary>
        /// The finally clears the connection point even when Unadvise throws, so a later subscriber
        /// can connect again.
        /// </summary>
        private void DisconnectEvents()
        {
            try
            {
                _connectionPoint?.Unadvise(_cookie);
            }
            finally
            {
                _connectionPoint = null;
                _cookie = 0;
            }
        }

        /// <summary>
        /// Called by COM with the new flags and forwarded to the current handlers.
        /// </summary>
        void INetworkListManagerEvents.ConnectivityChanged(NLM_CONNECTIVITY newConnectivity)
        {
            _connectivityChanged?.Invoke(this, new ConnectivityEventArgs(newConnectivity));
        }
    }
}
