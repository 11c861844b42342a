using System;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Discovery;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Studio manager, needed for API consumers like Revu
    /// </summary>
    public static class StudioManager
    {
        /// <summary>
        /// Runs once, on first use of StudioManager, so container client changes are forwarded to
        /// subscribers of this class from then on.
        /// </summary>
        static StudioManager()
        {
            StudioContainer.Instance.ClientChangedEvent += OnClientChangedEvent;
        }

        private static void OnClientChangedEvent(object sender, EventArgs e)
        {
            OnClientChanged(sender, e);
        }

        private static void OnClientChanged(object sender, EventArgs e)
        {
            // Copying the handler into a local before the null check would avoid a race with
            // unsubscribing on another thread.
            if (ClientChangedEvent != null)
                ClientChangedEvent(sender, e);
        }

        /// <summary>
        /// Gets the credentials provider from Studio container
        /// </summary>
        public static ICredentialsProvider Credentials
        {
            get
            {
                // Each property resolves from the container on every access. Callers should not
                // cache the result, because ChangeServers or ReConnect may replace it.
                return StudioContainer.Instance.ResolveCredentialsProvider();
            }
        }

        /// <summary>
        /// Gets the user's code provider from Studio container
        /// </summary>
        public static IUserCodeProvider UserCodeProvider
        {
            get
            {
                return StudioContainer.Instance.ResolveUserCodeProvider();
            }
        }

        /// <summary>
        /// Gets the hostname provider from Studio container
        /// </summary>
        public static IHostnameProvider HostnameProvider
        {
            get
            {
                return StudioContainer.Instance.ResolveHostnameProvider();
            }
        }

        /// <summary>
        /// Gets the Studio cache provider from Studio container
        /// </summary>
        public static IStudioCacheService StudioCacheService
        {
            get
            {
                return StudioContainer.Instance.ResolveStudioCacheService();
            }
        }

        /// <summary>
        /// Gets the pending changes cache provider from Studio container
        /// </summary>
        public static IPendingChangesCacheService PendingChangesCacheService
        {
            get
            {
                return StudioContainer.Instance.ResolvePendingChangesCacheService();
            }
        }

        /// <summary>
        /// Gets the discovery client provider from Studio container
        /// </summary>
        public static IDiscoveryClient DiscoveryClient
        {
            get
            {
                return StudioContainer.Instance.ResolveDiscoveryClient();
            }
        }

        /// <summary>
        /// The studio email map from Studio Container
        /// </summary>
        public static ISidToEmailMappingService EmailMap
        {
            get
            {
                return StudioContainer.Instance.ResolveEmailMappingService();
            }
        }

        /// <summary>
        /// Raised whenever the container reports a client change, with the container's sender
        /// passed through unchanged.
        /// </summary>
        public static event EventHandler<EventArgs> ClientChangedEvent;

        /// <summary>
        /// Gets the main Studio client instance from the Studio container
        /// </summary>
        public static IStudioClient Client
        {
            get
            {
                return StudioContainer.Instance.ResolveStudioClient();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Studio client has been loaded
        /// </summary>
        public static bool IsClientLoaded
        {
            get
            {
                return StudioContainer.Instance.IsClientLoaded;
            }
        }

        /// <summary>
        /// Disconnect and reconnect to a server
        /// </summary>
        public static void ReConnect()
        {
            // Disconnect's result is ignored, so Initialize runs even if disconnecting failed.
            Disconnect();
            Initialize();
        }

        /// <summary>
        /// Disconnect from the active server
        /// </summary>
        /// <returns>True on success</returns>
        public static bool Disconnect()
        {
            return StudioContainer.Instance.Disconnect();
        }

        /// <summary>
        /// Initialize studio manager
        /// </summary>
        public static void Initialize()
        {
            StudioContainer.Instance.InitializeStudioManager();
        }

        /// <summary>
        /// Allows runtime switch of current host server URL
        /// New credentials must be set on Credentials Provider if parameter pLogin = true
        /// (Use credentials provider from this class)
        /// </summary>
        /// <param name="pForce">optional false</param>
        public static void ChangeServers(string pNewServerURL, bool pLogin, bool pForce = false)
        {
            ((IStudioContainerExternal)StudioContainer.Instance).ChangeServers(pNewServerURL, pLogin, pForce);
        }

    }
}
