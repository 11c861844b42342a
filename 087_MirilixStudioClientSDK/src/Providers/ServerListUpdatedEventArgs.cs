/*
 * Event data carrying a server configuration list; the property is get-only, but it holds the
 * caller's own list reference, so the list's contents can still change.
 */
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public class ServerListUpdatedEventArgs : EventArgs
    {
        public ServerListUpdatedEventArgs(List<ServerConfig> pServerList) : base()
        {
            this.ServerList = pServerList;
        }

        public List<ServerConfig> ServerList { get; }
    }
}
