using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Collections.Generic;
using System.Security;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface for the ServerManager
    /// </summary>
    public interface IServerListManager
    {
        /// <summary>
        /// Gets the servers
        /// </summary>
        List<ServerConfig> Servers { get; }

        /// <summary>
        /// Gets the value of the active ServerConfig
        /// </summary>
        ServerConfig Active { get; }

        /// <summary>
        /// Gets the value of the ServerList
        /// </summary>
        ServerList ServerList { get; }

        /// <summary>
        /// Gets or sets the value of the WindowsAuthenticationOnly (CAC)
        /// </summary>
        bool WindowsAuthenticationOnly { get; set; }

        /// <summary>
        /// Gets or sets the value of the ADFSAuthenticationOnly
        /// </summary>
        bool ADFSAuthenticationOnly { get; set; }

        /// <summary>
        /// Gets or sets the value of the OpenIDAuthenticationOnly
        /// </summary>
        bool OpenIDAuthenticationOnly { get; set; }

        /// <summary>
        /// Gets or sets a legacy value for the BBAuthenticationOnly
        /// </summary>
        bool BBAuthenticationOnly { get; set; }

        /// <summary>
        /// Like the other AuthenticationOnly flags, limits sign-in to this one method.
        /// </summary>
        bool AzureOpenIdV1AuthenticationOnly { get; set; }

        /// <summary>
        /// Get or sets the value of the PromptChooseServer
        /// </summary>
        bool PromptChooseServer { get; set; }

        /// <summary>
        /// Add a server to the model.
        /// </summary>
        /// <param name="pAddServer">server to be added</param>
        /// <returns>Return is last sync event was successful</returns>
        bool AddServer(ServerConfig pAddServer);

        /// <summary>
        /// Remove a server from the model
        /// </summary>
        /// <param name="pRemoveServer">server to remove</param>
        /// <returns>Return is last sync event was successful</returns>
        bool RemoveServer(ServerConfig pRemoveServer);

        /// <summary>
        /// Save server list to disk
        /// </summary>
        void Save();

        /// <summary>
        /// Edit the fields of pSource to match those of pDest
        /// </summary>
        /// <param name="pSource">Server to Edit</param>
        /// <param name="pDest">Place to copy the new settings of pSource to</param>
        /// <returns>Return is last sync event was successful</returns>
        bool EditServer(ServerConfig pSource, ServerConfig pDest);

        /// <summary>
        /// Validate a source and destination ServerConfig
        /// </summary>
        /// <param name="pErrorMessage">error message if return is false</param>
        /// <param name="pSource">source ServerConfig</param>
        /// <param name="pDest">destination ServerConfig</param>
        /// <returns>return is valid ServerSettings</returns>
        bool ValidateServer(out string pErrorMessage, ServerConfig pSource, ServerConfig pDest = null);

        /// <summary>
        /// Set pEndpoint as the active ServerConfig
        /// </summary>
        /// <param name="pEndpoint"></param>
        void SetActive(string pEndpoint, bool pSaveToPreferences = true);

        /// <summary>
        /// Wipe the active ServerConfig's password
        /// </summary>
        void WipeActivePassword();

        /// <summary>
        /// Move the specified server up one position in the list
        /// </summary>
        bool MoveUpServer(ServerConfig pMoveUpServer);

        /// <summary>
        /// Move the specified server down one position in the list
        /// </summary>
        bool MoveDownServer(ServerConfig pMoveDownServer);


        /// <summary>
        /// Raised when the active server changes, for example after SetActive.
        /// </summary>
        event EventHandler<ServerConfig> ActiveServerChanged;

        /// <summary>
        /// Raised after a server is added to the list.
        /// </summary>
        event EventHandler<ServerConfig> ServerAdded;

        /// <summary>
        /// Raised after a server is edited; the args carry the server config.
        /// </summary>
        event EventHandler<EventArgsServerConfig> ServerEdit;

        /// <summary>
        /// Raised after a server is removed from the list.
        /// </summary>
        event EventHandler<ServerConfig> ServerDeleted;

        /// <summary>
        /// Raised when a server moves one place down the list.
        /// </summary>
        event EventHandler<ServerConfig> ServerMoveDown;

        /// <summary>
        /// Raised when a server moves one place up the list.
        /// </summary>
        event EventHandler<ServerConfig> ServerMoveUp;

        /// <summary>
        /// Raised when the list is ordered by email.
        /// </summary>
        event EventHandler<ServerConfig> ServersOrderByEmail;

        /// <summary>
        /// Raised when the list is ordered by URL.
        /// </summary>
        event EventHandler<ServerConfig> ServersOrderByUrl;
    }
}
