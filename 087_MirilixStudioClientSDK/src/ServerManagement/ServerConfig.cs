using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;


namespace Mirilix.Studio.Client.SDK.ServerManagement
{
    [DebuggerDisplay("ServerConfig {ServerUrl}")]
    public class ServerConfig : IEquatable<ServerConfig>
    {

        /// <summary>
        /// Null URL and credential arguments become empty strings, so those properties are never
        /// null after construction. The icon and preferences email may stay null.
        /// </summary>
        public ServerConfig(string pUrl, string pEmail = "", string pPassword = "", string pUser = "", StudioCredentialType pMode = StudioCredentialType.StudioCredentialsOnly, string preferencesEmail = null, string serverIcon    = null)
        {
            ServerUrl = pUrl ?? string.Empty;
            PreferencesEmail = preferencesEmail;
            ServerEmail = pEmail ?? string.Empty;
            ServerPassword = pPassword ?? string.Empty;
            ServerUserName = pUser ?? string.Empty;
            ServerIcon = serverIcon;
            RequestedAuthMode = pMode;
        }

        
        /// <summary>
        /// Url of requested server.  Should not include "/api/", "http://", "https://" or 
        /// "http://api." or "https://api."
        /// </summary>
        public string ServerUrl { get; set; }


        public string PreferencesEmail { get; set; }

        /// <summary>
        /// Username for login.  This may be displayed by mirilix client, but will not be stored anywhere.
        /// Empty if user wants to login without specifying a password
        /// </summary>
        public string ServerEmail { get; set; }


        /// <summary>
        /// Password for login.  This may be displayed by mirilix client, but will not be stored anywhere.
        /// Empty if user wants to login without specifying a password
        /// </summary>
        public string ServerPassword { get; set; }

        /// <summary>
        /// Username when logging in under "downloads only" mode.  This is a username provided
        /// by the studio api ServerClient that allows login by local BAM accounts.
        /// </summary>
        public string ServerUserName { get; set; }

        /// <summary>
        /// Friendly name that can be stored for display purposes, but is not used in 
        /// a login request.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Icon as an embedded SVG for display purposes. The "viewBox" of the SVG must be 0 0 16 16 for
        /// proper display in various places in DNA and other clients.
        /// </summary>
        public string ServerIcon { get; set; }

        /// <summary>
        /// True if this serverconfig represents a Mirilix-hosted server
        /// </summary>
        public bool IsCloudServer { get; set; }

        public StudioCredentialType RequestedAuthMode { get; set; }

        /// <summary>
        /// A key of this server's entry in the saved server list, made once when the entry is made.
        /// </summary>
        public string ServerSecretKey { get; set; }


        [JsonIgnore]
        public bool HasPassword => !string.IsNullOrEmpty(ServerPassword);

        static string TrimHttp(String ServerUrl)
        {
            if (string.IsNullOrWhiteSpace(ServerUrl))
                return "";

            if (ServerUrl.StartsWith("http://"))
                ServerUrl = ServerUrl.Substring("http://".Length);

            else if (ServerUrl.StartsWith("https://"))
                ServerUrl = ServerUrl.Substring("https://".Length);

            return ServerUrl.TrimEnd('/');
        }

        /// <summary>
        /// Equality depends only on the URL, ignoring scheme, trailing slashes and case.
        /// GetHashCode is not overridden to match, so hashed collections may not treat equal
        /// configs as one.
        /// </summary>
        public bool Equals(ServerConfig other)
        {
            // A null other compares as "", so it equals a config whose URL is blank.
            return ServerUrlEquals(this.ServerUrl, other?.ServerUrl ?? "");
        }
        public static bool ServerUrlEquals(string firstUrl, string secondUrl)
        {
            return string.Equals(TrimHttp(firstUrl), TrimHttp(secondUrl), StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Always eight asterisks whatever the password length, so the length is never shown.
        /// </summary>
        public string DisplayedPassword()
        {
            if (!this.HasPassword)
                return string.Empty;
            return "********";
        }
        public StudioCredentials GetCredentials()
        {
            return new StudioCredentials(ServerEmail, ServerPassword,RequestedAuthMode);
        }
        /// <summary>
        /// Returns the string unchanged if it parses as XML, otherwise "". This only checks that it
        /// is well-formed, not that it is an SVG.
        /// </summary>
        public static string ValidatedVectorIcon(string iconString)
        {
            if (string.IsNullOrEmpty(iconString))
            {
                return string.Empty;
            }

            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external entities and DTDs are not fetched while parsing.
                xml.XmlResolver = null;
                xml.LoadXml(iconString);
                return iconString;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
