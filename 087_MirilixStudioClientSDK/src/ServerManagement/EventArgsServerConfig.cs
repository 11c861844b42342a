/*
 * Event data holding a primary server configuration and a second one to compare against; either
 * can be replaced after construction.
 */
using System;

namespace Mirilix.Studio.Client.SDK.ServerManagement
{
    public class EventArgsServerConfig : EventArgs
    {

        public ServerConfig PrimaryServerConfig { get; set; }
        public ServerConfig CompareServerConfig { get; set; }

        
        public EventArgsServerConfig(ServerConfig primaryServerConfig, ServerConfig compareServerConfig)
        {
            PrimaryServerConfig = primaryServerConfig;
            CompareServerConfig = compareServerConfig;
        }
    }
}
