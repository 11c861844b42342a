using System.Net;

namespace Mirilix.Studio.SignalRProxy
{
    public partial class SignalRServer
    {
        #region IServer members

        /// <summary>
        /// The queue is read from construction on and the SignalR connections are hosted by the hub,
        /// so there is no listener of its own to open.
        /// </summary>
        public void Listen()
        {
        }

        /// <summary>
        /// The queue belongs to whoever created this server, and the hub's connections to its host.
        /// </summary>
        public void ShutDown()
        {
        }

        /// <summary>
        /// SignalR clients keep no datagram connection with this server.
        /// </summary>
        public EndPoint FindUdpEndPoint(int pToken)
        {
            return null;
        }

        #endregion
    }
}
