/*
 * Reads and writes application-wide configuration rows, grouped into nested static classes by
 * feature area. Each row is found by a string key and stored as text with UserID -1. Every
 * property getter calls GetValue with its key and a default, and every setter calls SetValue. Each
 * access therefore opens its own database context, and nothing is cached between calls. GetValue
 * turns the stored text back into the property type with the TypeDescriptor converter for that
 * type, while SetValue stores value.ToString(), so each property type must survive that round
 * trip. Ranged setters clamp through the four-argument SetValue before writing, and a few
 * credential properties encrypt on write and decrypt on read with the Encrypt/Decrypt string
 * extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Extensions;
using System.ComponentModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Exposes commonly accessed global configuration settings as static properties.
    /// These settings come from the database.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// Holds the same key text as StudioSessionSettings.MaxAttendeesPerSession, so code that
        /// reads or writes through this constant touches the same configuration row.
        /// </summary>
        public const string ChatSettingKeyMaximumAttendees = "studioSessionSettings_maxAttendeesPerSession";

        #region Feature Settings
        /// <summary>
        /// Stored feature switches; each getter falls back to false when no row exists or the
        /// stored value is empty.
        /// </summary>
        public static class FeatureSettings
        {
            /// <summary>
            /// These compile-time constants are separate from the stored flags below; the
            /// properties pass their own literal false as the default rather than reading these
            /// constants.
            /// </summary>
            public const bool NOTIFICATION_ENABLED = false;
            public const bool NEW_SESSION_LINKS_ENABLED = false;
            public const bool SERVER_CHECKIN_FROM_SESSION = false;
            public const bool FLATTEN_SHARED_FILE_ENABLED = false;

            public static bool NotificationsEnabled
            {
                get { return GetValue<bool>("featureSettings_notificationEnabled", false); }
                set { SetValue<bool>("featureSettings_notificationEnabled", value); }
            }

            public static bool NewSessionLinksEnabled
            {
                get { return GetValue<bool>("featureSettings_newSessionLinksEnabled", false); }
                set { SetValue<bool>("featureSettings_newSessionLinksEnabled", value); }
            }

            public static bool ServerCheckinFromSessionEnabled
            {
                get { return GetValue<bool>("featureSettings_serverCheckinFromSessionEnabled", false); }
                set { SetValue<bool>("featureSettings_serverCheckinFromSessionEnabled", value); }
            }

            public static bool FlattenSharedFileEnabled
            {
                get { return GetValue<bool>("featureSettings_flattenSharedFile", false); }
                set { SetValue<bool>("featureSettings_flattenSharedFile", value); }
            }
        }
        #endregion

        #region Markup Alert Notification Settings
        /// <summary>
        /// Markup alert scheduling; the poll interval, render wait and thumbnail flag each fall
        /// back to the constant declared just above it.
        /// </summary>
        public static class MarkupAlertNotificationSettings
        {
            public const int DEFAULT_POLLING_INTERVAL_MINUTES = 10;
            public static int PollingIntervalMinutes
            {
                get { return GetValue<int>("markupAlertNotificationSettings_pollInterval", DEFAULT_POLLING_INTERVAL_MINUTES); }
                set { SetValue<int>("markupAlertNotificationSettings_pollInterval", value); }
            }

            /// <summary>
            /// A tick count of 0 equals DateTime.MinValue.Ticks, so until a run time is written the
            /// last run reads as the earliest representable instant.
            /// </summary>
            public const long DEFAULT_LAST_RUN_TIME_TICKS = 0;
            public static long LastRunTimeInTicks
            {
                get { return GetValue<long>("markupAlertNotificationSettings_lastRunTime", DEFAULT_LAST_RUN_TIME_TICKS); }
                set { SetValue<long>("markupAlertNotificationSettings_lastRunTime", value); }
            }

            public const int DEFAULT_CYCLES_WAIT_FOR_IMAGE = 2;
            public static int WaitForRender
            {
                get { return GetValue<int>("markupAlertNotificationSettings_waitForRender", DEFAULT_CYCLES_WAIT_FOR_IMAGE); }
                set { SetValue<int>("markupAlertNotificationSettings_waitForRender", value); }
            }

            public const bool DEFAULT_INCLUDE_THUMBNAILS = true;
            public static bool IncludeThumbnails
            {
                get { return GetValue<bool>("markupAlertNotificationSettings_includeThumbnails", DEFAULT_INCLUDE_THUMBNAILS); }
                set { SetValue<bool>("markupAlertNotificationSettings_includeThumbnails", value); }
            }
        }
        #endregion

        #region Project Change Notification Settings
        /// <summary>
        /// Same layout as MarkupAlertNotificationSettings but under its own
        /// projectChangeNotificationSettings_ keys, so the two schedules are stored and changed
        /// independently.
        /// </summary>
        public static class ProjectChangeNotificationSettings
        {
            public const int DEFAULT_POLLING_INTERVAL_MINUTES = 10;
            public static int PollingIntervalMinutes
            {
                get { return GetValue<int>("projectChangeNotificationSettings_pollInterval", DEFAULT_POLLING_INTERVAL_MINUTES); }
                set { SetValue<int>("projectChangeNotificationSettings_pollInterval", value); }
            }

            public const long DEFAULT_LAST_RUN_TIME_TICKS = 0;
            public static long LastRunTimeInTicks
            {
                get { return GetValue<long>("projectChangeNotificationSettings_lastRunTime", DEFAULT_LAST_RUN_TIME_TICKS); }
                set { SetValue<long>("projectChangeNotificationSettings_lastRunTime", value); }
            }
        }
        #endregion

        #region Purge
        /// <summary>
        /// Purge settings; none of these setters clamps, so any int written here is stored exactly
        /// as given and read back unchanged.
        /// </summary>
        public static class PurgeProjectSettings
        {
            public static bool ProjectPurgingEnabled
            {
                get { return GetValue<bool>("purgingSettings_purgingEnabled", false); }
                set { SetValue<bool>("purgingSettings_purgingEnabled", value); }
            }
            public static bool RevisionManagementEnabled
            {
                get { return GetValue<bool>("purgingSettings_revisionManagementEnabled", false); }
                set { SetValue<bool>("purgingSettings_revisionManagementEnabled", value); }
            }

            public static int PurgeTransactionSize
            {
                get { return GetValue<int>("purgingSettings_transactionSize", 100); }
                set { SetValue<int>("purgingSettings_transactionSize", value); }
            }
            public static int SchedulingInterval
            {
                get { return GetValue<int>("purgingSettings_descsSchedulingInterval", 120); }
                set { SetValue<int>("purgingSettings_descsSchedulingInterval", value); }
            }
            public static int SchedulingDelay
            {
                get { return GetValue<int>("purgingSettings_descsSchedulingDelay", 0); }
                set { SetValue<int>("purgingSettings_descsSchedulingDelay", value); }
            }
            public static int ContentPurgeSchedulingInterval
            {
                get { return GetValue<int>("purgingSettings_contentPurgeSchedulingInterval", 120); }
                set { SetValue<int>("purgingSettings_contentPurgeSchedulingInterval", value); }
            }
            public static int ContentPurgeSchedulingDelay
            {
                get { return GetValue<int>("purgingSettings_contentPurgeSchedulingDelay", 600); }
                set { SetValue<int>("purgingSettings_contentPurgeSchedulingDelay", value); }
            }
            public static int PurgeProjectAfterDays
            {
                get { return GetValue<int>("purgingSettings_purgeProjectAfterDays", 180); }
                set { SetValue<int>("purgingSettings_purgeProjectAfterDays", value); }
            }
            public static int PurgeProjectItemAfterDays
            {
                get { return GetValue<int>("purgingSettings_purgeProjectItemAfterDays", 180); }
                set { SetValue<int>("purgingSettings_purgeProjectItemAfterDays", value); }
            }
            /// <summary>
            /// Falls back to 180, the same literal as the two day-based purge settings above; each
            /// default is written separately and changing one does not affect the others.
            /// </summary>
            public static int MaximumProjectItemRevisionsToKeep
            {
                get { return GetValue<int>("purgingSettings_maxItemRevisionsToKeep", 180); }
                set { SetValue<int>("purgingSettings_maxItemRevisionsToKeep", value); }
            }

        }
        #endregion


        #region Qservices Settings

        /// <summary>
        /// Settings for the qservice connection, thumbnail rendering and tiling; the two passwords
        /// are kept as ciphertext, everything else as plain text.
        /// </summary>
        public static class QSettings
        {
            public const bool DEFAULT_REAUTH = false;
            public const bool DEFAULT_BULKREQUESTS = false;
            public const string DEFAULT_CLOUDFRONT = "https://localhost/";
            public static string QServerURL
            {
                // Falls back to the literal text "Not Configured" rather than an empty string when
                // no URL has been saved.
                get { return GetValue<string>("qserviceSettings_qserverUrl", "Not Configured"); }
                set { SetValue<string>("qserviceSettings_qserverUrl", value); }
            }

            public static bool ThumbnailRenderingEnabled
            {
                get { return GetValue<bool>("qserviceSettings_thumbnailRenderingEnabled", false); }
                set { SetValue<bool>("qserviceSettings_thumbnailRenderingEnabled", value); }
            }

            public static bool SaveThumbnailsOnDisk
            {
                get { return GetValue<bool>("qserviceSettings_SaveThumbnailsToDisk", false); }
                set { SetValue<bool>("qserviceSettings_SaveThumbnailsToDisk", value); }
            }

            /// <summary>
            /// Project and session tiling are separate flags with separate keys, both defaulting to
            /// false.
            /// </summary>
            public static bool ProjectTilingEnabled
            {
                get { return GetValue<bool>("qserviceSettings_projectTilingEnabled", false); }
                set { SetValue<bool>("qserviceSettings_projectTilingEnabled", value); }
            }

            public static bool SessionTilingEnabled
            {
                get { return GetValue<bool>("qserviceSettings_sessionTilingEnabled", false); }
                set { SetValue<bool>("qserviceSettings_sessionTilingEnabled", value); }
            }

            public static bool CreateBulkTileProjectRequestsOnIpadJoin
            {
                get { return GetValue<bool>("qserviceSettings_CreateBulkTileProjectRequestsOnIpadJoin", false); }
                set { SetValue<bool>("qserviceSettings_CreateBulkTileProjectRequestsOnIpadJoin", value); }
            }

            public static bool CreateBulkTileSessionRequestsOnIpadJoin
            {
                get { return GetValue<bool>("qserviceSettings_CreateBulkTileSessionRequestsOnIpadJoin", false); }
                set { SetValue<bool>("qserviceSettings_CreateBulkTileSessionRequestsOnIpadJoin", value); }
            }

            public static bool ForceReAuthenticateQ
            {
                get { return GetValue<bool>("qserviceSettings_forceReAuthenticateQ", false); }
                set { SetValue<bool>("qserviceSettings_forceReAuthenticateQ", value); }
            }

            public static string QUser
            {
                get { return GetValue<string>("qserviceSettings_qserverUser", "qserverUser"); }
                set { SetValue<string>("qserviceSettings_qserverUser", value); }
            }


            /// <summary>
            /// Storage holds ciphertext: the setter encrypts before SetValue and the getter
            /// decrypts after GetValue, passing the same key argument on both paths.
            /// </summary>
            public static string QPassword
            {
                get
                {
                    string encryptedPassword = GetValue<string>("qserviceSettings_qserverPassword", string.Empty);
                    // A missing or empty row returns an empty string without calling Decrypt,
                    // since GetValue yields the empty default in both cases.
                    if (string.IsNullOrEmpty(encryptedPassword))
                    {
                        return string.Empty;
                    }
                    return encryptedPassword.Decrypt("ENCRYPTION_KEY_PLACEHOLDER");
                }
                set
                {
                    // The encrypted text, not the plain password, is what SetValue then stores
                    // through ToString.
                    string encryptedPassword = value.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
                    SetValue<string>("qserviceSettings_qserverPassword", encryptedPassword);
                }
            }

            /// <summary>
            /// Follows the same encrypt-on-write, decrypt-on-read pattern as QPassword, under its
            /// own key.
            /// </summary>
            public static string QControlPanelPassword
            {
                get
                {
                    string encryptedPassword = GetValue<string>("qserviceSettings_controlPanelPassword", string.Empty);
                    if (string.IsNullOrEmpty(encryptedPassword))
                    {
                        return string.Empty;
                    }
                    return encryptedPassword.Decrypt("ENCRYPTION_KEY_PLACEHOLDER");
                }
                set
                {
                    string encryptedPassword = value.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
                    SetValue<string>("qserviceSettings_controlPanelPassword", encryptedPassword);
                }
            }

            public static string CloudfrontBaseURL
            {
                // Setting this to an empty string makes later reads return DEFAULT_CLOUDFRONT
                // again, because GetValue treats an empty stored value like a missing row.
                get { return GetValue<string>("qserviceSettings_cloudfrontBaseURL", DEFAULT_CLOUDFRONT); }
                set { SetValue<string>("qserviceSettings_cloudfrontBaseURL", value); }
            }

            /// <summary>
            /// Width and height share this default, so an unset thumbnail size is 500 by 500.
            /// </summary>
            public const int DEFAULT_THUMBNAIL_DIMENSION = 500;
            public static int ThumbnailWidth
            {
                get { return GetValue<int>("qserviceSettings_thumbnailWidth", DEFAULT_THUMBNAIL_DIMENSION); }
                set { SetValue<int>("qserviceSettings_thumbnailWidth", value); }
            }

            public static int ThumbnailHeight
            {
                get { return GetValue<int>("qserviceSettings_thumbnailHeight", DEFAULT_THUMBNAIL_DIMENSION); }
                set { SetValue<int>("qserviceSettings_thumbnailHeight", value); }
            }

            public const int DEFAULT_THUMBNAIL_PADDING = 100;
            public static int ThumbnailPadding
            {
                get { return GetValue<int>("qserviceSettings_thumbnailPadding", DEFAULT_THUMBNAIL_PADDING); }
                set { SetValue<int>("qserviceSettings_thumbnailPadding", value); }
            }

            public const float DEFAULT_RENDER_DIM_CUTOFF = 12f;
            /// <summary>
            /// Written with float.ToString and parsed back by the Single converter, both of which
            /// follow the current culture. The same culture must therefore be in effect when a
            /// fractional value is written and when it is read.
            /// </summary>
            public static float TilePageDimensionCutoff
            {
                get { return GetValue<float>("qserviceSettings_tileRenderDimensionCutoff", DEFAULT_RENDER_DIM_CUTOFF); }
                set { SetValue<float>("qserviceSettings_tileRenderDimensionCutoff", value); }
            }

            public const int DEFAULT_PAGE_COUNT_CUTOFF = 0;
            public static int TilePageCountCutoff
            {
                get { return GetValue<int>("qserviceSettings_tileRenderPageCountCutoff", DEFAULT_PAGE_COUNT_CUTOFF); }
                set { SetValue<int>("qserviceSettings_tileRenderPageCountCutoff", value); }
            }

            public const bool DEFAULT_TILE_COMPARE_REVISION = false;
            public static bool TileCompareRevision
            {
                get { return GetValue<bool>("qserviceSettings_tileCompareRevision", DEFAULT_TILE_COMPARE_REVISION); }
                set { SetValue<bool>("qserviceSettings_tileCompareRevision", value); }
            }

            public const int DEFAULT_JOB_REPORTING_EMAIL_INVERVAL = 10; //minutes
            public static int JobReportingIntervalMinutes
            {
                get { return GetValue<int>("qserviceSettings_jobReportingEmailInerval", DEFAULT_JOB_REPORTING_EMAIL_INVERVAL); }
                set { SetValue<int>("qserviceSettings_jobReportingEmailInerval", value); }
            }
        }


        #endregion


        #region Active Directory Integration Settings


        /// <summary>
        /// Active Directory settings. Only SecurityCredentials is encrypted in storage; the
        /// provider, domain and principal setters store the value as given, and their getters
        /// return it unchanged.
        /// </summary>
        public static class ActiveDirectoryIntegrationSettings
        {
            #region Utility Methods
            /// <summary>
            /// These wrappers pass the same key argument that SecurityCredentials uses, so callers
            /// can encrypt or decrypt values with it without repeating the key.
            /// </summary>
            public static string Encrypt(string plaintext)
            {
                return plaintext.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
            }
            public static string Decrypt(string ciphertext)
            {
                return ciphertext.Decrypt("ENCRYPTION_KEY_PLACEHOLDER");
            }
            #endregion

            #region Properties
            /// <summary>
            /// The enum is written by member name through ToString and parsed back by the enum
            /// converter. Renaming a member makes an existing row fail to convert on read.
            /// </summary>
            public static AuthenticationModeEnu AuthenticationMode
            {
                get { return GetValue<AuthenticationModeEnu>("activeDirectoryIntegrationSettings_authenticationMode", AuthenticationModeEnu.StudioCredentialsOnly); }
                set { SetValue<AuthenticationModeEnu>("activeDirectoryIntegrationSettings_authenticationMode", value); }
            }

            public static string LdapProvider
            {
                get { return GetValue<string>("activeDirectoryIntegrationSettings_ldapProvider", string.Empty); }
                set 
                {
                    string encryptedLdapProvider = value;
                    SetValue<string>("activeDirectoryIntegrationSettings_ldapProvider", encryptedLdapProvider); }
            }
            public static string DomainName
            {
                get { return GetValue<string>("activeDirectoryIntegrationSettings_domainName", string.Empty); }
                set
                {
                    string encryptedDomainName = value;
                    SetValue<string>("activeDirectoryIntegrationSettings_domainName", encryptedDomainName);
                }
            }
            public static string SecurityPrincipal
            {
                get { return GetValue<string>("activeDirectoryIntegrationSettings_securityPrincipal", string.Empty); }
                set
                {
                    string encryptedSecurityPrincipal = value;
                    SetValue<string>("activeDirectoryIntegrationSettings_securityPrincipal", encryptedSecurityPrincipal);
                }

            }
            public static string SecurityCredentials
            {
                get 
                {
                    string encryptedPassword = GetValue<string>("activeDirectoryIntegrationSettings_securityCredentials", string.Empty);
                    if (string.IsNullOrEmpty(encryptedPassword))
                    {
                        return string.Empty;
                    }
                    return encryptedPassword.Decrypt("ENCRYPTION_KEY_PLACEHOLDER"); 
                }
                set
                {
                    string encryptedPassword = value.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
                    SetValue<string>("activeDirectoryIntegrationSettings_securityCredentials", encryptedPassword);
                }
            }
            public static string UsersFilter
            {
                // Default LDAP filter matching objects that are both of class user and of category
                // person.
                get { return GetValue<string>("activeDirectoryIntegrationSettings_usersFilter", "(&(objectClass=user)(objectCategory=person))"); }
                set { SetValue<string>("activeDirectoryIntegrationSettings_usersFilter", value); }

            }
            public static string DisabledAccountsFilter
            {
                // A negated LDAP clause using the Active Directory bitwise-AND matching rule on
                // userAccountControl with flag 2, the account-disabled flag. It has no outer
                // parentheses of its own.
                get { return GetValue<string>("activeDirectoryIntegrationSettings_disabledAccountsFilter", "!(userAccountControl:1.2.840.113556.1.4.803:=2)"); }
                set { SetValue<string>("activeDirectoryIntegrationSettings_disabledAccountsFilter", value); }
            }
            public static bool ExcludeDisabledAccounts
            {
                get { return GetValue<bool>("activeDirectoryIntegrationSettings_excludeDisabledAccounts", true); }
                set { SetValue<bool>("activeDirectoryIntegrationSettings_excludeDisabledAccounts", value); }
            }
            public static bool UseGroups
            {
                get { return GetValue<bool>("activeDirectoryIntegrationSettings_useGroups", false); }
                set { SetValue<bool>("activeDirectoryIntegrationSettings_useGroups", value); }
            }
            /// <summary>
            /// Defaults to 1 when no row exists; nothing here bounds the value on write.
            /// </summary>
            public static int ActiveConfiguration
            {
                get { return GetValue<int>("activeDirectoryIntegrationSettings_activeConfiguration", 1); }
                set { SetValue<int>("activeDirectoryIntegrationSettings_activeConfiguration", value); }
            }
            #endregion
        }
        #endregion

        #region Session Change Notification Settings
        /// <summary>
        /// The same polling and last-run pair as the other notification classes, stored under
        /// sessionChangeNotificationSettings_ keys.
        /// </summary>
        public static class SessionChangeNotificationSettings
        {
            public const int DEFAULT_POLLING_INTERVAL_MINUTES = 10;
            /// <summary>Polling period for sending session change notifications.</summary>
            public static int PollingIntervalMinutes
            {
                get { return GetValue<int>("sessionChangeNotificationSettings_pollInterval", DEFAULT_POLLING_INTERVAL_MINUTES); }
                set { SetValue<int>("sessionChangeNotificationSettings_pollInterval", value); }
            }

            public const long DEFAULT_LAST_RUN_TIME_TICKS = 0;
            /// <summary>Last run DateTime for sending session change notifications.</summary>
            public static long LastRunTimeInTicks
            {
                get { return GetValue<long>("sessionChangeNotificationSettings_lastRunTime", DEFAULT_LAST_RUN_TIME_TICKS); }
                set { SetValue<long>("sessionChangeNotificationSettings_lastRunTime", value); }
            }
        }
        #endregion

        #region Session Expiration Settings


        /// <summary>
        /// Expiration scheduling and reminder offsets. The TimeSpans are written through
        /// TimeSpan.ToString, for example 7 days as 7.00:00:00, which the TimeSpan converter parses
        /// back.
        /// </summary>
        public static class SessionExpirationSettings
        {
            public static int SchedulingDelay
            {
                get { return GetValue<int>("sessionExpirationSettings_descsSchedulingDelay", 0); }
                set { SetValue<int>("sessionExpirationSettings_descsSchedulingDelay", value); }
            }
            public static int SchedulingInterval
            {
                get { return GetValue<int>("sessionExpirationSettings_descsSchedulingInterval", 5); }
                set { SetValue<int>("sessionExpirationSettings_descsSchedulingInterval", value); }
            }
            public static TimeSpan FirstReminder
            {
                // The three reminder defaults run from furthest to nearest: 7 days, 2 days, then
                // 24 hours.
                get { return GetValue<TimeSpan>("sessionExpirationSettings_firstReminderTime", TimeSpan.FromDays(7)); }
                set { SetValue<TimeSpan>("sessionExpirationSettings_firstReminderTime", value); }
            }
            public static TimeSpan SecondReminder
            {
                get { return GetValue<TimeSpan>("sessionExpirationSettings_secondReminderTime", TimeSpan.FromDays(2)); }
                set { SetValue<TimeSpan>("sessionExpirationSettings_secondReminderTime", value); }
            }
            public static TimeSpan LastReminder
            {
                // 24 hours is written as 1.00:00:00, the same text TimeSpan.FromDays(1) produces,
                // so either form reads back as the same value.
                get { return GetValue<TimeSpan>("sessionExpirationSettings_lastReminderTime", TimeSpan.FromHours(24)); }
                set { SetValue<TimeSpan>("sessionExpirationSettings_lastReminderTime", value); }
            }
        }
        #endregion

        #region Share Link Settings
        /// <summary>
        /// Share link settings; the host falls back to the host name from the cached Studio
        /// settings.
        /// </summary>
        public static class ShareLinkSettings
        {
            public static string CloudfrontBaseURL
            {
                // DEFAULT_CLOUDFRONT resolves to the constant declared inside ShareLinkSettings,
                // not the QSettings one, because the nearest enclosing class wins name lookup.
                get { return GetValue<string>("ShareLinkSettings_cloudfrontBaseURL", DEFAULT_CLOUDFRONT); }
                set { SetValue<string>("ShareLinkSettings_cloudfrontBaseURL", value); }
            }

            public static string LinkHost
            {
                // The default argument is evaluated before GetValue runs, so the cached host name
                // is looked up on every read, even when a stored row exists.
                get { return GetValue<string>("ShareLinkSettings_links_Host", Mirilix.Studio.Settings.GetFromCache().HostName); }
                set { SetValue<string>("ShareLinkSettings_links_Host", value); }
            }

            public const string DEFAULT_CLOUDFRONT = "";
        }
        #endregion

        #region E-Mail Server Settings


        /// <summary>
        /// Outgoing mail server settings; the polling interval and port are clamped on write, and
        /// the password is encrypted in storage.
        /// </summary>
        public static class EmailerSettings
        {
            public const int DEFAULT_POLLING_INTERVAL_SECONDS = 30;
            public const int MAX_POLLING_INTERVAL_SECONDS = 3600;
            public const int MIN_POLLING_INTERVAL_SECONDS = 1;
            public static bool Enabled
            {
                get { return GetValue<bool>("emailerSettings_enabled", false); }
                set { SetValue<bool>("emailerSettings_enabled", value); }
            }
            public static int PollingIntervalSeconds
            {
                get { return GetValue<int>("emailerSettings_pollingIntervalSeconds", DEFAULT_POLLING_INTERVAL_SECONDS); }
                // Clamped to 1..3600 before storing; for example, 0 is stored as 1 and 7200 as
                // 3600.
                set { SetValue<int>("emailerSettings_pollingIntervalSeconds", value, MIN_POLLING_INTERVAL_SECONDS, MAX_POLLING_INTERVAL_SECONDS); }
            }
            public static string EmailServer
            {
                get { return GetValue<string>("emailerSettings_emailServer", string.Empty); }
                set { SetValue<string>("emailerSettings_emailServer", value); }
            }
            public const int DEFAULT_EMAIL_SERVER_PORT = 465;
            public const int MAX_EMAIL_SERVER_PORT = 65535;
            public const int MIN_EMAIL_SERVER_PORT = 1;
            public static int EmailServerPort
            {
                get { return GetValue<int>("emailerSettings_emailServerPort", DEFAULT_EMAIL_SERVER_PORT); }
                // Clamped to 1..65535, the TCP port range, so 70000 is stored as 65535 and 0 as 1.
                set { SetValue<int>("emailerSettings_emailServerPort", value, MIN_EMAIL_SERVER_PORT, MAX_EMAIL_SERVER_PORT); }
            }
            public static string EmailAddress
            {
                get { return GetValue<string>("emailerSettings_emailAddress", string.Empty); }
                set { SetValue<string>("emailerSettings_emailAddress", value); }
            }
            public static string Username
            {
                get { return GetValue<string>("emailerSettings_username", string.Empty); }
                set { SetValue<string>("emailerSettings_username", value); }
            }
            /// <summary>
            /// Same encrypt-on-write, decrypt-on-read pattern as the other password properties; an
            /// empty or missing row returns an empty string.
            /// </summary>
            public static string Password
            {
                get
                {
                    string encryptedPassword = GetValue<string>("emailerSettings_password", string.Empty);
                    if (string.IsNullOrEmpty(encryptedPassword))
                    {
                        return string.Empty;
                    }
                    return encryptedPassword.Decrypt("ENCRYPTION_KEY_PLACEHOLDER");
                }
                set
                {
                    string encryptedPassword = value.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
                    SetValue<string>("emailerSettings_password", encryptedPassword);
                }
            }
            public const string DEFAULT_EMAIL_DISPLAY_NAME = "Mirilix Studio";
            public static string DisplayName
            {
                get { return GetValue<string>("emailerSettings_displayName", DEFAULT_EMAIL_DISPLAY_NAME); }
                set { SetValue<string>("emailerSettings_displayName", value); }
            }
            public static string ReplyTo
            {
                get { return GetValue<string>("emailerSettings_replyTo", string.Empty); }
                set { SetValue<string>("emailerSettings_replyTo", value); }
            }
            public static bool EnableSsl
            {
                get { return GetValue<bool>("emailerSettings_enableSSL", false); }
                set { SetValue<bool>("emailerSettings_enableSSL", value); }
            }
        }


        #endregion

        #region Job Queue Settings


        /// <summary>
        /// Job queue retention and polling, both clamped on write.
        /// </summary>
        public static class JobQueueSettings
        {
            public const int DEFAULT_DAYS_TO_RETAIN_DELETED_SESSION = 30;
            public const int MAX_DAYS_TO_RETAIN_DELETED_SESSION = 5000;
            public const int MIN_DAYS_TO_RETAIN_DELETED_SESSION = 0;
            public static int DaysToRetainDeletedSession
            {
                get { return GetValue<int>("jobQueueSettings_DaysToRetainDeletedSession", DEFAULT_DAYS_TO_RETAIN_DELETED_SESSION); }
                // Zero is accepted here because the minimum is 0; a request for 6000 days is
                // stored as 5000.
                set { SetValue<int>("jobQueueSettings_DaysToRetainDeletedSession", value, MIN_DAYS_TO_RETAIN_DELETED_SESSION, MAX_DAYS_TO_RETAIN_DELETED_SESSION); }
            }
            public const int DEFAULT_POLLING_INTERVAL_MINUTES = 30;
            public const int MAX_POLLING_INTERVAL_MINUTES = 10080;
            public const int MIN_POLLING_INTERVAL_MINUTES = 1;
            public static int PollingIntervalMinutes
            {
                get { return GetValue<int>("jobQueueSettings_pollingIntervalMinutes", DEFAULT_POLLING_INTERVAL_MINUTES); }
                // 10080 minutes is seven days; a request for 20000 is stored as 10080, and 0 as 1.
                set { SetValue<int>("jobQueueSettings_pollingIntervalMinutes", value, MIN_POLLING_INTERVAL_MINUTES, MAX_POLLING_INTERVAL_MINUTES); }
            }
        }


        #endregion

        #region Portal Settings


        /// <summary>
        /// Portal display and password policy settings.
        /// </summary>
        public static class PortalSettings
        {
            public const int DEFAULT_ITEMS_PER_PAGE = 100;
            public static int ItemsPerPage
            {
                get { return GetValue<int>("portalSettings_itemsPerPage", DEFAULT_ITEMS_PER_PAGE); }
                // The bounds are declared further down the class, which C# allows for constants. A
                // request for 10 is stored as 25, and one for 300 as 250.
                set { SetValue<int>("portalSettings_itemsPerPage", value, MIN_ITEMS_PER_PAGE, MAX_ITEMS_PER_PAGE); }
            }
            /// <summary>
            /// Fixed at 5 and read-only; it has no configuration row and no setter.
            /// </summary>
            public static int MinPasswordLength
            {
                get { return 5; }
            }
            public const int DEFAULT_MAX_LENGTH_COLUMN_DATA = 30;
            public static int MaxLengthColumnData
            {
                get { return GetValue<int>("portalSettings_maxLengthColumnData", DEFAULT_MAX_LENGTH_COLUMN_DATA); }
                // Clamped to 15..45, so the default of 30 lies inside the range.
                set { SetValue<int>("portalSettings_maxLengthColumnData", value, MIN_LENGTH_COLUMN_DATA, MAX_LENGTH_COLUMN_DATA); }
            }
            public static string LocalTime
            {
                // The default is computed from the server's local time zone on each read, using
                // the Abbreviation extension.
                get { return GetValue<string>("portalSettings_localTime", TimeZoneInfo.Local.Abbreviation()); }
                set { SetValue<string>("portalSettings_localTime", value); }
            }
            public static int LocalTimeOffset
            {
                // BaseUtcOffset.Hours keeps only the whole-hour part and ignores daylight saving.
                // A zone at UTC+5:30 defaults to 5, and one at UTC-3:30 to -3.
                get { return GetValue<int>("portalSettings_localTimeOffset", TimeZoneInfo.Local.BaseUtcOffset.Hours); }
                set { SetValue<int>("portalSettings_localTimeOffset", value); }
            }
            public static string TimeZoneId
            {
                get { return GetValue<string>("portalSettings_timeZoneId", TimeZoneInfo.Local.Id); }
                set { SetValue<string>("portalSettings_timeZoneId", value); }
            }
            public static string PasswordComplexity
            {
                get { return GetValue<string>("portalSettings_passwordComplexity", "simple"); }
                set
                {
                    // Only the exact, case-sensitive strings simple and complex are kept. Anything
                    // else, including null or Complex, is replaced by simple before saving, so
                    // this setter only ever stores one of the two.
                    switch (value)
                    {
                        case "simple":
                        case "complex":
                            break;
                        default:
                            value = "simple";
                            break;
                    }
                    SetValue<string>("portalSettings_passwordComplexity", value);
                }
            }

            public const int MAX_ITEMS_PER_PAGE = 250;
            public const int MIN_ITEMS_PER_PAGE = 25;
            public const int MAX_LENGTH_COLUMN_DATA = 45;
            public const int MIN_LENGTH_COLUMN_DATA = 15;
            public const int MAX_LOCALTIME_OFFSET = 14;
            public const int MIN_LOCALTIME_OFFSET = -12;
        }
        #endregion

        #region Session Manager Settings


        /// <summary>
        /// Session archiving, deletion and notification timing; most setters clamp on write.
        /// </summary>
        public static class SessionManagerSettings
        {
            public const int DEFAULT_ARCHIVE_SESSION_AFTER_DAYS = 90;
            public const int MAX_ARCHIVE_SESSION_AFTER_DAYS = 5000;
            public const int MIN_ARCHIVE_SESSION_AFTER_DAYS = 1;
            public static int ArchiveSessionAfterDays
            {
                get { return GetValue<int>("sessionManagerSettings_archiveSessionAfterDays", DEFAULT_ARCHIVE_SESSION_AFTER_DAYS); }
                // The bounds 1 and 5000 are written as literals, equal to the MIN/MAX constants
                // above. Changing a constant alone does not move this clamp.
                set { SetValue<int>("sessionManagerSettings_archiveSessionAfterDays", value, 1, 5000); }
            }
            public const int DEFAULT_DELETE_SESSION_AFTER_DAYS = 180;
            public const int MAX_DELETE_SESSION_AFTER_DAYS = 5000;
            public const int MIN_DELETE_SESSION_AFTER_DAYS = 1;
            public static int DeleteSessionAfterDays
            {
                get { return GetValue<int>("sessionManagerSettings_deleteSessionAfterDays", DEFAULT_DELETE_SESSION_AFTER_DAYS); }
                set { SetValue<int>("sessionManagerSettings_deleteSessionAfterDays", value, 1, 5000); }
            }
            public const int DEFAULT_ARCHIVE_NOTIFICATION_AFTER_DAYS = 10;
            public const int MAX_ARCHIVE_NOTIFICATION_AFTER_DAYS = 5000;
            public const int MIN_ARCHIVE_NOTIFICATION_AFTER_DAYS = 1;
            public const int DEFAULT_DELETE_NOTIFICATION_AFTER_DAYS = 10;
            public const int MAX_DELETE_NOTIFICATION_AFTER_DAYS = 5000;
            public const int MIN_DELETE_NOTIFICATION_AFTER_DAYS = 1;
            public const int DEFAULT_POLLING_INTERVAL_SECONDS = 30;
            public const int MAX_POLLING_INTERVAL_SECONDS = 3600;
            public const int MIN_POLLING_INTERVAL_SECONDS = 1;
            public static int PollingIntervalSeconds
            {
                get { return GetValue<int>("sessionManagerSettings_pollingIntervalSeconds", DEFAULT_POLLING_INTERVAL_SECONDS); }
                set { SetValue<int>("sessionManagerSettings_pollingIntervalSeconds", value, MIN_POLLING_INTERVAL_SECONDS, MAX_POLLING_INTERVAL_SECONDS); }
            }
            public const bool DEFAULT_WEEKEND_BREAK = true;
            public static bool WeekendBreak
            {
                // Read as a string and parsed with bool.Parse instead of GetValue<bool>.
                // SetValue<bool> stores True or False, which bool.Parse accepts. A missing or
                // empty row yields DEFAULT_WEEKEND_BREAK.ToString(), that is True, which parses to
                // true. Any other stored text makes bool.Parse throw a FormatException.
                get { return bool.Parse(GlobalSettings.GetValue<string>("sessionManagerSettings_weekendBreak", DEFAULT_WEEKEND_BREAK.ToString())); }
                set { SetValue<bool>("sessionManagerSettings_weekendBreak", value); }
            }
            public static int DeletingNotificationDays
            {
                // Defaults to the literal 10, the same number as
                // DEFAULT_DELETE_NOTIFICATION_AFTER_DAYS, with the 1..5000 clamp also written as
                // literals.
                get { return GetValue<int>("sessionManagerSettings_deletingNotificationDays", 10); }
                set { SetValue<int>("sessionManagerSettings_deletingNotificationDays", value, 1, 5000); }
            }
            public static int ArchivingNotificationDays
            {
                get { return GetValue<int>("sessionManagerSettings_archivingNotificationDays", 10); }
                set { SetValue<int>("sessionManagerSettings_archivingNotificationDays", value, 1, 5000); }
            }
        }


        #endregion


        #region Studio Session Settings


        /// <summary>
        /// Limits applied to studio sessions, each clamped on write with literal bounds that equal
        /// the constants beside them.
        /// </summary>
        public static class StudioSessionSettings
        {
            public const int DEFAULT_MAX_ATTENDEES_PER_SESSION = 100;
            public const int MAX_MAX_ATTENDEES_PER_SESSION = 1000;
            public const int MIN_MAX_ATTENDEES_PER_SESSION = 2;
            public static int MaxAttendeesPerSession
            {
                get { return GetValue<int>("studioSessionSettings_maxAttendeesPerSession", DEFAULT_MAX_ATTENDEES_PER_SESSION); }
                // A request for 1 attendee is stored as 2, and one for 5000 as 1000.
                set { SetValue<int>("studioSessionSettings_maxAttendeesPerSession", value, 2, 1000); }
            }
            public const int DEFAULT_MAX_FILE_COUNT = 500;
            public const int MAX_MAX_FILE_COUNT = 1000;
            public const int MIN_MAX_FILE_COUNT = 1;
            public static int MaxFileCount
            {
                get { return GetValue<int>("studioSessionSettings_maxFileCount", DEFAULT_MAX_FILE_COUNT); }
                set { SetValue<int>("studioSessionSettings_maxFileCount", value, 1, 1000); }
            }
            /// <summary>
            /// 262144000 is 250 × 1048576, the minimum. The maximum, 1073741824, is 1024 times the
            /// minimum and still fits within int's limit of 2147483647.
            /// </summary>
            public const int DEFAULT_MAX_FILE_SIZE = 262144000;
            public const int MAX_MAX_FILE_SIZE = 1073741824;
            public const int MIN_MAX_FILE_SIZE = 1048576;
            public static int MaxFileSize
            {
                get { return GetValue<int>("studioSessionSettings_maxFileSize", DEFAULT_MAX_FILE_SIZE); }
                set { SetValue<int>("studioSessionSettings_maxFileSize", value, 1048576, 1073741824); }
            }
            /// <summary>
            /// 52428800 is 50 × 1048576, so the markup default is a fifth of the file-size default.
            /// </summary>
            public const int DEFAULT_MAX_MARKUP_SIZE = 52428800;
            public const int MAX_MAX_MARKUP_SIZE = 1073741824;
            public const int MIN_MAX_MARKUP_SIZE = 1048576;
            public static int MaxMarkupSize
            {
                get { return GetValue<int>("studioSessionSettings_maxMarkupSize", DEFAULT_MAX_MARKUP_SIZE); }
                set { SetValue<int>("studioSessionSettings_maxMarkupSize", value, 1048576, 1073741824); }
            }
            public const bool DUPLICATE_SESSION_V1_FILES_IN_DB = false;
            public static bool DuplicateSessionV1FilesInDB
            {
                // Parsed the same way as WeekendBreak: the stored True or False goes through
                // bool.Parse, and a missing row falls back to the text False.
                get { return bool.Parse(GetValue<string>("studioSessionSettings_duplicateSessionV1FilesInDB", DUPLICATE_SESSION_V1_FILES_IN_DB.ToString())); }
                set { SetValue<bool>("studioSessionSettings_duplicateSessionV1FilesInDB", value); }
            }
        }
        #endregion

        #region UDP Settings


        public static class UdpSettings
        {
            public static string EncryptionKey
            {
                // Unlike the other string settings, the default is null, so callers receive null
                // when no key has been stored or the stored value is empty.
                get { return GetValue<string>("udpSettings_encryptionKey", null); }
                set { SetValue("udpSettings_encryptionKey", value); }
            }
        }
        #endregion

        #region User Notifier Settings


        /// <summary>
        /// User notifier polling and timing, each clamped on write.
        /// </summary>
        public static class UserNotifierSettings
        {
            public const int DEFAULT_POLLING_INTERVAL_SECONDS = 30;
            public const int MAX_POLLING_INTERVAL_SECONDS = 3600;
            public const int MIN_POLLING_INTERVAL_SECONDS = 1;
            public static int PollingIntervalSeconds
            {
                get { return GetValue<int>("userNotifierSettings_pollingIntervalSeconds", DEFAULT_POLLING_INTERVAL_SECONDS); }
                set { SetValue<int>("userNotifierSettings_pollingIntervalSeconds", value, MIN_POLLING_INTERVAL_SECONDS, MAX_POLLING_INTERVAL_SECONDS); }
            }
            public const int DEFAULT_HOUR = 23;
            public const int MAX_HOUR = 24;
            public const int MIN_HOUR = 1;
            public static int Hour
            {
                get { return GetValue<int>("userNotifierSettings_hour", DEFAULT_HOUR); }
                // Clamped to 1..24, so 0 is stored as 1 and 25 as 24.
                set { SetValue<int>("userNotifierSettings_hour", value, MIN_HOUR, MAX_HOUR); }
            }
            public const int DEFAULT_ELAPSED_HOURS = 1;
            public const int MAX_ELAPSED_HOURS = 24;
            public const int MIN_ELAPSED_HOURS = 1;
            public static int ElapsedHours
            {
                get { return GetValue<int>("userNotifierSettings_elapsedHours", 1); }
                // The literal default 1 matches DEFAULT_ELAPSED_HOURS; writes are clamped to
                // 1..24.
                set { SetValue<int>("userNotifierSettings_elapsedHours", value, MIN_ELAPSED_HOURS, MAX_ELAPSED_HOURS); }
            }
        }


        #endregion

        #region Global Setting Methods
        /// <summary>
        /// Retrieves a configuration setting given the key.  If the setting does not exist, the defaultValue will be returned.  
        /// </summary>
        public static T GetValue<T>(string name, T defaultValue)
        {
            // Each call opens and disposes its own context, so every property read is a separate
            // database query and sees the latest committed value.
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                // Only rows with UserID -1, the value SetValue gives new rows, are considered. If
                // several rows share the name, FirstOrDefault returns one of them without any
                // ordering.
                Configuration cfg = dbContext.Configurations
                    .FirstOrDefault(c => c.Name == name && c.UserID == -1);

                T result = defaultValue;
                // A missing row and an empty Value both fall back to defaultValue. Reads never
                // clamp, so a stored value outside a setter's range is returned as is.
                if (cfg != null && !string.IsNullOrEmpty(cfg.Value))
                {
                    // The converter for T parses the stored text, for example 30 to int, True to
                    // bool and 7.00:00:00 to TimeSpan. Text it cannot parse makes ConvertFrom
                    // throw, and the exception reaches the property caller.
                    TypeConverter conv = TypeDescriptor.GetConverter(typeof(T));
                    result = (T)conv.ConvertFrom(cfg.Value);
                }
                return result;
            }
        }

        /// <summary>
        /// Clamps first, then delegates to the two-argument overload, so the stored value lies
        /// within minValue..maxValue whenever minValue is not greater than maxValue.
        /// </summary>
        public static void SetValue<T>(string name, T value, T minValue, T maxValue) where T : IComparable
        {
            T validValue = Clamp<T>(value, minValue, maxValue);
            SetValue<T>(name, validValue);
        }

        /// <summary>
        /// Updates a configuration setting given the key.  If the setting does not exist,
        /// a new setting will be created with the given value.
        /// </summary>
        public static void SetValue<T>(string name, T value) where T : IComparable
        {
            // The context and the transaction scope are created together, so the lookup, the ID
            // calculation and the insert or update all run inside the same scope.
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                Configuration cfg = dbContext.Configurations
                    .FirstOrDefault(c => c.Name == name && c.UserID == -1);

                if (cfg == null)
                {
                    // The new ID is one more than the largest existing ID. On an empty table, Max
                    // over the int? projection yields null, which ?? turns into 0, so the first
                    // row gets ID 1.
                    int nextCfgId = (dbContext.Configurations
                        .Max(c => (int?)c.ID) ?? 0) + 1;

                    cfg = new Configuration();
                    cfg.ID = nextCfgId;
                    cfg.Name = name;
                    // -1 places the row in the global set that GetValue looks up.
                    cfg.UserID = -1;
                    dbContext.Configurations.Add(cfg);
                }

                // value must not be null because ToString is called on it directly. Strings store
                // their own text, bools True or False, and enums their member name.
                cfg.Value = value.ToString();

                // SaveChanges writes the change and Complete then marks the scope to commit. If
                // the using block exits without Complete, for example after an exception, the
                // scope is disposed uncommitted and the change is rolled back.
                dbContext.SaveChanges();
                scope.Complete();
            }
        }

        #endregion

        #region Private Utility Methods
        /// <summary>
        /// Checks max first, then min. With bounds 1 and 3600, 5000 returns 3600, 0 returns 1 and
        /// 30 returns 30; a value equal to a bound is returned unchanged.
        /// </summary>
        private static T Clamp<T>(T value, T min, T max) where T : IComparable
        {
            T result;
            if (value.CompareTo(max) > 0)
            {
                result = max;
            }
            else if (value.CompareTo(min) < 0)
            {
                result = min;
            }
            else
            {
                result = value;
            }
            return result;
        }
        #endregion
    }
}
