/*
 * Keeps a serializable list of server configurations plus one active configuration, and builds
 * copies of them. Clone makes new ServerConfig objects by copying five properties one by one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client
{
    [DataContract]
    public class ServerConfigs
    {
        /// <summary>
        /// Starts with an empty list, so a newly built instance never has a null list.
        /// </summary>
        public ServerConfigs()
        {
            servers = new List<ServerConfig>();
        }

        [DataMember]
        public List<ServerConfig> servers;
        [DataMember]
        public ServerConfig active;

        public ServerConfigs Clone()
        {
            ServerConfigs newConfigs = new ServerConfigs();

            if (active != null)
            {
                // The copy's active entry is its own object, not one of the copied list entries,
                // even if the original active was taken from the list.
                newConfigs.active = new ServerConfig()
                {
                    ServerURL = active.ServerURL,
                    ServerPassword = active.ServerPassword,
                    ServerUserName = active.ServerUserName,
                    ServerEmail = active.ServerEmail,
                    RequestedAuthMode = active.RequestedAuthMode
                };
            }
            // When servers is null, the copy keeps the empty list from its constructor instead of
            // null.
            if (servers != null)
            {
                newConfigs.servers = servers.Select(server => new ServerConfig()
                    {
                        ServerUserName = server.ServerUserName,
                        ServerPassword = server.ServerPassword,
                        ServerURL = server.ServerURL,
                        ServerEmail = server.ServerEmail,
                        RequestedAuthMode = server.RequestedAuthMode
                    }).ToList();
            }

            return newConfigs;
        }
    }
}
