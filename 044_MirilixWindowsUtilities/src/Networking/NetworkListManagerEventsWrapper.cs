/*
 * Turns COM connectivity notifications from a network list manager into a .NET event. The COM
 * connection point is subscribed only while at least one handler is attached: the first handler
 * added advises this object, and removing the last handler unadvises it. The COM callback passes
 * each new connectivity value to the handlers, wrapped in ConnectivityEventArgs.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Windows.Utilities.Networking
{
    public class NetworkListManagerEventsWrapper : INetworkListManagerEvents
    {
        private readonly INetworkListManager _manager;
        private IConnectionPoint _connectionPoint;
        private int _cookie;
        private event EventHandler<ConnectivityEventArgs> _connectivityChanged;

        public event EventHandler<ConnectivityEventArgs> ConnectivityChanged
        {
            add
            {
                // A null delegate means there are no handlers yet, so this is the first subscriber
                // and the COM sink must be registered before the handler is stored.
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

        public NetworkListManagerEventsWrapper(INetworkListManager manager)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        private void ConnectEvents()
        {
            // Guards against advising twice, since each Advise call registers the sink again under
            // a new cookie.
            if (_connectionPoint != null)
                return;

            // The manager must implement IConnectionPointContainer and offer a connection point
            // for the INetworkListManagerEvents interface id. Otherwise the cast or the lookup
            // throws, and the handler is not added.
            var guid = typeof(INetworkListManagerEvents).GUID;
            ((IConnectionPointContainer)_manager).FindConnectionPoint(ref guid, out _connectionPoint);
            _connectionPoint.Advise(this, out _cookie);
        }

        private void DisconnectEvents()
        {
            try
            {
                // The finally block clears the stored state even if Unadvise throws, so the next
                // first subscriber starts a fresh connection.
                _connectionPoint?.Unadvise(_cookie);
            }
            finally
            {
                _connectionPoint = null;
                _cookie = 0;
            }
        }

        /// <summary>
        /// Called by COM through the advised sink; when no handlers are attached, the call does
        /// nothing.
        /// </summary>
        void INetworkListManagerEvents.ConnectivityChanged(NLM_CONNECTIVITY newConnectivity)
        {
            _connectivityChanged?.Invoke(this, new ConnectivityEventArgs(newConnectivity));
        }
    }
}
