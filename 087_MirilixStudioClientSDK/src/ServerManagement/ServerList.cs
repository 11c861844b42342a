/*
 * Saved server configurations plus the active one; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.ServerManagement
{
    public class ServerList
    {
        public ServerList()
        {
            Servers = new List<ServerConfig>();
        }
        public int StorageMode { get; set; }
        public List<ServerConfig> Servers { get; set; }
        public ServerConfig Active { get; set; }
    }

}
