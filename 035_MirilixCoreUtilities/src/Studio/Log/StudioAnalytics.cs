/*
 * Holds the string constants for studio analytics and a five-value log-level enum. The PascalCase
 * strings near the top name login, connection, session, project and tab events. The snake_case
 * strings after them are property keys and values such as statuses, sources, counts, sort choices
 * and permissions. Every member is a const, so the compiler copies each literal into any assembly
 * that references it, and a changed value reaches those assemblies only after they are rebuilt.
 */
using System;
using System.Linq;

namespace Mirilix.Core.Utilities.Studio.Log
{
    /// <summary>
    /// A class that holds event constants used by studio
    /// </summary>
    public static class StudioAnalytics
    {
        /// <summary>
        /// Its value is snake_case, unlike the PascalCase event names in the block that follows.
        /// </summary>
        public const string STUDIO_FEATURE = "studio_feature"; // This one is used for all studio features

        /// <summary>
        /// The login event values do not share one casing, for example "LoginAttempt" against
        /// "LogInOfflineAttempt", so any exact string match has to use the literal as written.
        /// </summary>
        public const string LOGIN_ENT4 = "LoginEnt4";
        public const string LOGIN_SUCCESS= "LoginSuccess";
        public const string LOGIN_AUTO_SUCCESS = "LoginAutoSuccess";
        public const string LOGIN_ATTEMPT = "LoginAttempt";
        public const string LOGIN_AUTO_ATTEMPT = "LoginAutoAttempt";
        public const string LOGGED_IN_OFFLINE = "LoggedInOffline";
        public const string LOGIN_OFFLINE_ATTEMPT = "LogInOfflineAttempt";
        public const string LOGIN_CANCELLED = "LogInCancelled";
        public const string LOGIN_EXCEPTION = "LoginException";
        /// <summary>
        /// The logout pair follows the same Event/EventException pattern as LOGIN_EXCEPTION.
        /// </summary>
        public const string LOG_OUT = "LogOut";
        public const string LOG_OUT_EXCEPTION = "LogOutException";

        /// <summary>
        /// These are connection state events; CONNECTION_LOST is a separate value from
        /// DISCONNECTED.
        /// </summary>
        public const string CONNECTED = "Connected";
        public const string DISCONNECTED = "Disconnected";
        public const string CONNECTION_LOST = "ConnectionLost";
        /// <summary>
        /// Reconnect outcomes are split into a successful and a failed name rather than carrying
        /// one name with a status.
        /// </summary>
        public const string RECONNECT_SUCCESSFUL_ATTEMPTS = "ReconnectSuccessfulAttempts";
        public const string RECONNECT_FAILED_ATTEMPTS = "ReconnectFailedAttempts";
        /// <summary>
        /// Going online has separate success and failure names, while going offline has a single
        /// name.
        /// </summary>
        public const string GO_ONLINE_SUCCEEDED = "GoOnlineSucceeded";
        public const string GO_ONLINE_FAILED = "GoOnlineFailed";
        public const string GO_OFFLINE = "GoOffline";

        /// <summary>
        /// The session join and project join events are distinct names.
        /// </summary>
        public const string JOINED_SESSION = "JoinedSession";
        public const string JOINED_PROJECT = "JoinedProject";

        /// <summary>
        /// PROJECTS_ACTIVE_ON_EXIT is a plural name, unlike the per-project active-time name above
        /// it.
        /// </summary>
        public const string PROJECT_ACTIVE_TIME = "ProjectActiveTime";
        public const string PROJECTS_ACTIVE_ON_EXIT = "ProjectsActiveOnExit";

        public const string TAB_OPENED = "TabOpened";

        // Error/Exception events
        public const string EXCEPTION = "exception";    // Catch-all for general exceptions
        /// <summary>
        /// This is kept separate from the catch-all EXCEPTION value above.
        /// </summary>
        public const string UNKNOWN_ERROR = "unknown_error";

        // StatsInteractionDuration
        public const string INTERACTION_DURATION_MS = "interaction_duration_ms";
        /// <summary>
        /// The _ms suffix puts the unit, milliseconds, in the key string itself.
        /// </summary>
        public const string PROCESS_DURATION_MS = "process_duration_ms";
        /// <summary>
        /// This is a key; the status strings that can pair with it are listed in the block below.
        /// </summary>
        public const string STATUS = "status";

        // Status types for events such as Login, batch check
        // or test connection
        public const string SUCCESS = "success";
        public const string FAILURE = "failure";
        public const string ACCEPT = "accept";
        public const string ALLOW = "allow";
        public const string DENY = "deny";
        public const string NOT_FOUND = "not_found";
        public const string DELETED = "deleted";
        public const string START = "start";
        public const string STOP = "stop";
        /// <summary>
        /// OLD_VALUE and NEW_VALUE form a key pair for reporting a change from one value to
        /// another.
        /// </summary>
        public const string OLD_VALUE = "old_value";
        public const string NEW_VALUE = "new_value";
        public const string NONE = "none";
        /// <summary>
        /// This one is camelCase ("evName"), unlike the snake_case strings around it.
        /// </summary>
        public const string EVNAME = "evName";
        /// <summary>
        /// This is the four-letter text "null", a real string and not a C# null reference.
        /// </summary>
        public const string NULL = "null";

        /// <summary>
        /// The keys and values from here to ATTENDEE_ACCESS are grouped around invitations and
        /// attendees.
        /// </summary>
        public const string INVITATION = "invitation";
        public const string USER_ROLE = "user_role";
        public const string TRIGGERED_BY = "triggered_by";
        public const string CAN_MANAGE_ATTENDEES = "can_manage_attendees";
        public const string HAS_GROUPS = "has_groups";
        public const string GROUP_SIZES = "group_sizes";
        /// <summary>
        /// FROM_GROUP_ALL and FROM_GROUP_SOME are two distinct values for whole-group and
        /// partial-group selection.
        /// </summary>
        public const string FROM_GROUP_ALL = "from_group_all";
        public const string FROM_GROUP_SOME = "from_group_some";
        public const string FROM_ADDRESSBOOK = "from_addressbook";
        public const string FROM_INPUT = "from_input";
        public const string CANCEL_INPUT = "cancel_input";
        public const string INPUT_ERRORS = "input_errors";
        public const string DELETE_EMAILS = "delete_emails";
        public const string DELETE_DOMAINS = "delete_domains";
        public const string DELETE_DOMAINS_CANCEL = "delete_domains_cancel";
        public const string CUSTOM_MESSAGE = "custom_message";
        public const string CANCEL_ABORTED = "cancel_aborted";
        public const string CANCELLED = "cancelled";
        public const string COMPLETED = "completed";
        public const string COPY_INVITE = "copy_invite";
        public const string COPY_ID = "copy_invite";
        public const string MULTI_INVITE = "multi_invite";
        public const string STUDIO_PANEL = "studio_panel";
        public const string ATTENDEE_ACCESS = "attendee_access";

        /// <summary>
        /// CREATE_NEW and CREATE_FROM separate creating from nothing and creating from an existing
        /// item.
        /// </summary>
        public const string CREATE_NEW = "create_new";
        public const string CREATE_FROM = "create_from";
        public const string NAME_LENGTH = "name_length";
        public const string RESTRICTED = "restricted";
        public const string EXPIRATION_HOURS = "expiration";
        public const string DOCS_COUNT = "docs_count";
        /// <summary>
        /// Each permission gets its own key, so every flag can be reported independently.
        /// </summary>
        public const string PERMISSION_SAVE_COPY = "permission_save_copy";
        public const string PERMISSION_MARKUP = "permission_markup";
        public const string PERMISSION_MARKUP_ALERT = "permission_markup_alert";
        public const string PERMISSION_PRINT_COPY = "permission_print_copy";
        public const string PERMISSION_ADD_DOCS = "permission_add_docs";

        /// <summary>
        /// The tab and view values start here; the trailing comments explain JOINED and NOT_JOINED.
        /// </summary>
        public const string SHOW_TAB = "show_tab";
        public const string OPENED_TAB = "opened_tab";
        public const string JOINED = "joined"; // when file is opened
        public const string NOT_JOINED = "not_joined"; // when file is not opened
        public const string PROJECT_LIST = "project_list";
        public const string SPLIT_VIEW = "split_view";

        // For SwitchDock Purposes
        public const string SHOW_AGAIN = "show_again";

        // Generic events used in many places
        public const string CONFIRMATION = "confirmation";
        /// <summary>
        /// YES and NO are lowercase answer values, which suits a CONFIRMATION key.
        /// </summary>
        public const string YES = "yes";
        public const string NO = "no";
        public const string JOIN = "join";

        // list for all entry points for project/session join
        public const string EVENT_SOURCE = "event_source";
        /// <summary>
        /// DESTINATION and the values after it, down to UNKNOWN, name entry points; UNKNOWN serves
        /// as the fallback source.
        /// </summary>
        public const string DESTINATION = "destination";
        public const string ROOT = "root";
        public const string FOLDER = "folder";
        public const string DOCUMENT = "document";
        public const string DOCUMENT_NOT_FOUND = "document_parent_folder";
        public const string URL = "url";
        public const string OPEN_FILE = "open_file";
        public const string UNKNOWN = "unknown";

        /// <summary>
        /// These project/session values are prefixed with the same string so they can be told apart
        /// from plain project or session names.
        /// </summary>
        public const string PROJECT_SESSION_NEW = "project_session_new";
        public const string PROJECT_SESSION_JOIN = "project_session_join";
        public const string PROJECT_SESSION_ADD = "project_session_add";
        public const string BY_ID = "by_id";

        public const string ARCHIVED = "archived";
        /// <summary>
        /// RENEW_YES and RENEW_NO encode the answer in the value itself rather than pairing a key
        /// with YES or NO.
        /// </summary>
        public const string RENEW_YES = "renew_yes";
        public const string RENEW_NO = "renew_no";

        // Used in conjunction for Analytics event for main Studio dock
        public const string ACTIVE_SESSION = "active_session";
        /// <summary>
        /// These are dock values, covering follow actions and active or not-joined counts for
        /// projects and sessions.
        /// </summary>
        public const string FOLLOW = "follow";
        public const string REQUEST = "request";
        public const string FOLLOW_ME = "follow_me";
        public const string FOLLOW_FEATURE = "follow_feature";
        public const string PROJECTS_ACTIVE_COUNT = "projects_active_count";
        public const string PROJECTS_COUNT = "projects_count";
        public const string PROJECTS_NOTJOINED_COUNT = "projects_notjoined_count";
        public const string SESSION_ACTIVE = "session_active";
        public const string SESSIONS_COUNT = "sessions_count";
        public const string SESSIONS_NOTJOINED_COUNT = "sessions_notjoined_count";

        // For Switch Server Purposes
        public const string SWITCH_SERVER = "switch_server";
        /// <summary>
        /// SWITCH_SERVER's accompanying values distinguish an enterprise server from a custom one.
        /// </summary>
        public const string ENTERPRISE = "enterprise";
        public const string CUSTOM = "custom";
        public const string SERVER = "server";
        public const string PROJECTS_REMINDER = "projects_reminder";
        public const string SESSIONS_REMINDER = "sessions_reminder";
        /// <summary>
        /// SELECTED_COUNT and TOTAL_COUNT are count keys that pair with SELECT_ALL.
        /// </summary>
        public const string SELECTED_COUNT = "selected_count";
        public const string TOTAL_COUNT = "total_count";
        public const string SELECT_ALL = "select_all";

        // Used for forgetting a session from push notifications
        public const string FORGET = "forget";
        /// <summary>
        /// DELETE and FINISH sit beside FORGET as further notification actions.
        /// </summary>
        public const string DELETE = "delete";
        public const string FINISH = "finish";
        public const string SAVE_REPORT = "save_report";
        public const string IS_OWNER = "is_owner";
        public const string CREATED_HOURS_AGO = "created_hours_ago";
        public const string SORT_LIST = "sort_list";
        /// <summary>
        /// Each _startup variant is a separate key from its plain counterpart, so sorting or
        /// filtering applied at startup is reported apart from changes made by the user.
        /// </summary>
        public const string SORT_LIST_STARTUP = "sort_list_startup";
        public const string FILTER_LIST = "filter_list";
        public const string FILTER_LIST_STARTUP = "filter_list_startup";
        /// <summary>
        /// The values from DATE_CREATED to ID name the sort field, while ASCENDING and DESCENDING
        /// are the direction values for SORT_ORDER.
        /// </summary>
        public const string SORT_ORDER = "sort_order";
        public const string DATE_CREATED = "date_created";
        public const string DATE_ACCESSED = "date_accessed";
        public const string NAME = "name";
        public const string ID = "id";
        public const string ASCENDING = "ascending";
        public const string DESCENDING = "descending";

        /// <summary>
        /// ALL, ATTENDED and MY are list filter choices.
        /// </summary>
        public const string ALL = "all";
        public const string ATTENDED = "attended";
        public const string MY = "my";

        /// <summary>
        /// GROUP_SIZE is singular, unlike GROUP_SIZES above, and is the size key for a group being
        /// added.
        /// </summary>
        public const string ADD_USER = "add_user";
        public const string ADD_GROUP = "add_group";
        public const string GROUP_SIZE = "group_size";
        public const string DENY_USERS = "deny_users";
        public const string ALLOW_USERS = "allow_users";

        /// <summary>
        /// IS_MAJOR is a flag key that sits beside CHECK_IN and STORAGE.
        /// </summary>
        public const string CHECK_IN = "check_in";
        public const string STORAGE = "storage";
        public const string IS_MAJOR = "is_major";


        /// <summary>
        /// These keys carry hashes of IDs, not the raw project and document IDs.
        /// </summary>
        public const string PROJ_ID_HASH = "proj_id_hash";
        public const string DOC_ID_HASH = "doc_id_hash";

        public const string NOT_CHECKED_OUT_BY_ME = "not_checked_out_by_me";

        public const string DEFAULT_NAME_CHANGE = "default_name_change";

        /// <summary>
        /// These are authentication setting keys, including a flag for a null hostname and two
        /// Windows authentication flags.
        /// </summary>
        public const string AUTHENTICATION_MODE = "authentication_mode";
        public const string IDENTITY_PROVIDER = "identity_provider";
        public const string AUTH_SETTINGS_HOSTNAME_NULL = "auth_settings_hostname_null";
        public const string WIN_AUTH_ENABLED = "win_auth_enabled";
        public const string WIN_AUTH_DEFAULT = "win_auth_default";
    }

    /// <summary>
    /// The members are numbered 0 to 4 in declaration order, so Debug is the default value and
    /// comparisons such as level &gt;= Warn follow this order.
    /// </summary>
    public enum StudioLogLevels
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}
