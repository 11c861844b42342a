/*
 * Lists the authentication modes a server entry can store. It also defines a provider over an
 * ordered list of server configurations, one of them active, with calls to add, update, remove,
 * reorder, sort and save entries.
 */
using System.Collections.Generic;
using Mirilix.Studio.Client;
using System;

namespace Mirilix.Studio.Client
{
    public enum AuthenticationMode //Different than RequestedAuthenticationMode so that it can be included in the servers.xml file
    {
        StudioCredentialsOnly,
        MixedModeCredentials,
        ActiveDirectoryCredentialsOnly
    }
    
    public interface IServersProvider
    {
        /// <summary>
        /// A settable delegate property rather than an event, so assigning it replaces every
        /// handler already attached.
        /// </summary>
        EventHandler ServersChangedEvent { get; set; }
        List<ServerConfig> Servers { get; }
        string URL { get; } // convenience get for Active URL
        ServerConfig Active { get; }
        ServerConfig PreviouslyActive { get; }
        void ChangeActiveServer(string pNewServerURL);
        ServerConfig CreateNewServer(string pNewServerURL, string pServerEmail, string pServerPassword);
        /// <summary>
        /// Unlike CreateNewServer, updating also takes the requested authentication mode.
        /// </summary>
        ServerConfig UpdateServer(string pOldServerURL, string pNewServerURL, string pServerEmail, string pServerPassword, RequestedAuthenticationMode pRequestedAuthMode);
        void RemoveServer(string URLToRemove);
        void Save();
        void ClearServerCredentials(string pServerURL);
        bool SupportsModifyingServerURLs { get; }
        bool StudioDisabled { get; }
        bool WindowsAuthenticationOnly { get; }
        void MoveServerUp(string pServerURL);
        void MoveServerDown(string pServerURL);
        void SortByURL();
        void SortByEmail();
    }
}
