/*
 * Event data carrying the server configuration that became active; it is set once in the
 * constructor and cannot be reassigned.
 */
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public class ActiveServerUpdatedEventArgs : EventArgs
    {
        public ActiveServerUpdatedEventArgs(ServerConfig pActiveServer) : base()
        {
            this.ActiveServer = pActiveServer;
        }

        public ServerConfig ActiveServer { get; }
    }
}
