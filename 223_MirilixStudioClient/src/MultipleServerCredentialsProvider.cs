using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Security.Principal;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Object for sharing per-session settings, such as the server and log-in information in Studio.
    /// </summary>
    public class MultipleServerCredentialsProvider : ICredentialsProvider, IServersProvider
    {
        /// <summary>
        /// Holds the server configurations.
        /// </summary>
        [DataContract]
        protected class ServerConfigs
        {
            [DataMember]
            public List<ServerConfig> servers;
            [DataMember]
            public ServerConfig active;

            public ServerConfigs()
            {
                servers = new List<ServerConfig>();
            }

            public ServerConfigs Clone()
            {
                var result = new ServerConfigs();
                if (active != null)
                    result.active = new ServerConfig()
                    {
                        ServerURL = active.ServerURL,
                        ServerPassword = active.ServerPassword,
                        ServerUserName = active.ServerUserName,
                        ServerEmail = active.ServerEmail,
                        RequestedAuthMode = active.RequestedAuthMode
                    };
                if (servers != null)
                    result.servers = servers.Select(a => new ServerConfig()
                    {
                        ServerUserName = a.ServerUserName,
                        ServerPassword = a.ServerPassword,
                        ServerURL = a.ServerURL,
                        ServerEmail = a.ServerEmail,
                        RequestedAuthMode = a.RequestedAuthMode
                    }).ToList();
                return result;
            }
        }

        /// <summary>
        /// Whether this provider instance supports changing servers via user interface
        /// interaction (not including the initial server).
        /// </summary>
        public virtual bool SupportsModifyingServerURLs
        {
            get { return true; }
        }

        /// <summary>
        /// Contains all the server configuration entries.
        /// </summary>
        protected ServerConfigs m_oServerConfigs;

        /// <summary>
        /// Previously active server
        /// </summary>
        private ServerConfig _previouslyActive;

        private readonly Action<string> _saver;
        private readonly Func<string, string> _encoder;
        private readonly Func<string, string> _decoder;
        protected bool ForceWindowsAuth;

        /// <summary>
        /// Initialize a credentials provider with the settings cache, a function to save new cached settings,
        /// and (optionally) authentication credentials for different servers.
        /// </summary>
        /// <param name="settingsCache">The settings cache to initialize the provider with. This can be null.</param>
        /// <param name="activeServerURL">The server this session should initially log into. This must not be null.</param>
        /// <param name="SaveFunction">The function to call when the Save function is called on the settings provider.</param>
        public MultipleServerCredentialsProvider(string settingsCache, string activeServerURL, Action<string> SaveFunction, Func<string, string> EncodeFunction, Func<string, string> DecodeFunction)
        {
            _saver = SaveFunction;
            _encoder = EncodeFunction;
            _decoder = DecodeFunction;
            ForceWindowsAuth = false;
            // An empty URL falls back to the default host, but a null URL passes through and later
            // fails in ValidateServerUrl.
            if (activeServerURL == "") { activeServerURL = "studio.example"; }

            try
            {
                // The policy key is read from the local machine hive, so one setting applies to
                // every user on the computer. Any failure while reading it, including a value that
                // is not an int, is swallowed and leaves Windows sign-in optional.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Revu\Studio", false))
                if (key != null)
                {
                    object regValue = key.GetValue("WindowsAuthenticationOnly");
                    if (regValue != null)
                    {
                        // Only the exact value 1 forces Windows sign-in; any other number leaves
                        // it off.
                        ForceWindowsAuth = (((int)regValue) == 1);
                    }
                }
            }
            catch { }

            // A cache that fails to parse or decode is discarded. The provider then starts again
            // from an empty list with a fresh entry for activeServerURL.
            try
            {
                if (InitializeWithCache(settingsCache, activeServerURL))
                    return;
            }
            catch
            {
                //Cache could not be loaded, suppress and create clean config data
            }
            // This is non-null when the cache parsed but had no usable active server. In that case
            // the saved server list is kept and a new entry is added to it.
            if (m_oServerConfigs == null)
            {
                m_oServerConfigs = new ServerConfigs();
            }
            ActivateNewServer(activeServerURL);
        }

        private bool InitializeWithCache(string cache, string activeServerURL)
        {
            if (!string.IsNullOrEmpty(cache))
            {
                var ms = new MemoryStream(Encoding.UTF8.GetBytes(cache));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(ServerConfigs));

                // Missing JSON members come back as null because the data contract constructor is
                // not run. An empty servers array is fine, but a missing one makes
                // DecodeServerConfig throw, and the constructor then starts from scratch.
                var serverData = (ServerConfigs)ser.ReadObject(ms);

                // Passwords are decoded before the config is stored, so they are held in memory in
                // plain form and encoded again only in a clone during Save.
                DecodeServerConfig(serverData);

                m_oServerConfigs = serverData;

                // Entries with a blank URL would break the ToLower comparisons used throughout the
                // class, so they are dropped here.
                m_oServerConfigs.servers.RemoveAll(a => string.IsNullOrWhiteSpace(a.ServerURL));

                //Fix up corrupted cache:
                if (m_oServerConfigs.active != null && string.IsNullOrWhiteSpace(m_oServerConfigs.active.ServerURL)) { m_oServerConfigs.active = null; }
                if (m_oServerConfigs.active == null)  //Cache file was corrupt
                {
                    // The match is case-sensitive here, unlike ChangeActiveServer. The active
                    // server is taken from the list itself, so it is the same object as the list
                    // entry, whereas a deserialized active server is a separate copy.
                    m_oServerConfigs.active = m_oServerConfigs.servers.FirstOrDefault(p => p.ServerURL == activeServerURL);
                    _previouslyActive = m_oServerConfigs.active;
                }
                if (m_oServerConfigs.active != null)
                    return true;
            }
            return false; //Loading from cache failed
        }

        /// <summary>
        /// Returns the list of saved servers.
        /// </summary>
        public List<ServerConfig> Servers
        {
            get { return m_oServerConfigs.servers; }
        }

        /// <summary>
        /// Returns the currently selected server.
        /// </summary>
        public ServerConfig Active
        {
            get { return m_oServerConfigs.active; }
        }

        /// <summary>
        /// Save the current settings to the cache.
        /// </summary>
        public void Save()
        {
            // The clone lets the passwords be encoded for storage without overwriting the plain
            // values held in memory.
            var cloned = m_oServerConfigs.Clone();
            EncodeServerConfig(cloned);
            var ser = new DataContractJsonSerializer(typeof(ServerConfigs));

            var ms = new MemoryStream();
            ser.WriteObject(ms, cloned);
            // Rewind the stream so the reader returns the JSON just written rather than an empty
            // string.
            ms.Position = 0;
            var sr = new StreamReader(ms);
            _saver(sr.ReadToEnd());
        }

        private void EncodeServerConfig(ServerConfigs cloned)
        {
            if (cloned.active != null)
            {
                cloned.active.ServerPassword = _encoder(cloned.active.ServerPassword);
            }

            // Every password is passed through the encoder, including null and empty ones, so the
            // encoder must accept those.
            cloned.servers.ForEach(a => a.ServerPassword = _encoder(a.ServerPassword));
        }

        private void DecodeServerConfig(ServerConfigs deserial)
        {
            if (deserial.active != null)
            {
                deserial.active.ServerPassword = _decoder(deserial.active.ServerPassword);
            }

            deserial.servers.ForEach(a => a.ServerPassword = _decoder(a.ServerPassword));
        }

        /// <summary>
        /// Change the active server URL to be the server that already exists with the given URL if it exists;
        /// otherwise, creates a new server in the active server list.
        /// </summary>
        public virtual void ChangeActiveServer(string pNewServerURL)
        {
            var previous = _previouslyActive = m_oServerConfigs.active;
            // This compares URLs ignoring case; a null argument throws here. The matched list
            // entry becomes the active server itself.
            m_oServerConfigs.active = m_oServerConfigs.servers.FirstOrDefault(a => a.ServerURL.ToLower() == pNewServerURL.ToLower());
            // The temporary password belongs to the previous server and must not carry over to the
            // new one.
            TempPassword = null;

            if (m_oServerConfigs.active == null)
            {
                ActivateNewServer(pNewServerURL);
                _previouslyActive = previous;
            }
            OnServersChanged();
        }

        /// <summary>
        /// Remove the server configuration for the server with the given base URL, if it exists and ignoring case sensitivity.
        /// </summary>
        /// <param name="URLToRemove"></param>
        public virtual void RemoveServer(string URLToRemove)
        {
            m_oServerConfigs.servers.RemoveAll(a => a.ServerURL.ToLower() == URLToRemove.ToLower());
            // A removed server must not stay as the previous selection, so it falls back to the
            // current active server.
            if (_previouslyActive != null && _previouslyActive.ServerURL.Equals(URLToRemove, StringComparison.OrdinalIgnoreCase))
            {
                _previouslyActive = m_oServerConfigs.active;
            }
            Save();

            if(ServersChangedEvent != null)
                ServersChangedEvent(this, null);
        }

        /// <summary>
        /// Called when some server parameter change
        /// </summary>
        public EventHandler ServersChangedEvent { get; set; }

        public void ActivateNewServer(string newServerUrl)
        {
            // The new entry is created fresh with no credentials, even if a server with the same
            // URL is already listed. It is added to the list and then saved twice: once in
            // CreateNewServer and once here.
            _previouslyActive = m_oServerConfigs.active;
            m_oServerConfigs.active = CreateNewServer(newServerUrl, "", "");
            Save();
        }

        public virtual ServerConfig CreateNewServer(string newServerURL, string email, string password)
        {
            // This throws UriFormatException before anything is added when the host part cannot
            // form a valid https URI.
            ValidateServerUrl(newServerURL);

            if (m_oServerConfigs.servers == null) { m_oServerConfigs.servers = new List<ServerConfig>(); }

            var newServer = new ServerConfig();

            newServer.ServerURL = newServerURL;
            newServer.ServerUserName = email;
            newServer.ServerPassword = password;

            m_oServerConfigs.servers.Add(newServer);
            Save();

            OnServersChanged();

            return newServer;
        }

        private void OnServersChanged()
        {
            if (ServersChangedEvent != null)
                ServersChangedEvent(this, null);
        }

        private static void ValidateServerUrl(string newServerURL)
        {
            // The Uri is built only to make invalid input throw; the object itself is not used.
            var uri = new Uri("https://" + newServerURL);
        }

        /// <summary>
        /// Returns the currently logged-in Studio URL (without the HTTP bit).
        /// </summary>
        public string URL
        {
            get { return (m_oServerConfigs.active == null) ? "" : m_oServerConfigs.active.ServerURL; }
        }

        public string Email
        {
            // Falls back to the user name when no e-mail is stored. For example, an entry with a
            // ServerUserName and a null ServerEmail reports the user name as its e-mail.
            get { return m_oServerConfigs.active == null ? string.Empty : m_oServerConfigs.active.ServerEmail ?? m_oServerConfigs.active.ServerUserName; }
            set
            {
                if (m_oServerConfigs.active != null) m_oServerConfigs.active.ServerEmail = value;
            }
        }

        /// <summary>
        /// Gets the saved password of the currently active server.
        /// </summary>
        public string Password
        {
            get { return (m_oServerConfigs.active == null) ? "" : m_oServerConfigs.active.ServerPassword; }
        }

        /// <summary>
        /// Clears the password without clearing the currently logged-in e-mail.
        /// </summary>
        public void ClearPassword()
        {
            // This requires an active server and throws if none is set. The active config and its
            // matching list entry can be separate objects, so both are cleared.
            m_oServerConfigs.active.ServerPassword = null;
            m_oServerConfigs.active.RequestedAuthMode = RequestedAuthenticationMode.StudioCredentialsOnly;
            TempPassword = null;
            var server = m_oServerConfigs.servers.FirstOrDefault(ActiveServerUrlEquals);
            if (server != null)
            {
                server.ServerPassword = null;
                server.RequestedAuthMode = RequestedAuthenticationMode.StudioCredentialsOnly;
            }
            Save();
        }

        /// <summary>
        /// Clears the password and e-mail, effectively logging out, even if no log-in information has been
        /// entered yet.
        /// </summary>
        public void Clear()
        {
            m_oServerConfigs.active.ServerUserName = null;
            m_oServerConfigs.active.ServerPassword = null;
            m_oServerConfigs.active.RequestedAuthMode = RequestedAuthenticationMode.StudioCredentialsOnly;
            TempPassword = null;
            var server = m_oServerConfigs.servers.FirstOrDefault(ActiveServerUrlEquals);
            if (server != null)
            {
                server.ServerUserName = null;
                server.ServerPassword = null;
                server.RequestedAuthMode = RequestedAuthenticationMode.StudioCredentialsOnly;
            }
            Save();
        }

        private bool ActiveServerUrlEquals(ServerConfig a)
        {
            return a.ServerURL.ToLower() == m_oServerConfigs.active.ServerURL.ToLower();
        }

        public string TempPassword { get; private set; }

        /// <summary>
        /// Updates the account credentials (e-mail and password) stored for the currently active server.
        /// </summary>
        /// <param name="pUserName"></param>
        /// <param name="pPassword"></param>
        /// <param name="pRememberPassword"></param>
        /// <param name="mode"></param>
        public void UpdateCredentials(string pUserName, string pPassword, bool pRememberPassword, RequestedAuthenticationMode mode)
        {
            m_oServerConfigs.active.ServerUserName = pUserName;
            m_oServerConfigs.active.RequestedAuthMode = mode;
            // A null password leaves the stored password as it was. When remembering is off, an
            // empty string is stored instead, but TempPassword still keeps the typed value for
            // this session.
            if (pPassword != null)
                m_oServerConfigs.active.ServerPassword = pRememberPassword ? pPassword : "";

            var server = m_oServerConfigs.servers.FirstOrDefault(ActiveServerUrlEquals);
            if (server != null)
            {
                server.ServerUserName = pUserName;
                server.RequestedAuthMode = mode;
                if (pPassword != null) server.ServerPassword = pRememberPassword ? pPassword : "";
            }
            if (pPassword != null)
                TempPassword = pPassword;
            Save();
        }

        public void ClearServerCredentials(string pServerURL)
        {
            List<ServerConfig> configs = m_oServerConfigs.servers.Where(a => a.ServerURL.ToLower() == pServerURL.ToLower()).ToList();
            // The active config may be a separate object from the list entry, for example after
            // loading from cache, so it is cleared as well.
            if (m_oServerConfigs.active.ServerURL.ToLower() == pServerURL.ToLower())
                configs.Add(m_oServerConfigs.active);

            foreach (ServerConfig sc in configs)
            {
                sc.ServerPassword = "";
                sc.ServerUserName = "";
            }

            Save();
        }

        /// <summary>
        /// Moves the server with the given URL up one in the server list.
        /// </summary>
        /// <param name="pServerURL">URL of the server that should be moved up.</param>
        public void MoveServerUp(string pServerURL)
        {
            // Single throws if no server or more than one server matches the URL ignoring case.
            // Reordering is not saved here.
            ServerConfig localCopy = m_oServerConfigs.servers.Single(a => a.ServerURL.ToLower() == pServerURL.ToLower());
            int currentIndex = m_oServerConfigs.servers.IndexOf(localCopy);
            if (currentIndex == 0) { return; }

            currentIndex--;
            m_oServerConfigs.servers.Remove(localCopy);
            m_oServerConfigs.servers.Insert(currentIndex, localCopy);
            OnServersChanged();
        }

        /// <summary>
        /// Moves the server with the given URL down one in the server list.
        /// </summary>
        /// <param name="pServerURL">URL of the server that should be moved down.</param>
        public void MoveServerDown(string pServerURL)
        {
            ServerConfig localCopy = m_oServerConfigs.servers.Single(a => a.ServerURL.ToLower() == pServerURL.ToLower());
            int currentIndex = m_oServerConfigs.servers.IndexOf(localCopy);
            if (currentIndex == m_oServerConfigs.servers.Count - 1) { return; }

            currentIndex++;
            m_oServerConfigs.servers.Remove(localCopy);
            m_oServerConfigs.servers.Insert(currentIndex, localCopy);
            OnServersChanged();
        }

        public void SortByURL()
        {
            // This ordinal-culture CompareTo on URLs is case- and culture-sensitive, and it throws
            // if a URL is null.
            m_oServerConfigs.servers.Sort((a, b) => a.ServerURL.CompareTo(b.ServerURL));
            OnServersChanged();
        }

        public void SortByEmail()
        {
            // string.Compare orders a null e-mail before any other value, so entries without an
            // e-mail sort first.
            m_oServerConfigs.servers.Sort((a, b) => string.Compare(a.ServerEmail, b.ServerEmail));
            OnServersChanged();
        }

        /// <summary>
        /// Updates the server config for server with URL pOldServerURL with the new configuration data.
        /// </summary>
        /// <param name="pOldServerURL">The old server URL. This can be the same as pNewServerURL if the URL hasn't changed.</param>
        /// <param name="pNewServerURL">The new server URL. This can be the same as pOldServerURL if the URL hasn't changed.</param>
        /// <param name="pServerEmail">The new server account email.</param>
        /// <param name="pServerPassword">The new server account password.</param>
        public virtual ServerConfig UpdateServer(string pOldServerURL, string pNewServerURL, string pServerEmail,
            string pServerPassword, RequestedAuthenticationMode pRequestedAuthMode)
        {
            // The active config is not updated here, even when it is the server being edited, and
            // nothing is saved.
            ServerConfig serverConfig = m_oServerConfigs.servers.Single(a => a.ServerURL.ToLower() == pOldServerURL.ToLower());
            serverConfig.ServerURL = pNewServerURL;
            serverConfig.ServerUserName = pServerEmail;
            serverConfig.ServerPassword = pServerPassword;
            serverConfig.RequestedAuthMode = pRequestedAuthMode;
            OnServersChanged();
            return serverConfig;
        }



        /// <summary>
        /// Returns whether there is a saved password for the currently logged in server.
        /// </summary>
        public bool HasRememberedPassword
        {
            get { return m_oServerConfigs.active.HasPassword; }
        }

        public RequestedAuthenticationMode RequestedAuthMode
        {
            get
            {
                // The machine policy overrides whatever mode is stored for the active server.
                if (WindowsAuthenticationOnly) return RequestedAuthenticationMode.ActiveDirectoryCredentialsOnly;
                return m_oServerConfigs.active.RequestedAuthMode;
            }
            set
            {
                m_oServerConfigs.active.RequestedAuthMode = value;
                Save();
            }
        }

        /// <summary>
        /// The requested mode as the sign-in code names it: Active Directory or Studio credentials.
        /// </summary>
        StudioCredentialType ICredentialsProvider.RequestedAuthMode
        {
            get
            {
                return RequestedAuthMode == RequestedAuthenticationMode.ActiveDirectoryCredentialsOnly
                    ? StudioCredentialType.ActiveDirectoryCredentialsOnly
                    : StudioCredentialType.StudioCredentialsOnly;
            }
            set
            {
                RequestedAuthMode = value == StudioCredentialType.ActiveDirectoryCredentialsOnly
                    ? RequestedAuthenticationMode.ActiveDirectoryCredentialsOnly
                    : RequestedAuthenticationMode.StudioCredentialsOnly;
            }
        }

        /// <summary>
        /// Stores the e-mail and password for the active server, remembering the password, under the
        /// mode already requested.
        /// </summary>
        void ICredentialsProvider.UpdateCredentials(string pEmail, string pPassword)
        {
            UpdateCredentials(pEmail, pPassword, true, RequestedAuthMode);
        }

        /// <summary>
        /// Under the policy the signed-in Windows account name is used, not the stored user name.
        /// </summary>
        public string UserName => WindowsAuthenticationOnly ? WindowsIdentity.GetCurrent().Name : m_oServerConfigs.active == null ? string.Empty : m_oServerConfigs.active.ServerUserName;


        public ServerConfig PreviouslyActive => _previouslyActive;

        public bool WindowsAuthenticationOnly => ForceWindowsAuth;

        public virtual bool StudioDisabled => false;
    }
}
