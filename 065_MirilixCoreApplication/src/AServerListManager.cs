/*
 * Keeps the list of server configurations behind IServerListManager and turns each list operation
 * into an event, leaving the storing of changes to handlers, overrides and the abstract Save. In
 * this base, the add, edit, remove, move and order methods only raise their event and return true.
 * SetActive builds on AddServer, writes the chosen server's URL, email and password into Keg, and
 * then calls Save. ValidateServer checks a candidate config before it is added or edited. Static
 * helpers rebuild a list with every password passed through an encode or decode function, where
 * encoding is a per-character bit complement followed by PDFUtil's zipped hex form.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using static DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Application
{
    public abstract class AServerListManager : IServerListManager
    {
        /// <summary>
        /// This is the backing list that Servers, Active, SetActive, WipeActivePassword and
        /// MoveUpOrDownWithOnePosition read, and none of them checks it for null, so a subclass
        /// must set it before any of them runs.
        /// </summary>
        protected Mirilix.Studio.Client.SDK.ServerManagement.ServerList _serverList { get; set; }
        protected IStudioDialogService _dialogService { get; set; }

        public List<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> Servers => _serverList.Servers;

        public Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig Active => _serverList.Active;

        /// <summary>
        /// The base always returns false; subclasses can override it to return true.
        /// </summary>
        public virtual bool IsWhiteListManager => false;

        public bool WindowsAuthenticationOnly { get; set; }
        public bool ADFSAuthenticationOnly { get; set; }
        public bool OpenIDAuthenticationOnly { get; set; }
        public bool BBAuthenticationOnly { get; set; }
        public bool AzureOpenIdV1AuthenticationOnly { get; set; }

        public abstract Mirilix.Studio.Client.SDK.ServerManagement.ServerList ServerList { get; }
        public abstract bool PromptChooseServer { get; set; }

        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ActiveServerChanged;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServerAdded;
        public event EventHandler<EventArgsServerConfig> ServerEdit;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServerDeleted;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServerMoveDown;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServerMoveUp;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServersOrderByEmail;
        public event EventHandler<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig> ServersOrderByUrl;
        
        /// <summary>
        /// This only raises ServerAdded and returns true, and nothing is added to Servers here, so
        /// a handler or an override must store the config. SetActive uses the return value to
        /// decide whether to go on.
        /// </summary>
        public virtual bool AddServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pAddServer)
        {
            ServerAdded?.Invoke(this, pAddServer);
            return true;
        }

        /// <summary>
        /// Both configs are wrapped in one EventArgsServerConfig so that a single ServerEdit
        /// handler sees the old and the new values; the base always returns true.
        /// </summary>
        public virtual bool EditServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pSource, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pDest)
        {
            var eventArgs = new EventArgsServerConfig(pSource, pDest);
            ServerEdit?.Invoke(this, eventArgs);
            return true;
        }

        public virtual bool RemoveServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pRemoveServer)
        {
            ServerDeleted?.Invoke(this, pRemoveServer);
            return true;
        }

        public virtual bool MoveUpServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pMoveUpServer)
        {
            ServerMoveUp?.Invoke(this, pMoveUpServer);
            return true;
        }

        public virtual bool MoveDownServer(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pMoveDownServer)
        {
            ServerMoveDown?.Invoke(this, pMoveDownServer);
            return true;
        }

        /// <summary>
        /// The event is raised with a null config because ordering concerns the whole list rather
        /// than one server; OrderByUrlServer does the same.
        /// </summary>
        public virtual bool OrderByEmailServer()
        {
            ServersOrderByEmail?.Invoke(this, null);
            return true;
        }

        public virtual bool OrderByUrlServer()
        {
            ServersOrderByUrl?.Invoke(this, null);
            return true;
        }

        /// <summary>
        /// Returns false with a localized message at the first failed check, or true with an empty
        /// message. Pass pDest when editing and leave it null when adding.
        /// </summary>
        public bool ValidateServer(out string pErrorMessage, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pSource, Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig pDest = null)
        {
            if (string.IsNullOrEmpty(pSource.ServerUrl))
            {
                pErrorMessage = CoreLoc.Translated.StrCheckServerName;
                return false;
            }
            
            // A config marked as having a password must also carry an email.
            if ( (pSource.HasPassword ) && string.IsNullOrEmpty(pSource.ServerEmail) )
            {
                pErrorMessage = CoreLoc.Translated.StrEnterYourEmail;
                return false;
            }
            
            // A URL already in Servers counts as a duplicate unless pDest is given with the same
            // URL as pSource. So an edit that keeps the URL passes even though Exists finds that
            // URL in the list.
            if (Servers.Exists(server => { return server.ServerUrl == pSource.ServerUrl; })  && (pDest == null || (pSource.ServerUrl != pDest.ServerUrl)))
            {
                pErrorMessage = CoreLoc.Translated.StrAServerWithThatAddressAlreadyExists;
                return false;
            }
            
            try
            {
                // The Uri is built only to test that the URL parses, and the result is discarded.
                // A value without the https scheme gets it prepended first, so a bare host name is
                // accepted. A UriFormatException maps to the same message as an empty URL.
                if (pSource.ServerUrl.StartsWith(@"https://"))
                {
                    Uri uri = new Uri(pSource.ServerUrl);
                }
                else
                {
                    Uri uri = new Uri(@"https://" + pSource.ServerUrl);
                }

                pErrorMessage = string.Empty;
                return true;
            }
            catch (UriFormatException)
            {
                pErrorMessage = CoreLoc.Translated.StrCheckServerName;
                return false;
            }
        }
        
        /// <summary>
        /// Every icon is replaced with the result of ServerConfig.ValidatedVectorIcon, and a list
        /// whose Servers is null is left untouched.
        /// </summary>
        protected static void ValidateServerIcons(Mirilix.Studio.Client.SDK.ServerManagement.ServerList pServers)
        {
            if (pServers.Servers != null)
            {
                foreach (var server in pServers.Servers)
                {
                    server.ServerIcon = Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig.ValidatedVectorIcon(server.ServerIcon);
                }
            }
        }

        /// <summary>
        /// Sets the active tenant by given endpoint.
        /// </summary>
        /// <param name="pEndpoint">The endpoint.</param>
        public void SetActive(string pEndpoint, bool pSaveToPreferences = true)
        {
            // The match is an exact, case-sensitive string comparison on ServerUrl.
            Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server = Servers.FirstOrDefault(a => a.ServerUrl == pEndpoint);

            if (server == null)
            {
                // An unknown endpoint becomes a new config with three empty strings and goes
                // through AddServer; if AddServer returns false, nothing changes and Save is not
                // called.
                Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig newServer = new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(pEndpoint, "", "", "");
                if (!AddServer(newServer))
                    return;

                server = newServer;
            }

            // While PromptChooseServer is true, the active server is left alone and no event
            // fires, but Save is still called.
            if (!PromptChooseServer)
            {
                _serverList.Active = server;

                // Preferences are written from _serverList.Active after the assignment, so they
                // hold the chosen config's URL, email and password.
                if (pSaveToPreferences)
                {
                    Keg.StudioURL = _serverList.Active.ServerUrl;
                    Keg.SessionUserEmail = _serverList.Active.ServerEmail;
                    Keg.SessionUserPassword = _serverList.Active.ServerPassword;
                }

                // The event is raised only after Active and, when asked for, the preferences are
                // updated, so handlers see the new state.
                ActiveServerChanged?.Invoke(this, _serverList.Active);
            }

            Save();
        }

        /// <summary>
        /// Clears the password of the active config in place. Because edit and source refer to the
        /// same object, EditServer receives that one changed instance twice. The four listed
        /// credential modes are reset to Default, and any other mode is kept.
        /// </summary>
        public void WipeActivePassword()
        {
            var edit = _serverList.Active;
            Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig source = edit;
            
            edit.ServerPassword = string.Empty;
            if (edit.RequestedAuthMode == StudioCredentialType.Mirilix ||
                edit.RequestedAuthMode == StudioCredentialType.ActiveDirectoryCredentialsOnly ||
                edit.RequestedAuthMode == StudioCredentialType.GoogleOpenId ||
                edit.RequestedAuthMode == StudioCredentialType.AzureOpenIdV1)
            {
                edit.RequestedAuthMode = StudioCredentialType.Default;
            }

            EditServer(edit, source);
        }

        public abstract void Save();

        #region Private and protected methods

        /// <summary>
        /// Moves up or down with one position.
        /// </summary>
        /// <param name="serverConfig">The server configuration.</param>
        /// <param name="moveToUp">if set to <c>true</c> [move to up].</param>
        protected bool MoveUpOrDownWithOnePosition(Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig serverConfig, bool moveToUp)
        {
            // Swaps the config with its neighbour in place. For example, moving B up in [A, B, C]
            // finds index 1 and swaps it with index 0, giving [B, A, C]. Moving A up (index 0) or
            // C down (the last index) returns false and leaves the list as it is. No event is
            // raised and Save is not called here.
            var index = _serverList.Servers.IndexOf(serverConfig);

            if (moveToUp ? index <= 0 : index >= _serverList.Servers.Count - 1)
            {
                return false;
            }

            var sourcePosition = _serverList.Servers[index];
            if (moveToUp)
            {
                _serverList.Servers[index] = _serverList.Servers[index - 1];
                _serverList.Servers[index - 1] = sourcePosition;
            }
            else
            {
                _serverList.Servers[index] = _serverList.Servers[index + 1];
                _serverList.Servers[index + 1] = sourcePosition;
            }

            return true;

        }

        /// <summary>
        /// Encodes or decodes the passwords.
        /// </summary>
        /// <param name="pServers">The servers.</param>
        /// <param name="pFunction">The function.</param>
        /// <returns></returns>
        protected static Mirilix.Studio.Client.SDK.ServerManagement.ServerList EncodeOrDecodePasswords(Mirilix.Studio.Client.SDK.ServerManagement.ServerList pServers, Func<string, string> pFunction)
        {
            // A new list is built and pServers keeps its own passwords. Active is copied
            // separately from the Servers entries, so the new Active is a different object from
            // every entry in newList.Servers. Besides the constructor arguments, only ServerIcon,
            // ServerName and IsCloudServer are copied.
            var newList = new Mirilix.Studio.Client.SDK.ServerManagement.ServerList();
            if (pServers.Active != null)
            {
                newList.Active = new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(pServers.Active.ServerUrl, pServers.Active.ServerEmail, pFunction(pServers.Active.ServerPassword), pServers.Active.ServerUserName, pServers.Active.RequestedAuthMode, pServers.Active.PreferencesEmail)
                {
                    ServerIcon = pServers.Active.ServerIcon,
                    ServerName = pServers.Active.ServerName,
                    IsCloudServer = pServers.Active.IsCloudServer
                };
            }

            if (pServers.Servers != null)
            {
                foreach (Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig server in pServers.Servers)
                {
                    Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig newServer = new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(server.ServerUrl, server.ServerEmail, pFunction(server.ServerPassword), server.ServerUserName, server.RequestedAuthMode, server.PreferencesEmail)
                    {
                        ServerIcon = server.ServerIcon,
                        ServerName = server.ServerName,
                        IsCloudServer = server.IsCloudServer
                    };
                    // This assumes a new ServerList starts with a non-null Servers collection.
                    newList.Servers.Add(newServer);
                }
            }

            return newList;
        }

        /// <summary>
        /// This is the inverse of EncodePassword and applies its steps in reverse order: first
        /// unzip the hex text, then complement. Null or empty input gives an empty string, which is
        /// also what EncodePassword returns for an empty password.
        /// </summary>
        protected static string DecodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
            {
                return string.Empty;
            }
            return XOR(PDFUtil.ZippedHexStringToString(pPassword));
        }

        protected static string EncodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
            {
                return string.Empty;
            }
            return PDFUtil.StringToZippedHexString(XOR(pPassword));
        }

        /// <summary>
        /// Takes the bitwise complement of the low eight bits of each char; for example, 0x41
        /// becomes 0xBE. For chars up to 0xFF this is its own inverse, which is how EncodePassword
        /// and DecodePassword can share it.
        /// </summary>
        protected static string XOR(string pString)
        {
            var result = new StringBuilder();
            var stringBytes = pString;
            foreach (char t in stringBytes)
            {
                byte bytes = (byte)t;
                bytes = (byte)(~bytes);
                result.Append((char)bytes);
            }
            return result.ToString();
        }

        #endregion

    }
}
