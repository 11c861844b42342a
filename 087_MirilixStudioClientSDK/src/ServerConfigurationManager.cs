using Mirilix.Studio.API.Client;
using Mirilix.Core.Utilities.Collaboration.UserAgent;
using Mirilix.Studio.API.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    public class ServerConfigurationManager
    {
        /// <summary>
        /// Lazy defaults to thread-safe creation, so concurrent first reads of Instance all get one
        /// shared object.
        /// </summary>
        static ServerConfigurationManager()
        {
            _instance = new Lazy<ServerConfigurationManager>(() =>
            {
                return new ServerConfigurationManager();
            });
        }

        #region Constants

        /// <summary>
        /// The id for the root folder of a project
        /// </summary>
        public const int RootFolderID = 0;
        /// <summary>
        /// The title height
        /// </summary>
        public static int TITLE_HEIGHT = -1;
        /// <summary>
        /// The row height
        /// </summary>
        public static int ROW_HEIGHT = -1;
        /// <summary>
        /// The file transfer chunksize
        /// </summary>
        public static int FILE_TRANSFER_CHUNK_SIZE_UPLOAD = 100 * 1024; // 100 KB
        /// <summary>
        /// The file transfer chunksize
        /// </summary>
        public static int FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD = 300 * 1024; // 300 KB
        /// <summary>
        /// The data size received for normal requests/responses (in bytes)
        /// </summary>
        public const int MAX_RECEIVED_DATA_SIZE_LARGE = 104857600;
        /// <summary>
        /// Used to enforce a minimum timeout and provide a default value
        /// </summary>
        public const int TIMEOUT_MINIMUM = 60000;
        /// <summary>
        /// The chat timeout
        /// </summary>
        public static int CHAT_TIMEOUT = TIMEOUT_MINIMUM;
        /// <summary>
        /// The max file size
        /// </summary>
        public static long FILE_SIZE_LIMIT = 1073741824L; // 1 GB
        /// <summary>
        /// The max markup size
        /// </summary>
        public static long MARKUP_SIZE_LIMIT = 5 * 1024 * 1024; // 5 MB
        /// <summary>
        /// The max file count
        /// </summary>
        public static int FILE_COUNT_LIMIT = 5000;
        /// <summary>
        /// The session attendee limit
        /// </summary>
        public static int SESSION_ATTENDEE_LIMIT = 32;
        /// <summary>
        /// The server port
        /// </summary>
        public static int PORT = 7398;
        /// <summary>
        /// The inactivity timeout
        /// </summary>
        public static double INACTIVITY_TIMEOUT = 240;
        /// <summary>
        /// The inactive session days limit
        /// </summary>
        public static int INACTIVE_SESSION_DAYS_LIMIT = 14;
        /// <summary>
        /// The delete session days limit
        /// </summary>
        public static int DELETE_SESSION_DAYS_LIMIT = 30;
        /// <summary>
        /// English cultures for invariant parsing
        /// </summary>
        public static CultureInfo ENGLISH_CULTURE_INFO = new CultureInfo("en-US", false);
        /// <summary>
        /// Number formatting info for invariant parsing
        /// </summary>
        public static NumberFormatInfo NFI = ENGLISH_CULTURE_INFO.NumberFormat;
        /// <summary>
        /// Identifies the studio provider
        /// </summary>
        public static String StudioProvider = null;
        /// <summary>
        /// Determines if revisioning is enabled
        /// </summary>
        public static bool RevisioningEnabled = false;
        /// <summary>
        /// Determines if forgetting of deleted files is enabled
        /// </summary>
        public static bool ForgettingEnabled = false;
        /// <summary>
        /// Determines if ability to cancel session from a deleted or finalized state is allowed
        /// </summary>
        public static bool FinalizeRollbackEnabled = false;
        // <summary>
        // Indicates that the server supports Fast Check-in / Check-out method of Session files
        // </summary>
        public static bool ServerCheckinFromSessionEnabled = false;
        // <summary>
        // Indicates that the server supports Flatten Feature method of Session files
        // </summary>
        public static bool FlattenSharedFileEnabled = false;
        /// <summary>
        /// Determines if server supports converging to single version networks independent of RevisioningEnabled during Major/Minor Transition Phase
        /// </summary>
        public static bool MajorMinorVersionsEnabled = false;

        #endregion Constants

        #region Variables

        private static readonly Lazy<ServerConfigurationManager> _instance;

        #endregion Variables

        #region Properties

        public static ServerConfigurationManager Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        public static AuthenticationMode AuthMode { get; private set; }

        #endregion Properties

        #region Constructors

        public ServerConfigurationManager()
        {
        }

        #endregion Constructors

        #region Methods

        public static string FormatByteSize(long pSize)
        {
            IBytePrinter printer = new BytePrinter();
            return printer.Print(pSize);
        }


        /// <summary>
        /// Intializes server configurations, verifies server compatibility, and sets important client-side configurations. 
        /// Needs to be called prior to using the SDK to connect.
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public async Task Initialize(RestAPIClient client)
        {
            var serverConfig = await client.GetConfiguration();

            // The feature switches are reset before each read, so a switch the server no longer
            // sends does not keep its value from an earlier Initialize call. The numeric limits
            // are not reset; a missing key leaves their previous value in place.
            StudioProvider = null;
            RevisioningEnabled = false;
            ForgettingEnabled = false;
            FinalizeRollbackEnabled = false;
            FlattenSharedFileEnabled = false;
            ServerCheckinFromSessionEnabled = false;
            MajorMinorVersionsEnabled = false;

            RevisioningEnabled = false;

            // Keys are matched case-sensitively here, while VerifyServerSupport looks up
            // StudioProvider ignoring case. A key sent as "studioprovider" is version-checked but
            // never stored.
            foreach (var val in serverConfig)
            {
                switch (val.Name)
                {
                    case "AuthenticationMode":
                        SetAuthenticationMode(val.Value);
                        break;
                    case "MaxFileSize":
                        // TryParse writes 0 to its out field when parsing fails, so a malformed
                        // value sets the limit to 0 instead of keeping the default. The same holds
                        // for every numeric case below.
                        Int64.TryParse(val.Value, out FILE_SIZE_LIMIT);
                        break;
                    case "MaxFileCount":
                        Int32.TryParse(val.Value, out FILE_COUNT_LIMIT);
                        break;
                    case "MaxMarkupSize":
                        Int64.TryParse(val.Value, out MARKUP_SIZE_LIMIT);
                        break;
                    case "MaxAttendeesPerSession":
                        Int32.TryParse(val.Value, out SESSION_ATTENDEE_LIMIT);
                        break;
                    case "Port":
                        Int32.TryParse(val.Value, out PORT);
                        break;
                    case "InactivityTimeout":
                        // This parse uses en-US number formatting, so "240.5" reads as 240.5 on
                        // any machine locale. The other numeric cases parse with the current
                        // culture.
                        double.TryParse(val.Value, NumberStyles.Number, NFI, out INACTIVITY_TIMEOUT);
                        break;
                    case "ChatTimeout":
                        int.TryParse(val.Value, out CHAT_TIMEOUT);
                        break;
                    case "InactiveSessionDays":
                        Int32.TryParse(val.Value, out INACTIVE_SESSION_DAYS_LIMIT);
                        break;
                    case "DeleteSessionDays":
                        Int32.TryParse(val.Value, out DELETE_SESSION_DAYS_LIMIT);
                        break;
                    case "StudioProvider":
                        StudioProvider = val.Value;
                        break;
                    case "RevisioningEnabled":
                        // Both this key and EnterpriseRevisioningEnabled write RevisioningEnabled,
                        // so whichever comes later in the server list wins.
                        Boolean.TryParse(val.Value, out RevisioningEnabled);
                        break;
                    case "EnterpriseRevisioningEnabled":
                        Boolean.TryParse(val.Value, out RevisioningEnabled);
                        break;
                    case "ForgettingEnabled":
                        // Boolean.TryParse accepts "true" or "false" in any case. Any other text
                        // turns the switch off.
                        Boolean.TryParse(val.Value, out ForgettingEnabled);
                        break;
                    case "FinalizeRollbackEnabled":
                        Boolean.TryParse(val.Value, out FinalizeRollbackEnabled);
                        break;
                    case "FeatureSettings.ServerCheckinFromSessionEnabled":
                        Boolean.TryParse(val.Value, out ServerCheckinFromSessionEnabled);
                        break;
                    case "FeatureSettings.FlattenSharedFileEnabled":
                        Boolean.TryParse(val.Value, out FlattenSharedFileEnabled);
                        break;
                    case "MajorMinorVersionsEnabled":
                        Boolean.TryParse(val.Value, out MajorMinorVersionsEnabled);
                        break;
                }
            }

            // The check runs after the loop, so the settings are already applied even when it
            // throws IncompatibleServerException.
            VerifyServerSupport(serverConfig);
        }

        private void VerifyServerSupport(IEnumerable<ConfigurationDto> configurations)
        {
            if (configurations == null)
            {
                return;
            }

            // A server that sends no StudioProvider setting is always rejected.
            var studioProviderConfig = configurations.FirstOrDefault(p => p.Name.Equals("StudioProvider", StringComparison.OrdinalIgnoreCase));

            if (studioProviderConfig == null)
            {
                throw StudioException.From(Exceptions.IncompatibleServer);
            }

            string serverString = studioProviderConfig.Value.ToLowerInvariant();
            string expectedValue = "Mirilix-Studio-Enterprise".ToLowerInvariant();

            // Only providers whose lower-cased value contains the enterprise product name are
            // version-checked. Any other provider string passes with no version check.
            if (serverString.Contains(expectedValue))
            {
                UserAgentParser parser = new UserAgentParser();

                IEnumerable<UserAgentProductToken> tokens = parser.Parse(serverString);

                if (tokens == null)
                {
                    throw StudioException.From(Exceptions.IncompatibleServer);
                }

                UserAgentProductToken productToken =
                    tokens.FirstOrDefault(p => p.Name.Equals(expectedValue, StringComparison.OrdinalIgnoreCase));

                if (productToken == null)
                {
                    throw StudioException.From(Exceptions.IncompatibleServer);
                }

                // For example, a stripped version of 2.9 is rejected, while 3.0 or 3.1.2 passes
                // the check below.
                System.Version parsedVersion = productToken.GetStrippedVersion();

                if (parsedVersion == null)
                {
                    throw StudioException.From(Exceptions.IncompatibleServer);
                }

                System.Version minSupportedVersion = new System.Version("3.0");

                if (parsedVersion < minSupportedVersion)
                {
                    throw StudioException.From(Exceptions.IncompatibleServer);
                }
            }
        }

        /// <summary>
        /// Sets the authentication mode if it is a valid AuthenticationMode, otherwise defaults to Studio Credentials
        /// </summary>
        /// <param name="pAuthenticationMode"></param>
        public static void SetAuthenticationMode(String pAuthenticationMode)
        {
            AuthenticationMode result;
            // Enum.TryParse here is case-sensitive and also accepts numeric strings. A null or
            // unknown name falls back to StudioCredentialsOnly.
            if (Enum.TryParse(pAuthenticationMode, out result))
            {
                AuthMode = result;
            }
            else
            {
                AuthMode = AuthenticationMode.StudioCredentialsOnly;
            }
        }
        #endregion Methods
    }
}
