/*
 * Keeps a list of server entries with one active entry, stored as JSON in the preferences store.
 * InitializeServers needs the preferences to be loaded first. It rebuilds the list from the stored
 * JSON with passwords decoded, and falls back to a single default entry when nothing usable is
 * found. SetActive copies the active entry's URL, email and password into the preferences and
 * calls Save. Save serializes a copy with encoded passwords, so the entries in memory keep plain
 * text. ValidateServer checks a new or edited entry against the list before AddServer or
 * EditServer applies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Mirilix.Core.Application.Properties;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK;
using Newtonsoft.Json;

namespace Mirilix.Core.Application
{
    public class ServerConfig : IEquatable<ServerConfig>
    {
        /// <summary>
        /// Null arguments become empty strings, so later null-or-empty checks and URL comparisons
        /// never meet null.
        /// </summary>
        public ServerConfig(string pUrl, string pEmail = "", string pPassword = "", string pUser = "",
            StudioCredentialType pMode = StudioCredentialType.Default)
        {
            ServerURL = pUrl ?? string.Empty;
            ServerEmail = pEmail ?? string.Empty;
            ServerPassword = pPassword ?? string.Empty;
            ServerUserName = pUser ?? string.Empty;
            RequestedAuthMode = pMode;
        }

        public string ServerURL { get; set; }
        public string ServerEmail { get; set; }
        public string ServerPassword { get; set; }
        public string ServerUserName { get; set; }

        public StudioCredentialType RequestedAuthMode { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived flag out of the stored JSON; DisplayedPassword and
        /// ValidateServer rely on it.
        /// </summary>
        [JsonIgnore]
        public bool HasPassword => !string.IsNullOrEmpty(ServerPassword);

        /// <summary>
        /// SetActive writes the active URL into StudioURL, so the active entry is the one reported
        /// as not editable.
        /// </summary>
        [JsonIgnore]
        public bool Editable => ServerURL != APreferences.Keg.StudioURL; // this one is not editable

        #region IEquatable

        /// <summary>
        /// Equality is by URL alone, ignoring case, so entries with different credentials but the
        /// same URL compare equal; ValidateServer and EditServer instead compare URLs with
        /// case-sensitive ==.
        /// </summary>
        public bool Equals(ServerConfig other)
        {
            return string.Equals(ServerURL, other.ServerURL, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        /// <summary>
        /// Returns the same fixed mask for any stored password, so the password's length is not
        /// shown; returns empty when there is none.
        /// </summary>
        public string DisplayedPassword()
        {
            if (HasPassword)
                return "********";
            else
                return string.Empty;
        }

        public StudioCredentials GetCredentials()
        {
            return new StudioCredentials(ServerEmail, ServerPassword, RequestedAuthMode);
        }
    }

    public class ServerConfigs
    {
        public ServerConfigs()
        {
            Servers = new List<ServerConfig>();
        }

        public List<ServerConfig> Servers { get; set; }
        /// <summary>
        /// Null until SetActive runs; SetActive and EditServer read from it directly.
        /// </summary>
        public ServerConfig Active { get; set; }

        public void AddServer(ServerConfig pAddServer)
        {
            Servers.Add(pAddServer);
        }

        /// <summary>
        /// Returns false with a resource message on the first rule that fails; pDest is the entry
        /// being edited, or null when adding.
        /// </summary>
        public bool ValidateServer(out string pErrorMessage, ServerConfig pSource, ServerConfig pDest = null)
        {   
            if (string.IsNullOrEmpty(pSource.ServerURL))
            {
                pErrorMessage = Resources.StrCheckServerName;
                return false;
            }

            // A password without an email is rejected; an email alone passes.
            if (pSource.HasPassword && string.IsNullOrEmpty(pSource.ServerEmail))
            {
                pErrorMessage = Resources.StrEnterYourEmail;
                return false;
            }

            var serverExists = Servers.Exists(server => server.ServerURL == pSource.ServerURL);
            var editMode = pDest != null;
            // Example: adding a URL already in the list fails; editing entry a.com and keeping URL
            // a.com passes because the URL is unchanged, while renaming it to another URL already
            // listed fails.
            if (serverExists && ((editMode && (pSource.ServerURL != pDest.ServerURL)) || !editMode))
            {
                pErrorMessage = Resources.StrServerExists;
                return false;
            }

            try
            {
                if (pSource.ServerURL.StartsWith("https://"))
                {
                    var url = new Uri(pSource.ServerURL);
                }
                else
                {
                    var url = new Uri("https://" + pSource.ServerURL);
                }

                pErrorMessage = string.Empty;
                return true;
            }
            catch (UriFormatException)
            {
                pErrorMessage = Resources.StrCheckServerName;
                return false;
            }
        }

        /// <summary>
        /// Replaces the entry whose URL matches pDest with pSource; if that entry was active,
        /// SetActive reselects it by the new URL, which also saves. Returns false when no entry
        /// matches; otherwise it saves only through SetActive.
        /// </summary>
        public bool EditServer(ServerConfig pSource, ServerConfig pDest)
        {
            if (Servers.Exists(server => server.ServerURL == pDest.ServerURL))
            {
                var index = Servers.FindIndex(server => server.ServerURL == pDest.ServerURL);
                Servers[index] = pSource;
                if (Active.ServerURL == pDest.ServerURL)
                {
                    SetActive(pSource.ServerURL);
                }

                return true;
            }

            return false;
        }

        public void RemoveServer(ServerConfig pRemoveServer)
        {
            Servers.Remove(pRemoveServer);
        }

        public void SetActive(string pEndpoint)
        {
            Active = Servers.FirstOrDefault(a => a.ServerURL == pEndpoint);
            APreferences.Keg.StudioURL = Active.ServerURL;
            APreferences.Keg.SessionUserEmail = Active.ServerEmail;
            APreferences.Keg.SessionUserPassword = Active.ServerPassword;
            Save();
        }

        /// <summary>
        /// Clear the cached password for the active server
        /// </summary>
        public void WipeActivePassword()
        {
            // Both locals refer to the same object, so the password is cleared in place and
            // EditServer finds the entry by its unchanged URL, re-activating and saving it.
            var pOldActive = Active;
            var pNewActive = Active;
            pNewActive.ServerPassword = string.Empty;
            EditServer(pNewActive, pOldActive);
        }

        public void Save()
        {
            // Passwords are encoded into a copy, so the entries in memory keep their plain
            // passwords.
            var ServersEncoded = EncodeOrDecodePasswords(this, EncodePassword);
            var serializedservers = JsonConvert.SerializeObject(ServersEncoded);
            APreferences.Keg.StudioServerCache = serializedservers;
        }

        public static ServerConfigs InitializeServers()
        {
            var configs = new ServerConfigs();

            if (!APreferences.Keg.Loaded)
                throw new Exception("Tried to load servers before preferences had loaded");

            var serializedServers = APreferences.Keg.StudioServerCache;
            try
            {
                if (!string.IsNullOrEmpty(serializedServers))
                {
                    var deSerializedServers = JsonConvert.DeserializeObject<ServerConfigs>(serializedServers);
                    var servers = EncodeOrDecodePasswords(deSerializedServers, DecodePassword);
                    // Stored JSON without a server list leaves configs empty, which leads to the
                    // default entry below.
                    if(servers.Servers != null)
                    {
                        configs.Servers = servers.Servers;

                        // With no stored active entry the first server becomes active; SetActive
                        // then looks it up by URL in configs.Servers, so Active ends up as the
                        // list's own instance rather than the deserialized copy.
                        if (servers.Active == null && servers.Servers != null)
                        {
                            servers.Active = servers.Servers[0];
                        }

                        configs.SetActive(servers.Active.ServerURL);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception while reading is swallowed, for example Servers[0] on an empty stored
            // list. If the list is still empty, a default entry is built from the default
            // preference URL and the session credentials and made active.
            if (!configs.Servers.Any())
            {
                var defaultServerConfig = new ServerConfig(APreferences.Keg.StudioURL_Default, APreferences.Keg.SessionUserEmail,
                    APreferences.Keg.SessionUserPassword);
                configs.Servers = new List<ServerConfig>() {defaultServerConfig};
                configs.SetActive(defaultServerConfig.ServerURL);
            }

            return configs;
        }

        /// <summary>
        /// Builds a fresh ServerConfigs of new entries whose passwords pass through pFunction; the
        /// Active copy is a separate object from the matching list entry, and a null list yields an
        /// empty one.
        /// </summary>
        private static ServerConfigs EncodeOrDecodePasswords(ServerConfigs pServers,
            Func<string, string> pFunction)
        {
            var result = new ServerConfigs();

            if (pServers.Active != null)
            {
                result.Active = new ServerConfig(pServers.Active.ServerURL,
                    pServers.Active.ServerEmail,
                    pFunction(pServers.Active.ServerPassword),
                    pServers.Active.ServerUserName,
                    pServers.Active.RequestedAuthMode);
            }

            if(pServers.Servers != null)
            {
                foreach (var server in pServers.Servers)
                {
                    result.Servers.Add(new ServerConfig(server.ServerURL,
                        server.ServerEmail,
                        pFunction(server.ServerPassword),
                        server.ServerUserName,
                        server.RequestedAuthMode));
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses EncodePassword: hex-decode through PDFUtil, then the byte inversion; null or
        /// empty gives empty.
        /// </summary>
        public static string DecodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
                return string.Empty;
            else
                return XOR(PDFUtil.ZippedHexStringToString(pPassword));
        }

        public static string EncodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
                return string.Empty;
            else
                return PDFUtil.StringToZippedHexString(XOR(pPassword));
        }

        /// <summary>
        /// Quick symmetric encryption.
        /// </summary>
        private static string XOR(string pString)
        {
            var result = new StringBuilder();
            foreach (char c in pString)
            {
                // Each char is cut to its low byte and bitwise inverted, e.g. 'A' (0x41) becomes
                // 0xBE; inverting again restores the value only for chars up to 0xFF.
                byte bit = (byte)c;
                bit = (byte)~bit;
                result.Append((char)bit);
            }
            return result.ToString();
        }
    }
}
