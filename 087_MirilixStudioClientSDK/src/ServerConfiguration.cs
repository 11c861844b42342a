/*
 * Holds the server's settings for the client SDK as typed properties, filled from name/value
 * configuration records fetched over an authenticated connection. A single table maps each known
 * setting name to a parser that writes one or more properties. Each update first runs every parser
 * with null to restore defaults. It then runs the parser for each record whose name is in the
 * table, so settings the server omits fall back to defaults and unknown names are ignored. After
 * parsing, the server type and version are checked, taken from the studio provider text when
 * missing, and an incompatible server raises an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration.UserAgent;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using BytePrinter = Mirilix.Studio.API.Client.Model.BytePrinter;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Only the parsers write the properties, through Update or the constructor's reset, so readers
    /// see the values of the last completed update, or defaults before any update.
    /// </summary>
    public class ServerConfiguration
    {
        /// <summary>
        /// These public constants are for other code; none of them is read within this class.
        /// </summary>
        public const int MAX_RECEIVED_DATA_SIZE_LARGE = 1024 * 1024 * 100;
        public const int PROJECT_CHECK_IN_MESSAGE_MAX_LENGTH = 255;
        public const int ROOT_FOLDER_ID = 0;

        /// <summary>
        /// The private string constants are the exact setting names used as table keys; Update
        /// matches them with the dictionary's default case-sensitive comparer, so a name differing
        /// only in case is ignored there.
        /// </summary>
        private const string AUTHENTICATION_MODE = "AuthenticationMode";

        private const string CHAT_TIMEOUT = "ChatTimeout";

        private const string CLIENT_SETTINGS_REVU_DEFAULT_REGION_SYSTEM_NAME = "ClientSettings.DefaultRegionSystemName";
        private const string CLIENT_SETTINGS_REVU_RECONNECTION_ENABLED = "ClientSettings.RevuReconnectionEnabled";
        private const string CLIENT_SETTINGS_REVU_RECONNECTION_JITTER_SECONDS = "ClientSettings.RevuReconnectionJitterSeconds";
        /// <summary>
        /// Defaults apply both on reset and when a setting's text does not parse; for example, a
        /// ChatTimeout of "abc" yields 60000.
        /// </summary>
        private const int CHAT_TIMEOUT_DEFAULT = 60000;
        private const bool CLIENT_SETTINGS_REVU_RECONNECTION_ENABLED_DEFAULT = true;
        private const int CLIENT_SETTINGS_REVU_RECONNECTION_JITTER_SECONDS_DEFAULT = 15;

        private const string DELETE_SESSION_DAYS = "DeleteSessionDays";
        private const int DELETE_SESSION_DAYS_DEFAULT = 30;

        private const string FEATURE_SETTINGS_FLATTEN_SHARED_FILE_ENABLED = "FeatureSettings.FlattenSharedFileEnabled";
        private const string FEATURE_SETTINGS_MARKUPS_TRANSFER_ENABLED = "FeatureSettings.MarkupsTransferEnabled";
        private const string FEATURE_SETTINGS_SERVER_CHECKIN_FROM_SESSION_ENABLED = "FeatureSettings.ServerCheckinFromSessionEnabled";

        private const string FINALIZE_ROLLBACK_ENABLED = "FinalizeRollbackEnabled";
        private const string FORGETTING_ENABLED = "ForgettingEnabled";

        private const string INACTIVE_SESSION_DAYS = "InactiveSessionDays";
        private const string INACTIVITY_TIMEOUT = "InactivityTimeout";
        private const int INACTIVE_SESSION_DAYS_DEFAULT = 14;
        /// <summary>
        /// Evaluates to 240, and being a double it selects the double overload of Parse.
        /// </summary>
        private const double INACTIVITY_TIMEOUT_DEFAULT = 4 * 60;

        private const string MARKUP_SETTINGS_BATCH_DELETE_LIMIT = "MarkupSettings.BatchDeleteLimit";
        private const string MAJOR_MINOR_VERSIONS_ENABLED = "MajorMinorVersionsEnabled";
        private const string MAX_ATTENDEES_PER_SESSION = "MaxAttendeesPerSession";
        private const string MAX_FILE_COUNT = "MaxFileCount";
        private const string MAX_FILE_SIZE = "MaxFileSize";
        private const string MAX_MARKUP_SIZE = "MaxMarkupSize";

        private const string PORT = "Port";
        private const string PROJECT_FUTURE_INVITE_ENABLE = "Project.FutureInviteEnable";
        private const string PROJECT_INVITATION_LIMIT_OF_EMAIL_ADDRESSES = "Project.InvitationLimitOfEmailAddresses";
        private const string PROJECT_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS = "Project.InvitationReminderMaxNumEmailAddress";
        private const string PROJECT_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE = "Project.JoinedOrNotJoinedMaxPageSize";
        private const string PROJECT_MAX_MESSAGE_CHAR_COUNT = "Project.MaxMessageCharCount";

        private const string REVISIONING_ENABLED = "RevisioningEnabled";
        private const string REVISIONING_ENABLED_ENTERPRISE = "EnterpriseRevisioningEnabled";
        private const string SERVER_TYPE = "ServerType";
        private const string SERVER_VERSION = "ServerVersion";
        private const string SESSION_INVITATION_REMINDER_MAX_MESSAGE_CHAR_COUNT = "Session.InvitationReminderMaxMessageCharCount";
        private const string SESSION_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS = "Session.InvitationReminderMaxNumEmailAddress";
        private const string SESSION_INVITE_MAX_INVITEES_PER_REQUEST = "SessionInvite.MaxInviteesPerRequest";
        private const string SESSION_INVITE_MAX_MESSAGE_CHAR_COUNT = "SessionInvite.MaxMessageCharCount";
        private const string SESSION_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE = "Session.JoinedOrNotJoinedMaxPageSize";
        private const string STUDIO_PROVIDER = "StudioProvider";
        private const string USERS_FUTURE_INVITE_ENABLE = "Users.FutureInviteEnable";
        private const string USERS_PRE_CREATE_ON_ADD_TO_GROUP_ENABLED = "Users.PreCreateOnAddToGroupEnabled";

        private const bool FEATURE_SETTINGS_FLATTEN_SHARED_FILE_ENABLED_DEFAULT = false;
        private const bool FEATURE_SETTINGS_MARKUPS_TRANSFER_ENABLED_DEFAULT = false;
        private const bool FEATURE_SETTINGS_SERVER_CHECKIN_FROM_SESSION_ENABLED_DEFAULT = false;

        private const bool FINALIZE_ROLLBACK_ENABLED_DEFAULT = false;
        private const bool FORGETTING_ENABLED_DEFAULT = false;

        private const bool MAJOR_MINOR_VERSIONS_ENABLED_DEFAULT = false;
        
        /// <summary>
        /// A default of 1 means batch delete counts as disabled, since ParseMarkupBatchDeleteLimit
        /// enables it only for limits above 1.
        /// </summary>
        private const int MARKUP_SETTINGS_BATCH_DELETE_LIMIT_DEFAULT = 1;
        private const int MAX_ATTENDEES_PER_SESSION_DEFAULT = 32;
        private const int MAX_FILE_COUNT_DEFAULT = 5000;
        private const long MAX_FILE_SIZE_DEFAULT = 1L * 1024L * 1024L * 1024L; // 1GB.
        private const long MAX_MARKUP_SIZE_DEFAULT = 5L * 1024L * 1024L; // 5MB.
        private const int PORT_DEFAULT = 7398;
        private const int PROJECT_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE_DEFAULT = 1000;
        private const int SESSION_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE_DEFAULT = 1000;

        private const bool PROJECT_FUTURE_INVITE_ENABLE_DEFAULT = false;
        private const bool USERS_FUTURE_INVITE_ENABLE_DEFAULT = false;
        private const bool USERS_PRE_CREATE_ON_ADD_TO_GROUP_ENABLED_DEFAULT = false;

        private const bool REVISIONING_ENABLED_DEFAULT = false;
        private const int SESSION_INVITE_MAX_INVITEES_PER_REQUEST_DEFAULT = 500;
        private const int SESSION_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS_DEFAULT = 500;
        private const int PROJECT_INVITATION_LIMIT_OF_EMAIL_ADDRESSES_DEFAULT = 500;
        private const int PROJECT_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS_DEFAULT = 500;

        /// <summary>
        /// The project invite and reminder lengths share one setting name,
        /// PROJECT_MAX_MESSAGE_CHAR_COUNT, and differ only in the default used when that value is
        /// missing or unparsable.
        /// </summary>
        private const int SESSION_INVITE_MAX_MESSAGE_CHAR_COUNT_DEFAULT = 9975;
        private const int PROJECT_MAX_MESSAGE_CHAR_COUNT_DEFAULT_INVITE = 1000;
        private const int SESSION_INVITATION_REMINDER_MAX_MESSAGE_CHAR_COUNT_DEFAULT = 500;
        private const int PROJECT_MAX_MESSAGE_CHAR_COUNT_DEFAULT_REMINDER = 500;

        /// <summary>
        /// Serves as both the dispatch table for incoming settings and the list ResetToDefault
        /// walks. A new setting therefore needs a name, a default, a property, a parser that
        /// handles null, and an entry here.
        /// </summary>
        private readonly Dictionary<string, Action<string>> _configParsers;

        /// <summary>
        /// The server type and version come from their own settings. If either is missing,
        /// VerifyServerSupport overwrites both from the studio provider text. Neither is exposed
        /// publicly.
        /// </summary>
        private string _serverType;
        private Version _serverVersion;
        private string _studioProvider;

        public ServerConfiguration(IStudioLogger pLogger)
        {
            IStudioLogger logger = pLogger.GetSubsystemLogger(nameof(ServerConfiguration));

            // Each entry must cope with a null value because ResetToDefault calls every parser
            // with null. The two revisioning names share one parser, so whichever appears later in
            // the server's list decides ProjectFileRevisioningEnabled.
            _configParsers = new Dictionary<string, Action<string>>
                {
                    { AUTHENTICATION_MODE, ParseAuthenticationMode },
                    { MAX_FILE_SIZE, ParseMaxFileSize },
                    { MAX_FILE_COUNT, ParseMaxFileCount },
                    { MAX_MARKUP_SIZE, ParseMaxMarkupSize },
                    { MAX_ATTENDEES_PER_SESSION, ParseSessionAttendeeLimit },
                    { PORT, ParsePort },
                    { INACTIVITY_TIMEOUT, ParseInactivityTimeout },
                    { CHAT_TIMEOUT, ParseChatTimeout },
                    { INACTIVE_SESSION_DAYS, ParseInactiveSessionDays },
                    { DELETE_SESSION_DAYS, ParseDeleteSessionDays },
                    { STUDIO_PROVIDER, ParseStudioProvider },
                    { REVISIONING_ENABLED, ParseProjectFileRevisioningEnabled },
                    { REVISIONING_ENABLED_ENTERPRISE, ParseProjectFileRevisioningEnabled },
                    { FORGETTING_ENABLED, ParseForgettingEnabled },
                    { FINALIZE_ROLLBACK_ENABLED, ParseFinalizeRollbackEnabled },
                    { FEATURE_SETTINGS_SERVER_CHECKIN_FROM_SESSION_ENABLED, ParseCheckinFromSessionEnabled},
                    { FEATURE_SETTINGS_FLATTEN_SHARED_FILE_ENABLED, ParseFlattenSharedFileEnabled },
                    { FEATURE_SETTINGS_MARKUPS_TRANSFER_ENABLED, ParseMarkupsTransferEnabled },
                    { MAJOR_MINOR_VERSIONS_ENABLED, ParseMajoMinorVersionsEnabled },
                    { SERVER_TYPE, ParseServerType },
                    { SERVER_VERSION, ParseServerVersion },
                    { MARKUP_SETTINGS_BATCH_DELETE_LIMIT, ParseMarkupBatchDeleteLimit },
                    { CLIENT_SETTINGS_REVU_DEFAULT_REGION_SYSTEM_NAME, StoreS3DefaultEndpoint },
                    { CLIENT_SETTINGS_REVU_RECONNECTION_JITTER_SECONDS, ParseSessionReconnectionJitterSeconds },
                    { CLIENT_SETTINGS_REVU_RECONNECTION_ENABLED, ParseSessionAutoReconnectionEnabled },
                    { SESSION_INVITE_MAX_INVITEES_PER_REQUEST, ParseSessionInviteMaxEmailCount },
                    { PROJECT_INVITATION_LIMIT_OF_EMAIL_ADDRESSES, ParseProjectInviteMaxEmailCount },
                    { SESSION_INVITE_MAX_MESSAGE_CHAR_COUNT, ParseSessionInviteMaxMessageLength },
                    { PROJECT_MAX_MESSAGE_CHAR_COUNT, ParseProjectInviteMaxMessageLength },
                    { SESSION_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS, ParseSessionRemindMaxEmailCount },
                    { PROJECT_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS, ParseProjectRemindMaxEmailCount },
                    { SESSION_INVITATION_REMINDER_MAX_MESSAGE_CHAR_COUNT, ParseSessionRemindMaxMessageLength },
                    { SESSION_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE, ParseSessionsListMaxPageSize },
                    { PROJECT_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE, ParseProjectsListMaxPageSize },
                    { USERS_PRE_CREATE_ON_ADD_TO_GROUP_ENABLED, ParseGroupsAllowPendingUsers },
                    { USERS_FUTURE_INVITE_ENABLE, ParseSessionIncludePendingUsers },
                    { PROJECT_FUTURE_INVITE_ENABLE, ParseProjectIncludePendingUsers },
                };

            // Must run after the table is built, since it iterates the table. It fills every
            // property with a default so the instance is usable before any Update.
            ResetToDefault();
        }

        public AuthenticationMode AuthenticationMode { get; private set; }

        public int ChatTimeout { get; private set; }

        public bool CheckinFromSessionEnabled { get; private set; }

        public int DeleteSessionDays { get; private set; }

        public bool FinalizeRollbackEnabled { get; private set; }

        public bool FlattenSharedFileEnabled { get; private set; }

        public bool ForgettingEnabled { get; private set; }

        public bool GroupsAllowPendingUsers { get; private set; }

        public int InactiveSessionDays { get; private set; }

        public double InactivityTimeout { get; private set; }
        /// <summary>
        /// Has no setting of its own; ParseStudioProvider derives it from the studio provider text.
        /// </summary>
        public bool IsEnterprise { get; private set; }

        public bool MajorMinorVersionsEnabled { get; private set; }

        /// <summary>
        /// Not read from a setting; ParseMarkupBatchDeleteLimit derives it from the limit below.
        /// </summary>
        public bool MarkupBatchDeleteEnabled { get; private set; }
        public int MarkupBatchDeleteLimit { get; private set; }

        public bool MarkupsTransferEnabled { get; private set; }

        public int MaxFileCount { get; private set; }

        public long MaxFileSize { get; private set; }

        public long MaxMarkupSize { get; private set; }

        public int Port { get; private set; }

        public bool ProjectFileRevisioningEnabled { get; private set; }

        public bool ProjectIncludePendingUsers { get; private set; }

        public int ProjectInviteMaxEmailCount { get; private set; }

        public int ProjectInviteMaxMessageLength { get; private set; }

        public int ProjectRemindMaxEmailCount { get; private set; }

        public int ProjectRemindMaxMessageLength { get; private set; }

        public int ProjectsListMaxPageSize { get; private set; }

        public int SessionAttendeeLimit { get; private set; }

        public bool SessionAutoReconnectionEnabled { get; private set; }

        public bool SessionIncludePendingUsers { get; private set; }

        public int SessionInviteMaxEmailCount { get; private set; }

        public int SessionInviteMaxMessageLength { get; private set; }
        /// <summary>
        /// Always positive after parsing, because zero or negative values are replaced by the
        /// default of 15.
        /// </summary>
        public int SessionReconnectionJitterSeconds { get; private set; }

        public int SessionRemindMaxEmailCount { get; private set; }

        public int SessionRemindMaxMessageLength { get; private set; }

        public int SessionsListMaxPageSize { get; private set; }

        /// <summary>
        /// Raw text of the default region system name setting, or null when the server does not
        /// send it.
        /// </summary>
        public string S3DefaultSystemName { get; private set; }

        public static string FormatByteSize(long pSize)
        {
            // A printer is created per call, so this static method holds no state of its own.
            var bytePrinter = new BytePrinter();
            return bytePrinter.Print(pSize);
        }

        public async Task Update(AuthenticatedStudioConnection pAuthConnection)
        {
            // The records are fetched once and used for both parsing and verification.
            var task = await pAuthConnection.GetConfiguration();
            var configurations = task;

            // Update must run before VerifyServerSupport, which reads the server type, version and
            // IsEnterprise that the parsers set.
            Update(configurations);

            VerifyServerSupport(configurations);
        }

        /// <summary>
        /// Update(AuthenticatedStudioConnection) for the connection a session holds.
        /// </summary>
        public async Task Update(IAuthenticatedStudioConnection pAuthConnection)
        {
            // Same sequence as the other overload: fetch, parse, then verify, which throws if the
            // server is judged incompatible.
            var configurations = await pAuthConnection.GetConfiguration();
            Update(configurations);
            VerifyServerSupport(configurations);
        }

        private void Update(IEnumerable<ConfigurationDto> pConfigs)
        {
            // Resetting first makes settings absent from this response return to defaults instead
            // of keeping values from an earlier update.
            ResetToDefault();

            foreach (ConfigurationDto config in pConfigs)
            {
                // Names without a parser are skipped. When a name appears more than once, each
                // occurrence runs its parser and the last one wins.
                if (_configParsers.ContainsKey(config.Name))
                {
                    _configParsers[config.Name](config.Value);
                }
            }
        }

        /// <summary>
        /// Boolean.TryParse accepts "true" or "false" in any case. Null, empty, or other text such
        /// as "1" returns the default.
        /// </summary>
        private bool Parse(string pValue, bool pDefault)
        {
            bool parsedValue;
            bool parsed = Boolean.TryParse(pValue, out parsedValue);
            return parsed ? parsedValue : pDefault;
        }

        /// <summary>
        /// Int32.TryParse fails for null, non-numeric or out-of-range text, so "3000000000" gives
        /// the default. Negative numbers parse and are kept unless the caller checks them.
        /// </summary>
        private int Parse(string pValue, int pDefault)
        {
            int parsedValue;
            bool parsed = Int32.TryParse(pValue, out parsedValue);
            return parsed ? parsedValue : pDefault;
        }

        /// <summary>
        /// Same pattern for 64-bit values, so sizes beyond int range such as "2147483648" are kept.
        /// </summary>
        private long Parse(string pValue, long pDefault)
        {
            long parsedValue;
            bool parsed = Int64.TryParse(pValue, out parsedValue);
            return parsed ? parsedValue : pDefault;
        }

        private double Parse(string pValue, double pDefault)
        {
            int parsedValue;
            bool parsed = Int32.TryParse(pValue, out parsedValue);
            return parsed ? parsedValue : pDefault;
        }

        private void ParseAuthenticationMode(string pValue)
        {
            AuthenticationMode authenticationMode;
            // An unrecognised or null value selects AuthenticationMode.disabled rather than
            // keeping a previous mode.
            AuthenticationMode = Enum.TryParse(pValue, out authenticationMode) ? authenticationMode : AuthenticationMode.disabled;
        }

        private void ParseChatTimeout(string pValue)
        {
            ChatTimeout = Parse(pValue, CHAT_TIMEOUT_DEFAULT);
        }

        private void ParseCheckinFromSessionEnabled(string pValue)
        {
            CheckinFromSessionEnabled = Parse(pValue, FEATURE_SETTINGS_SERVER_CHECKIN_FROM_SESSION_ENABLED_DEFAULT);
        }

        private void ParseDeleteSessionDays(string pValue)
        {
            DeleteSessionDays = Parse(pValue, DELETE_SESSION_DAYS_DEFAULT);
        }

        private void ParseFinalizeRollbackEnabled(string pValue)
        {
            FinalizeRollbackEnabled = Parse(pValue, FINALIZE_ROLLBACK_ENABLED_DEFAULT);
        }

        private void ParseFlattenSharedFileEnabled(string pValue)
        {
            FlattenSharedFileEnabled = Parse(pValue, FEATURE_SETTINGS_FLATTEN_SHARED_FILE_ENABLED_DEFAULT);
        }

        private void ParseForgettingEnabled(string pValue)
        {
            ForgettingEnabled = Parse(pValue, FORGETTING_ENABLED_DEFAULT);
        }

        private void ParseGroupsAllowPendingUsers(string pValue)
        {
            GroupsAllowPendingUsers = Parse(pValue, USERS_PRE_CREATE_ON_ADD_TO_GROUP_ENABLED_DEFAULT);
        }

        private void ParseInactiveSessionDays(string pValue)
        {
            InactiveSessionDays = Parse(pValue, INACTIVE_SESSION_DAYS_DEFAULT);
        }

        private void ParseInactivityTimeout(string pValue)
        {
            InactivityTimeout = Parse(pValue, INACTIVITY_TIMEOUT_DEFAULT);
        }

        private void ParseMajoMinorVersionsEnabled(string pValue)
        {
            MajorMinorVersionsEnabled = Parse(pValue, MAJOR_MINOR_VERSIONS_ENABLED_DEFAULT);
        }

        private void ParseMarkupBatchDeleteLimit(string pValue)
        {
            MarkupBatchDeleteLimit = Parse(pValue, MARKUP_SETTINGS_BATCH_DELETE_LIMIT_DEFAULT);
            // Zero and negative limits fall back to 1, so the stored limit is always at least 1.
            if (MarkupBatchDeleteLimit <= 0)
            {
                MarkupBatchDeleteLimit = MARKUP_SETTINGS_BATCH_DELETE_LIMIT_DEFAULT;
            }

            // For example, "5" gives limit 5 with batch delete enabled, while "1", "0" or "abc"
            // give limit 1 with it disabled.
            MarkupBatchDeleteEnabled = MarkupBatchDeleteLimit > 1;
        }

        private void ParseMarkupsTransferEnabled(string pValue)
        {
            MarkupsTransferEnabled = Parse(pValue, FEATURE_SETTINGS_MARKUPS_TRANSFER_ENABLED_DEFAULT);
        }

        private void ParseMaxFileCount(string pValue)
        {
            MaxFileCount = Parse(pValue, MAX_FILE_COUNT_DEFAULT);
        }

        private void ParseMaxFileSize(string pValue)
        {
            MaxFileSize = Parse(pValue, MAX_FILE_SIZE_DEFAULT);
        }

        private void ParseMaxMarkupSize(string pValue)
        {
            MaxMarkupSize = Parse(pValue, MAX_MARKUP_SIZE_DEFAULT);
        }

        private void ParsePort(string pValue)
        {
            Port = Parse(pValue, PORT_DEFAULT);
        }

        private void ParseProjectFileRevisioningEnabled(string pValue)
        {
            ProjectFileRevisioningEnabled = Parse(pValue, REVISIONING_ENABLED_DEFAULT);
        }

        private void ParseProjectIncludePendingUsers(string pValue)
        {
            ProjectIncludePendingUsers = Parse(pValue, PROJECT_FUTURE_INVITE_ENABLE_DEFAULT);
        }

        private void ParseProjectInviteMaxEmailCount(string pValue)
        {
            ProjectInviteMaxEmailCount = Parse(pValue, PROJECT_INVITATION_LIMIT_OF_EMAIL_ADDRESSES_DEFAULT);
        }

        private void ParseProjectInviteMaxMessageLength(string pValue)
        {
            // Both lengths read the same value. When it parses, for example "800", both become
            // 800; otherwise the invite length gets 1000 and the reminder length 500.
            ProjectInviteMaxMessageLength = Parse(pValue, PROJECT_MAX_MESSAGE_CHAR_COUNT_DEFAULT_INVITE);
            ProjectRemindMaxMessageLength = Parse(pValue, PROJECT_MAX_MESSAGE_CHAR_COUNT_DEFAULT_REMINDER);
        }

        private void ParseProjectRemindMaxEmailCount(string pValue)
        {
            ProjectRemindMaxEmailCount = Parse(pValue, PROJECT_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS_DEFAULT);
        }

        private void ParseProjectsListMaxPageSize(string pValue)
        {
            ProjectsListMaxPageSize = Parse(pValue, PROJECT_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE_DEFAULT);
        }

        private void ParseServerType(string pValue)
        {
            // Stored as given, including null on reset; VerifyServerSupport treats null or empty
            // as missing.
            _serverType = pValue;
        }

        private void ParseServerVersion(string pValue)
        {
            // Null clears the current version, so a reset does not keep a version read by an
            // earlier update.
            _serverVersion = null;
            if (pValue != null)
            {
                // The Version constructor throws for text it cannot parse, such as "abc" or a lone
                // "5", so a malformed value makes Update fail.
                _serverVersion = new Version(pValue);
            }
        }

        private void ParseSessionAttendeeLimit(string pValue)
        {
            SessionAttendeeLimit = Parse(pValue, MAX_ATTENDEES_PER_SESSION_DEFAULT);
        }

        private void ParseSessionAutoReconnectionEnabled(string pValue)
        {
            SessionAutoReconnectionEnabled = Parse(pValue, CLIENT_SETTINGS_REVU_RECONNECTION_ENABLED_DEFAULT);
        }

        private void ParseSessionIncludePendingUsers(string pValue)
        {
            SessionIncludePendingUsers = Parse(pValue, USERS_FUTURE_INVITE_ENABLE_DEFAULT);
        }

        private void ParseSessionInviteMaxEmailCount(string pValue)
        {
            SessionInviteMaxEmailCount = Parse(pValue, SESSION_INVITE_MAX_INVITEES_PER_REQUEST_DEFAULT);
        }

        private void ParseSessionInviteMaxMessageLength(string pValue)
        {
            SessionInviteMaxMessageLength = Parse(pValue, SESSION_INVITE_MAX_MESSAGE_CHAR_COUNT_DEFAULT);
        }

        private void ParseSessionReconnectionJitterSeconds(string pValue)
        {
            SessionReconnectionJitterSeconds = Parse(pValue, CLIENT_SETTINGS_REVU_RECONNECTION_JITTER_SECONDS_DEFAULT);
            // Guards against zero or negative server values, for example "-3" becomes 15 while
            // "30" stays 30.
            if (SessionReconnectionJitterSeconds <= 0)
            {
                SessionReconnectionJitterSeconds = CLIENT_SETTINGS_REVU_RECONNECTION_JITTER_SECONDS_DEFAULT;
            }
        }

        private void StoreS3DefaultEndpoint(string pValue)
        {
            // Kept as raw text without validation, so null on reset clears any earlier value.
            S3DefaultSystemName = pValue;
        }

        private void ParseSessionRemindMaxEmailCount(string pValue)
        {
            SessionRemindMaxEmailCount = Parse(pValue, SESSION_INVITATION_REMINDER_MAX_NUM_EMAIL_ADDRESS_DEFAULT);
        }

        private void ParseSessionRemindMaxMessageLength(string pValue)
        {
            SessionRemindMaxMessageLength = Parse(pValue, SESSION_INVITATION_REMINDER_MAX_MESSAGE_CHAR_COUNT_DEFAULT);
        }

        private void ParseSessionsListMaxPageSize(string pValue)
        {
            SessionsListMaxPageSize = Parse(pValue, SESSION_JOINED_OR_NOT_JOINED_MAX_PAGE_SIZE_DEFAULT);
        }

        private void ParseStudioProvider(string pValue)
        {
            _studioProvider = pValue;
            // ToLower makes the match case-insensitive. For example, "Studio Enterprise/3.1" sets
            // IsEnterprise to true, while null or text without "enterprise" sets it to false.
            IsEnterprise = _studioProvider != null && _studioProvider.ToLower().Contains("enterprise");
        }

        private void ResetToDefault()
        {
            // Passing null drives each parser down its default path. The order of calls does not
            // matter, because on null each property receives a single fixed value whichever parser
            // writes it.
            foreach (Action<string> parser in _configParsers.Values)
            {
                parser(null);
            }
        }

        private void VerifyServerSupport(IEnumerable<ConfigurationDto> configurations)
        {
            // With no records there is nothing to compare, and the current state is accepted.
            if (configurations == null)
            {
                return;
            }

            // Fallback: when the type or version was not sent, both are taken from the studio
            // provider value, read as a user-agent style string.
            if (string.IsNullOrEmpty(_serverType) || _serverVersion == null)
            {
                // This lookup ignores case, unlike the table lookup in Update.
                ConfigurationDto studioProviderConfig = configurations.FirstOrDefault(p => p.Name.Equals(STUDIO_PROVIDER, StringComparison.OrdinalIgnoreCase));

                if (studioProviderConfig == null)
                {
                    throw StudioException.From(ServerClientErrors.IncompatibleServerVersion);
                }

                var parser = new UserAgentParser();
                var values = parser.Parse(studioProviderConfig.Value);
                if (values == null)
                {
                    throw StudioException.From(ServerClientErrors.IncompatibleServerVersion);
                }

                // Only the first token is used. Its name becomes the server type and its stripped
                // version the server version.
                var tokenRevu = values.FirstOrDefault();
                if (tokenRevu == null)
                {
                    throw StudioException.From(ServerClientErrors.IncompatibleServerVersion);
                }

                _serverType = tokenRevu.Name;
                _serverVersion = tokenRevu.GetStrippedVersion();
            }

            // The fallback can still leave no version, and a server without a usable version is
            // rejected.
            if (_serverVersion == null)
            {
                throw StudioException.From(ServerClientErrors.IncompatibleServerVersion);
            }
            else if (IsEnterprise)
            {
                // Enterprise servers must be at least 3.0: 2.9 throws, while 3.0 and 3.1.4 pass.
                // Non-enterprise servers pass with any non-null version.
                var minVersion = new Version("3.0");
                if (_serverVersion < minVersion)
                {
                    throw StudioException.From(ServerClientErrors.IncompatibleServerVersion);
                }
            }
        }
    }
}
