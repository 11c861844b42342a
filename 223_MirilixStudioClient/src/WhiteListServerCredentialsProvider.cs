using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client
{
    //Provides a whitelist of STSL Servers that users are allowed to create and edit.
    //If the project is configured to disable STSL then users should be unable to log in.
    //Note: If the whitelist is empty then there are no restrictions.
    //Note: Configuring a whitelist will result in all of users' custom STSL servers being removed.
    class WhiteListServerCredentialsProvider : MultipleServerCredentialsProvider
    {
        private readonly List<string> whitelist;
        /// <summary>
        /// True when the administrator allowed no servers; the provider then reports Studio as
        /// disabled.
        /// </summary>
        private bool nullServer;
        
        //implemented because Linq's Distinct() uses '==' and .ToLower() was used by the previous implementation this is a replacement for
        private class lowerCaseEqualityComparer : IEqualityComparer<string> 
        {
            public bool Equals(string x, string y)
            {
                // ToLower is culture-sensitive, so matching depends on the current culture, and a
                // null URL throws here.
                return x.ToLower().Equals(y.ToLower());
            }

            public int GetHashCode(string obj)
            {
                return obj.ToLower().GetHashCode();
            }
        }

        public WhiteListServerCredentialsProvider(IEnumerable<string> servers, string cache, string active, Action<string> SaveFunction, Func<string, string> EncodeFunction, Func<string, string> DecodeFunction ) 
            : base(cache, active, SaveFunction, EncodeFunction, DecodeFunction)
        {
            //If there are no servers configured then the server list should contain only one record -- with null values. (indicate STSL is not configured)
            if (nullServer = !servers.Any())
            {
                // The placeholder entry has empty fields, so the null-server case is recognised by
                // the empty server list that was passed in, not by this config.
                this.m_oServerConfigs.active = new ServerConfig { ServerURL = "", ServerEmail = "", ServerPassword = "", ServerUserName = ""};
                this.m_oServerConfigs.servers = new List<ServerConfig>() {this.m_oServerConfigs.active};
                ForceWindowsAuth = false; //null server doesn't make sense for active directory
                return;
            }
            else
            {
                //(there will generally be only one entry) 
                //Remove duplicate white list entries regardless of case.
                this.whitelist = servers.Distinct(new lowerCaseEqualityComparer()).ToList();
                // This is lazy and is evaluated again for each server during RemoveAll below.
                var lower = servers.Select(serverUrl => serverUrl.ToLower()).Distinct();

                foreach (var server in this.whitelist)
                {
                    var Server = this.FindServer(server);
                    if (Server == null)
                    {
                        // Whitelisted servers that are missing are added with only a URL, so the
                        // user still has to enter credentials.
                        this.m_oServerConfigs.servers.Add(new ServerConfig { ServerURL = server });
                    }
                    else
                    {
                        //Force the casing on the server list to match the white list.
                        Server.ServerURL = server;
                    }
                }

                //Remove servers that are not in the whitelist.
                this.m_oServerConfigs.servers.RemoveAll(potentiallyUnallowedServer => !lower.Contains(potentiallyUnallowedServer.ServerURL.ToLower()));
            }

            //Set the active server to the saved active server or the first server in the list.
            this.m_oServerConfigs.active = this.FindServer(active) ?? this.m_oServerConfigs.servers.First();
        }

        private ServerConfig FindServer(string serverUrl)
        {
            string url = serverUrl;

            return this.m_oServerConfigs.servers.FirstOrDefault( (server) => server.ServerURL.ToLower() == url.ToLower() );
        }

        public override ServerConfig CreateNewServer(string newServerURL, string email, string password)
        {
            // The null check lets any URL through in the null-server case. The Update and
            // ChangeActive overrides refuse every URL in that case.
            if (whitelist != null && whitelist.All(allowedServer => allowedServer.ToLower() != newServerURL.ToLower()))
            {
                throw new Exception("New Server URL is not allowed.");
            }

            return base.CreateNewServer(newServerURL, email, password);
        }

        public override void RemoveServer(string URLToRemove)
        {
            // Removal is always refused, so a whitelisted server cannot be dropped from the list.
            throw new Exception("Removing Servers is not allowed.");
        }

        public override ServerConfig UpdateServer(string pOldServerURL, string pNewServerURL, string pServerEmail, string pServerPassword, RequestedAuthenticationMode pRequestedAuthMode)
        {
            if (whitelist == null || whitelist.All(allowedServer => allowedServer.ToLower() != pNewServerURL.ToLower()))
            {
                throw new Exception("New Server URL is not allowed.");
            }

            return base.UpdateServer(pOldServerURL, pNewServerURL, pServerEmail, pServerPassword, pRequestedAuthMode);
        }

        public override void ChangeActiveServer(string pNewServerURL)
        {
            if (whitelist == null || whitelist.All(allowedServer => allowedServer.ToLower() != pNewServerURL.ToLower()))
            {
                throw new Exception("New Server URL is not allowed.");
            }

            base.ChangeActiveServer(pNewServerURL);
        }

        public override bool SupportsModifyingServerURLs
        {
            get { return false; }
        }

        public override bool StudioDisabled
        {
            get { return nullServer; }
        }
    }
}
