/*
 * Carries the new network connectivity flags for a ConnectivityChanged event.
 */
using System;

namespace Mirilix.Core.Utilities.Networking
{
    public class ConnectivityEventArgs : EventArgs
    {
        public ConnectivityEventArgs(NLM_CONNECTIVITY connectivity)
        {
            Connectivity = connectivity;
        }

        public NLM_CONNECTIVITY Connectivity { get; }
    }
}
