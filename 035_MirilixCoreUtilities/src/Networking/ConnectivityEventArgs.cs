using System;

namespace Mirilix.Core.Utilities.Networking
{
    /// <summary>
    /// Provides information about a change in connectivity.
    /// </summary>
    /// <seealso cref="EventArgs" />
    public class ConnectivityEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityEventArgs"/> class.
        /// </summary>
        /// <param name="connectivity">The connectivity.</param>
        public ConnectivityEventArgs(NLM_CONNECTIVITY connectivity)
        {
            // The value is the raw flag combination reported by the Network List Manager, so
            // several flags may be set at once.
            Connectivity = connectivity;
        }

        /// <summary>
        /// Gets the connectivity.
        /// </summary>
        public NLM_CONNECTIVITY Connectivity { get; }
    }
}
