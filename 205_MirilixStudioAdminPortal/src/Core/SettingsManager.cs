/*
 * Reads and writes the portal's directory-integration settings, authorized domain groups and
 * default user permissions through one database context created per instance. Lookups of the
 * domain configuration mostly key off GlobalSettings' active configuration id and authentication
 * mode. AddOrUpdateDomainConfiguration writes both of those back, after its transaction is
 * disposed. Admin-mapping checks build lazy sequences that walk administrator accounts and ask a
 * WindowsIdentityResolver about each one, by LDAP path or by group membership. RemoveGroup uses
 * these checks to refuse a removal when no suitable administrator would remain. Most writes open a
 * transaction scope, call SaveChanges and then complete the scope.
 */
using System;
using System.Data.Entity;
using System.Transactions;
using Mirilix.Studio.AdminPortal.Models;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.Mvc;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.AdminPortal.Core
{
    public class SettingsManager
    {
        /// <summary>
        /// Shared by every method, so entities loaded or changed in one call stay tracked and are
        /// written by whichever SaveChanges runs next on this instance.
        /// </summary>
        private StudioDbContext _dbContext;

        public SettingsManager()
        {
            _dbContext = StudioUtilities.CreateStudioDbContext();
        }

        /// <summary>
        /// Builds the settings page model from the active configuration and the global mode.
        /// revalidateSettings is only ever set to true here, when listing domain groups fails, so
        /// callers must initialise it. In that case the model asks for a new principal and shows
        /// groups as off, but the stored UseGroups flag is left unchanged.
        /// </summary>
        public SettingsModel GetSettings(ref bool revalidateSettings)
        {
            SettingsModel settingsModel = new SettingsModel();
            int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
            DomainConfiguration domainConfig = _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfig);

            //Set connection settings
            settingsModel.ConnectionSettings = new DomainConnectionSettingsModel();
            settingsModel.ConnectionSettings.AuthenticationMode = GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;

            // Any mode other than Studio-only involves the directory, so directory settings,
            // groups and the report flag are loaded only in this branch. StudioCredentialsOnly is
            // the restricted option here, and ActiveDirectoryCredentialsOnly is restricted in the
            // else branch.
            if (settingsModel.ConnectionSettings.AuthenticationMode != AuthenticationModeEnu.StudioCredentialsOnly)
            {
                //Set connection settings
                settingsModel.ConnectionSettings.ValidateLdap = true;
                settingsModel.ConnectionSettings.ConfirmationRequired = false;
                settingsModel.ConnectionSettings.AdminWillLoseAccess = false;
                settingsModel.ConnectionSettings.GroupsWillBeCleared = false;
                settingsModel.ConnectionSettings.ConfigID = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
                settingsModel.ConnectionSettings.LdapProvider = domainConfig.LdapProvider;
                settingsModel.ConnectionSettings.DomainName = domainConfig.DomainName;
                settingsModel.ConnectionSettings.SecurityPrincipal = domainConfig.PrincipalName;
                // Copied in its stored form; GetConnectionSettings decrypts this value, but this
                // method does not.
                settingsModel.ConnectionSettings.PrincipalPassword = domainConfig.PrincipalPassword;
                settingsModel.ConnectionSettings.ExcludeDisabledUsers = domainConfig.ExcludeDisabledAccounts;
                settingsModel.ConnectionSettings.UseGroups = domainConfig.UseGroups;

                settingsModel.AuthorizedGroups = GetAuthorizedGroups();

                // When group filtering is on but the active configuration has no stored groups,
                // the flag is cleared in the database as well as in the model. Later calls to
                // GetMappedAdminUsers(ldapPath) then fall back to the LDAP-path check.
                if (domainConfig.UseGroups)
                {
                    //Turn off useGroups if none exist
                    if (!settingsModel.AuthorizedGroups.Any())
                    {
                        settingsModel.ConnectionSettings.UseGroups = false;
                        domainConfig.UseGroups = false;
                        // Saves through the shared context at once, outside any transaction scope.
                        _dbContext.SaveChanges();
                    }
                }

                //Set auth mode options
                settingsModel.RestrictedAuthModes = new List<AuthenticationModeEnu>() { AuthenticationModeEnu.StudioCredentialsOnly };

                //Set AD groups
                try
                {
                    // Queries the directory live. Both catch blocks respond to a COM failure or an
                    // unreachable server by marking the principal for change and turning groups
                    // off in the model.
                    settingsModel.GroupSearchResults = GetAllDomainGroups();
                }
                catch (COMException)
                {
                    revalidateSettings = true;
                    settingsModel.ConnectionSettings.UseGroups = false;
                    settingsModel.ConnectionSettings.ChangePrincipal = true;
                }
                catch (System.DirectoryServices.AccountManagement.PrincipalServerDownException)
                {
                    revalidateSettings = true;
                    settingsModel.ConnectionSettings.UseGroups = false;
                    settingsModel.ConnectionSettings.ChangePrincipal = true;
                }

                //Report access
                settingsModel.PreviousReportExists = _dbContext.AutoMapSummaries.Any();
            }
            else
            {
                settingsModel.RestrictedAuthModes = new List<AuthenticationModeEnu>() { AuthenticationModeEnu.ActiveDirectoryCredentialsOnly };
            }

            return settingsModel;
        }

        /// <summary>
        /// Lists the active configuration's stored groups sorted by name, with ServerProfile
        /// carrying the owning ConfigID. Returns an empty list when no group is stored.
        /// </summary>
        public List<DomainGroupModel> GetAuthorizedGroups()
        {
            var authorizedGroups = new List<DomainGroupModel>();
            int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            foreach (DomainGroup entry in _dbContext.DomainGroups.Where(dg => dg.ConfigID == activeConfig).OrderBy(dg => dg.GroupName))
            {
                authorizedGroups.Add(new DomainGroupModel
                {
                    DistinguishedName = entry.DistinguishedName,
                    GroupName = entry.GroupName,
                    Guid = entry.Guid,
                    ServerProfile = entry.ConfigID
                });
            }

            return authorizedGroups;
        }

        /// <summary>
        /// Picks the summary with the highest Id as the latest one. With no summaries stored, the
        /// model comes back with its default counts.
        /// </summary>
        public AutoMapReportModel GetLastAutoMapReport()
        {
            var cachedReport = new AutoMapReportModel();
            var autoMapSummary = _dbContext.AutoMapSummaries.OrderByDescending(ams => ams.Id).FirstOrDefault();

            if (autoMapSummary != null)
            {
                cachedReport.MappedCount = autoMapSummary.MappedUserCount;
                cachedReport.UnmappedStudioCount = autoMapSummary.UnmappedStudioUserCount;
                cachedReport.RemainingDomainCount = autoMapSummary.UnmappedDomainUserCount;
            }

            return cachedReport;
        }

        /// <summary>
        /// Read on every access, so it reflects the global mode that AddOrUpdateDomainConfiguration
        /// writes.
        /// </summary>
        public AuthenticationModeEnu AuthenticationMode => GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;

        /// <summary>
        /// Only a switch to Studio-only is constrained, and it is valid only when the current mode
        /// is already Studio-only. Example: with the current mode Mixed, a request for
        /// StudioCredentialsOnly gives false || false = false, and a request for
        /// ActiveDirectoryCredentialsOnly gives true.
        /// </summary>
        public bool IsValidAuthMode(AuthenticationModeEnu authMode)
        {
            return authMode != AuthenticationModeEnu.StudioCredentialsOnly || AuthenticationMode == AuthenticationModeEnu.StudioCredentialsOnly;
        }

        /// <summary>
        /// One administrator account matched by the resolver; UseGroups records whether group
        /// membership or the LDAP path matched it.
        /// </summary>
        internal class AdminUserAccountMapping
        {
            public int UserID { get; set; }
            public Guid Guid { get; set; }
            public bool UseGroups { get; set; }
        }

        /// <summary>
        /// Chooses between the group check and the path check using the stored UseGroups flag of
        /// the active configuration.
        /// </summary>
        internal IEnumerable<AdminUserAccountMapping> GetMappedAdminUsers(string ldapPath)
        {
            int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            DomainConfiguration domainConfig =
                _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);

            return GetMappedAdminUsers(ldapPath, domainConfig.UseGroups);
        }

        /// <summary>
        /// With useGroups set, the active configuration's groups are loaded into a list before the
        /// lazy group check runs, so that check works on a fixed set. Otherwise the path check is
        /// used.
        /// </summary>
        internal IEnumerable<AdminUserAccountMapping> GetMappedAdminUsers(string ldap, bool useGroups)
        {
            if (useGroups)
            {
                int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

                DomainConfiguration domainConfig =
                    _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);

                List<DomainGroup> groups = _dbContext.DomainGroups.Where(group => group.ConfigID == activeConfigId).ToList();

                return GetMappedAdminUsersInGroups(ldap, groups);
            }
            return GetMappedAdminUsersUnderPath(ldap);
        }

        /// <summary>
        /// An iterator, so nothing is queried until the result is enumerated. Any() stops at the
        /// first match, while Count() asks the resolver about every candidate. Candidates are
        /// ActiveDirectoryUser records whose user holds the Administrator role.
        /// </summary>
        internal IEnumerable<AdminUserAccountMapping> GetMappedAdminUsersUnderPath(string ldapPath)
        {
            int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            DomainConfiguration domainConfig =
                _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);

            IQueryable<ActiveDirectoryUser> users = _dbContext.ActiveDirectoryUsers.Where(
                adu => adu.User.UserRoles.Any(role => role.Role.RoleName == UserRoleEnu.Administrator));

            WindowsIdentityResolver resolver = new WindowsIdentityResolver();

            // A null or empty path keeps the resolver's own provider path, but the raw value is
            // still passed to the existence check below.
            if (!string.IsNullOrEmpty(ldapPath))
            {
                resolver.LdapProviderPath = ldapPath;
            }

            resolver.DbContext = _dbContext;
            resolver.DomainConfig = domainConfig;

            foreach (var user in users)
            {
                if (resolver.UserExistsUnderConfiguredPath(user.UserGuid, ldapPath))
                {
                    yield return new AdminUserAccountMapping()
                    {
                        Guid = user.UserGuid,
                        UseGroups = false,
                        UserID = user.UserID
                    };
                }
            }
        }

        /// <summary>
        /// Uses the same candidates as the path check, but a user qualifies through membership in
        /// the given groups. The groups need not be tracked by the context;
        /// MappedAdminUserIsMemberOf passes newly built ones.
        /// </summary>
        internal IEnumerable<AdminUserAccountMapping> GetMappedAdminUsersInGroups(string ldap, List<DomainGroup> groups)
        {
            int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            DomainConfiguration domainConfig =
                _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);

            IQueryable<ActiveDirectoryUser> users = _dbContext.ActiveDirectoryUsers.Where(
                adu => adu.User.UserRoles.Any(role => role.Role.RoleName == UserRoleEnu.Administrator));

            WindowsIdentityResolver resolver = new WindowsIdentityResolver();

            if (!string.IsNullOrEmpty(ldap))
            {
                resolver.LdapProviderPath = ldap;
            }

            resolver.AuthorizedGroups = groups;
            resolver.DbContext = _dbContext;
            resolver.DomainConfig = domainConfig;

            foreach (var user in users)
            {
                if (resolver.IsMemberOfAuthorizedGroups(user.UserGuid, true))
                {
                    yield return new AdminUserAccountMapping()
                    {
                        Guid = user.UserGuid,
                        UseGroups = true,
                        UserID = user.UserID
                    };
                }
            }
        }

        /// <summary>
        /// Returns 0 when no row has the active configuration id. Otherwise it counts against that
        /// configuration's own LDAP provider, which enumerates every candidate.
        /// </summary>
        internal int MappedAdminUsersCount()
        {
            int count = 0;
            int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            DomainConfiguration domainConfig =
                _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);            

            if (domainConfig != null)
            {
                string ldapPath = domainConfig.LdapProvider;

                count = GetMappedAdminUsers(ldapPath).Count();
            }

            return count;
        }

        internal int MappedAdminUsersCount(string ldapPath)
        {
            return GetMappedAdminUsers(ldapPath).Count();
        }

        internal int MappedAdminUsersCount(string ldapPath, bool useGroups)
        {
            return GetMappedAdminUsers(ldapPath, useGroups).Count();
        }

        /// <summary>
        /// Always uses the path check, whatever the stored UseGroups flag says.
        /// </summary>
        internal bool MappedAdminUserExists(string ldapPath)
        {
            return GetMappedAdminUsersUnderPath(ldapPath).Any();
        }

        internal bool MappedAdminUserExists(string ldapPath, bool useGroups)
        {
            return GetMappedAdminUsers(ldapPath, useGroups).Any();
        }

        /// <summary>
        /// Converts page models into entity objects without adding them to the context, so
        /// membership can be checked against a group list that is not saved.
        /// </summary>
        internal bool MappedAdminUserIsMemberOf(List<DomainGroupModel> groupsDto)
        {
            var groups = groupsDto.Select(g => new DomainGroup
            {
                ConfigID = g.ServerProfile,
                DistinguishedName = g.DistinguishedName,
                GroupName = g.GroupName,
                Guid = g.Guid
            }).ToList();

            return MappedAdminUserIsMemberOf(groups);
        }

        internal bool MappedAdminUserIsMemberOf(List<DomainGroup> groups)
        {
            // string.Empty leaves the resolver on its default provider path.
            return GetMappedAdminUsersInGroups(string.Empty, groups).Any();
        }

        /// <summary>
        /// Returns null unless the active configuration also matches both the given domain and
        /// principal names. The stored password is decrypted before it goes into the model.
        /// </summary>
        public DomainConnectionSettingsModel GetConnectionSettings(string domainName, string principalName)
        {
            DomainConnectionSettingsModel settings = null;
            int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
            AuthenticationModeEnu authMode = AuthenticationMode;

            DomainConfiguration domainConfig = _dbContext.DomainConfigurations.FirstOrDefault(
                dc => dc.ConfigID == activeConfig && dc.DomainName == domainName && dc.PrincipalName == principalName);

            if (domainConfig != null)
            {
                settings = new DomainConnectionSettingsModel()
                {
                    AuthenticationMode = authMode,
                    ConfigID = domainConfig.ConfigID,
                    DomainName = domainConfig.DomainName,
                    LdapProvider = domainConfig.LdapProvider,
                    PrincipalPassword = GlobalSettings.ActiveDirectoryIntegrationSettings.Decrypt(domainConfig.PrincipalPassword),
                    SecurityPrincipal = domainConfig.PrincipalName
                };
            }

            return settings;
        }

        /// <summary>
        /// Maps the active configuration the same way, without filtering by name; returns null when
        /// no row has the active id.
        /// </summary>
        internal DomainConnectionSettingsModel GetConnectionSettings()
        {
            DomainConnectionSettingsModel settings = null;
            AuthenticationModeEnu authMode = AuthenticationMode;
            int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            DomainConfiguration domainConfig =
                _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfigId);

            if (domainConfig != null)
            {
                settings = new DomainConnectionSettingsModel()
                {
                    AuthenticationMode = authMode,
                    ConfigID = domainConfig.ConfigID,
                    DomainName = domainConfig.DomainName,
                    LdapProvider = domainConfig.LdapProvider,
                    PrincipalPassword = GlobalSettings.ActiveDirectoryIntegrationSettings.Decrypt(domainConfig.PrincipalPassword),
                    SecurityPrincipal = domainConfig.PrincipalName
                };
            }

            return settings;
        }

        /// <summary>
        /// The configuration is saved and made active first. Group clearing runs afterwards in its
        /// own transaction, so the two steps do not commit together. Clearing happens when
        /// UseGroups is set and ValidateLdap is not, and it affects every configuration.
        /// </summary>
        public void UpdateSettings(SettingsModel settingsModel)
        {
            AddOrUpdateDomainConfiguration(settingsModel.ConnectionSettings);

            //Clear Domain Groups if AD + Domain Groups is Turned On (Test Connection - or domains pages)
            if (settingsModel.ConnectionSettings.UseGroups && !settingsModel.ConnectionSettings.ValidateLdap)
            {
                ClearGroupSettings();
            }
        }

        /// <summary>
        /// Matches across all stored configurations, not only the active one. With
        /// excludeSecurityPrincipal set, two entries that differ only in principal count as the
        /// same.
        /// </summary>
        internal bool IsExstingConfiguration(DomainConnectionSettingsModel settings, bool excludeSecurityPrincipal = false)
        {
            bool isExisting = false;

            if (excludeSecurityPrincipal)
            {
                isExisting = _dbContext.DomainConfigurations.Any(dc => dc.LdapProvider == settings.LdapProvider && dc.DomainName == settings.DomainName && dc.UseGroups == settings.UseGroups);       
            }
            else
            {
                isExisting = _dbContext.DomainConfigurations.Any(dc => dc.LdapProvider == settings.LdapProvider && dc.DomainName == settings.DomainName && dc.PrincipalName == settings.SecurityPrincipal &&  dc.UseGroups == settings.UseGroups);
            }

            return isExisting;
        }

        /// <summary>
        /// Finds the row by domain plus LDAP provider first, then by domain plus principal, whose
        /// provider is then overwritten. If both fail, it creates a new row with the password
        /// encrypted. ExcludeDisabledAccounts is set only on new rows, and UseGroups is not set
        /// here at all.
        /// </summary>
        private void AddOrUpdateDomainConfiguration(DomainConnectionSettingsModel connectionSettings)
        {
            int configId = -1;

            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                //Add or change domain configuration
                DomainConfiguration config = _dbContext.DomainConfigurations.Where(config1 => config1.DomainName == connectionSettings.DomainName && config1.LdapProvider == connectionSettings.LdapProvider).FirstOrDefault();

                //Add a new configuration
                if (config == null)
                {
                    config = _dbContext.DomainConfigurations.Where(config1 => config1.DomainName == connectionSettings.DomainName && config1.PrincipalName == connectionSettings.SecurityPrincipal).FirstOrDefault();

                    if (config == null)
                    {
                        config = new DomainConfiguration()
                        {
                            LdapProvider = connectionSettings.LdapProvider,
                            DomainName = connectionSettings.DomainName,
                            PrincipalName = connectionSettings.SecurityPrincipal,
                            PrincipalPassword = GlobalSettings.ActiveDirectoryIntegrationSettings.Encrypt(connectionSettings.PrincipalPassword),
                            ExcludeDisabledAccounts = connectionSettings.ExcludeDisabledUsers
                        };

                        _dbContext.DomainConfigurations.Add(config);
                    }
                    else
                    {
                        config.LdapProvider = connectionSettings.LdapProvider;
                    }
                }
                else if(connectionSettings.ChangePrincipal)
                {
                    // Only a row found by domain and provider has its principal replaced, and only
                    // when ChangePrincipal is set.
                    config.PrincipalName = connectionSettings.SecurityPrincipal;
                    config.PrincipalPassword = GlobalSettings.ActiveDirectoryIntegrationSettings.Encrypt(connectionSettings.PrincipalPassword);
                }

                // Saving before reading ConfigID lets a newly added row report the key assigned to
                // it by the store.
                _dbContext.SaveChanges();

                configId = config.ConfigID;

                scope.Complete();
            }

            // Global settings change only after the scope is disposed. An exception inside the
            // scope skips this step, leaving the previous active configuration and mode in place.
            if (configId > -1)
            {
                GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration = configId;
                GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode = connectionSettings.AuthenticationMode;
            }
        }

        /// <summary>
        /// Turns off group filtering on every configuration and deletes every stored group, all in
        /// one transaction.
        /// </summary>
        private void ClearGroupSettings()
        {
            //USE GROUPS = FALSE
            //REMOVE Groups
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                foreach (DomainConfiguration config in _dbContext.DomainConfigurations)
                {
                    config.UseGroups = false;
                }

                _dbContext.DomainGroups.RemoveRange(_dbContext.DomainGroups);              

                _dbContext.SaveChanges();
                scope.Complete();
            }
        }

        /// <summary>
        /// The target row is chosen by the model's domain and provider rather than by the active
        /// id. Only groups flagged Create are inserted; no group is removed or edited here. When no
        /// row matches, SaveChanges has nothing to write.
        /// </summary>
        public void UpdateGroups(SettingsModel settings)
        {
            var authorizedGroups = settings.AuthorizedGroups;

            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                DomainConfiguration config = _dbContext.DomainConfigurations.FirstOrDefault(
                    config1 => config1.DomainName == settings.ConnectionSettings.DomainName &&
                               config1.LdapProvider == settings.ConnectionSettings.LdapProvider);

                if (config != null)
                {
                    config.UseGroups = settings.ConnectionSettings.UseGroups;

                    if (authorizedGroups != null)
                    {
                        foreach (DomainGroupModel groupDto in authorizedGroups)
                        {
                            if (groupDto.Create)
                            {
                                var group = new DomainGroup
                                {
                                    Guid = groupDto.Guid,
                                    GroupName = groupDto.GroupName,
                                    ConfigID = config.ConfigID,
                                    DistinguishedName = groupDto.DistinguishedName
                                };

                                _dbContext.DomainGroups.Add(group);
                            }
                        }
                    }
                }

                _dbContext.SaveChanges();
                scope.Complete();
            }
        }

        public bool IsValidDomainGroup(string groupDistinguishedName)
        {
            var repo = new DomainAccountRepository();

            return repo.IsValidGroup(groupDistinguishedName);
        }

        /// <summary>
        /// Returns true and changes nothing when the guid is unknown. In any mode other than
        /// AD-only or Mixed, the removal goes ahead without checks.
        /// </summary>
        public bool RemoveGroup(Guid groupGuid)
        {
            bool result = true;

            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                DomainGroup group = _dbContext.DomainGroups.FirstOrDefault(dg => dg.Guid == groupGuid);

                if (group != null)
                {
                    int groupConfigId = group.ConfigID;                    
                    // Reads the mode from the Configurations row named AuthenticationMode, not
                    // from GlobalSettings. Enum.Parse throws when that value is null or not a
                    // member name.
                    string authMode = _dbContext.Configurations.Where(config => config.Name == "AuthenticationMode").Select(cfg => cfg.Value).FirstOrDefault();
                    AuthenticationModeEnu authEnum = (AuthenticationModeEnu)Enum.Parse(typeof(AuthenticationModeEnu), authMode);

                    // Only the other groups of the removed group's configuration are included here.
                    var groups = _dbContext.DomainGroups.Where(g => g.Guid != group.Guid && g.ConfigID == groupConfigId).ToList();

                    //ATTENTION: Groups are used for filtering AD profiles - so config is usually required too, see WindowsIdentityResolver
                    DomainConfiguration groupConfig = _dbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == groupConfigId);

                    // In AD-only mode, removal is allowed only if some administrator stays
                    // matched, through the remaining groups or, when none remain, under the
                    // configuration's LDAP path. Example: removing the last group while an
                    // administrator sits under the path leaves groups empty, the path check
                    // returns true, and result is true.
                    if (authEnum == AuthenticationModeEnu.ActiveDirectoryCredentialsOnly)
                    {
                        result = groups.Any() ? MappedAdminUserIsMemberOf(groups) : MappedAdminUserExists(groupConfig.LdapProvider, false);
                    }
                    else if(authEnum == AuthenticationModeEnu.MixedModeCredentials)
                    {
                        // In Mixed mode, an administrator without a directory link is enough on
                        // its own. Removal is refused only when neither that account nor a
                        // directory-matched administrator exists.
                        var unmapped = UnmappedAdminUserExists();

                        var adUserExists = groups.Any() ? MappedAdminUserIsMemberOf(groups) : MappedAdminUserExists(groupConfig.LdapProvider, false);

                        if (!unmapped && !adUserExists)
                            result = false;
                    }

                    if (result)
                        _dbContext.DomainGroups.Remove(group);

                    // This runs only when the group was removed. When no other group exists, the
                    // configuration stops filtering by groups.
                    if (result && !groups.Any())
                    {
                        groupConfig.UseGroups = false;
                    }

                    _dbContext.SaveChanges();
                }

                // Completed on every path, so a refused removal commits a transaction with no
                // changes.
                scope.Complete();
            }

            return result;
        }

        /// <summary>
        /// Builds the rows shown for the current mode: the AD wildcard row unless the mode is
        /// Studio-only, and the Studio rows unless it is AD-only. Example: Mixed with an empty
        /// table yields AD {*, access, project and session all true} and Studio {*, access true,
        /// project and session false}.
        /// </summary>
        public PermissionModel GetPermissions()
        {
            var permissionsDto = new PermissionModel();
            string adUser = UserType.ActiveDirectory.ToString();
            string studioUser = UserType.Studio.ToString();
            permissionsDto.AuthenticationMode = GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;
            permissionsDto.Permissions = new List<Permission>();

            if (permissionsDto.AuthenticationMode != AuthenticationModeEnu.StudioCredentialsOnly)
            {
                // For directory users only the '*' domain row is read; rows for other domains are
                // not returned.
                IQueryable<Permission> adPermissions =
                    _dbContext.DefaultUserPermissions
                        .Where(permission => permission.UserType == adUser && permission.Domain == "*")
                        .Select(permission => new Permission()
                        {
                            Domain = permission.Domain,
                            UserType = permission.UserType,
                            ServerAccess = permission.ServerAccess,
                            CreateProject = permission.CreateProject,
                            CreateSession = permission.CreateSession
                        });

                // With no stored wildcard row, an in-memory default with all three rights on is
                // returned but not saved.
                var adPermission = adPermissions.FirstOrDefault();

                //Default AD Permissions
                if (adPermission == null)
                {
                    adPermission = new Permission()
                    {
                        Domain = "*",
                        UserType = adUser,
                        ServerAccess = true,
                        CreateProject = true,
                        CreateSession = true
                    };
                }

                permissionsDto.Permissions.Add(adPermission);
            }

            if(permissionsDto.AuthenticationMode != AuthenticationModeEnu.ActiveDirectoryCredentialsOnly)
            {
                // All Studio rows are read, whatever their domain.
                IQueryable<Permission> studioPermissions =
                    _dbContext.DefaultUserPermissions.Where(perm => perm.UserType == studioUser)
                        .Select(permission => new Permission()
                        {
                            Domain = permission.Domain,
                            UserType = permission.UserType,
                            ServerAccess = permission.ServerAccess,
                            CreateProject = permission.CreateProject,
                            CreateSession = permission.CreateSession
                        });

                // Defaults here are returned, not saved. Studio users get project and session
                // rights by default only in Studio-only mode.
                if (!studioPermissions.Any())
                {
                    //Default Studio Permissions
                    var studioPermission = new Permission()
                    {
                        Domain = "*",
                        UserType = studioUser,
                        ServerAccess = true,
                        CreateProject = false,
                        CreateSession = false,
                    };

                    if(permissionsDto.AuthenticationMode == AuthenticationModeEnu.StudioCredentialsOnly)
                    {
                        studioPermission.CreateSession = true;
                        studioPermission.CreateProject = true;
                    }

                    permissionsDto.Permissions.Add(studioPermission);
                }
                else
                {
                    permissionsDto.Permissions.AddRange(studioPermissions);
                }
            }

            return permissionsDto;
        }

        /// <summary>
        /// Makes sure the '*' rows for both user types exist, then sets their flags for authMode.
        /// Rows that already exist are tracked, so edits to them are saved; new rows are added
        /// after the switch, carrying the flags it set.
        /// </summary>
        public void CreateDefaultPermissions(AuthenticationModeEnu authMode)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                string adUser = UserType.ActiveDirectory.ToString();
                string studioUser = UserType.Studio.ToString();

                bool adNew = false;
                bool studioNew = false;

                //Default AD Permission
                var adPermission = _dbContext.DefaultUserPermissions.FirstOrDefault(p => p.Domain == "*" && p.UserType == adUser);

                if (adPermission == null)
                {
                    adPermission = new DefaultUserPermissions()
                    {
                        Domain = "*",
                        UserType = adUser,
                        ServerAccess = true,
                        CreateProject = true,
                        CreateSession = true
                    };

                    adNew = true;
                }

                //Default Studio Permission
                var studioPermission = _dbContext.DefaultUserPermissions.FirstOrDefault(p => p.Domain == "*" && p.UserType == studioUser);

                if (studioPermission == null)
                {
                    studioPermission = new DefaultUserPermissions()
                    {
                        Domain = "*",
                        UserType = studioUser,
                        ServerAccess = true,
                        CreateProject = true,
                        CreateSession = true
                    };

                    studioNew = true;
                }

                // Mixed mode changes the Studio row only when the AD row was just created, so
                // existing Studio choices are kept. Studio-only mode leaves the Studio row as
                // found, so a newly created one keeps every right set to true.
                switch (authMode)
                {
                    case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                        adPermission.ServerAccess = true;
                        adPermission.CreateProject = true;
                        adPermission.CreateSession = true;

                        studioPermission.ServerAccess = false;
                        studioPermission.CreateProject = false;
                        studioPermission.CreateSession = false;
                        break;
                    case AuthenticationModeEnu.MixedModeCredentials:
                        adPermission.ServerAccess = true;
                        adPermission.CreateProject = true;
                        adPermission.CreateSession = true;

                        if (adNew)
                        {
                            studioPermission.ServerAccess = true;
                            studioPermission.CreateProject = false;
                            studioPermission.CreateSession = false;
                        }

                        break;
                    case AuthenticationModeEnu.StudioCredentialsOnly:
                        adPermission.ServerAccess = false;
                        adPermission.CreateProject = false;
                        adPermission.CreateSession = false;
                        break;
                }

                if(adNew)
                    _dbContext.DefaultUserPermissions.Add(adPermission);

                if(studioNew)
                    _dbContext.DefaultUserPermissions.Add(studioPermission);

                _dbContext.SaveChanges();

                scope.Complete();
            }
        }

        /// <summary>
        /// Only inserts permissions whose domain and user type have no row yet; existing rows keep
        /// their values. A null list does nothing.
        /// </summary>
        public void UpdateDefaultPermissions(PermissionModel model)
        {
            if (model.Permissions != null)
            {
                using (var scope = StudioUtilities.CreateTransactionScope())
                {
                    foreach (var perm in model.Permissions)
                    {
                        DefaultUserPermissions perms =
                            _dbContext.DefaultUserPermissions.FirstOrDefault(dup => dup.Domain == perm.Domain && dup.UserType == perm.UserType);
                        var obj = perms == null ? null : _dbContext.Entry(perms);

                        //If obj is null then new permissions record
                        if (obj == null)
                        {
                            _dbContext.DefaultUserPermissions.Add(new DefaultUserPermissions()
                            {
                                Domain = perm.Domain,
                                UserType = perm.UserType,
                                ServerAccess = perm.ServerAccess,
                                CreateProject = perm.CreateProject,
                                CreateSession = perm.CreateSession
                            });
                        }
                    }

                    _dbContext.SaveChanges();
                    scope.Complete();
                }
            }
        }

        /// <summary>
        /// Returns false and writes nothing when a row for this domain and user type already
        /// exists.
        /// </summary>
        public bool AddPermission(string domain, string userType, 
            bool studioAccess, bool createProject, bool createSession)
        {
            bool success = false;

            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                var permission = _dbContext.DefaultUserPermissions.FirstOrDefault(perm => perm.Domain == domain && perm.UserType == userType);

                if (permission == null)
                {
                    _dbContext.DefaultUserPermissions.Add(new DefaultUserPermissions()
                    {
                        Domain = domain,
                        UserType = userType,
                        ServerAccess = studioAccess,
                        CreateProject = createProject,
                        CreateSession = createSession
                    });

                    _dbContext.SaveChanges();

                    success = true;
                }                

                scope.Complete();
            }

            return success;
        }

        /// <summary>
        /// Does nothing when no row matches. Turning ServerAccess off also clears CreateProject and
        /// CreateSession, while turning it on leaves them as they were. Example: {true, true,
        /// false} with ServerAccess set to false becomes {false, false, false}.
        /// </summary>
        public void UpdatePermission(string domain, string userType, PermissionType permissionType, bool permissionValue)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                DefaultUserPermissions permissions = _dbContext.DefaultUserPermissions.FirstOrDefault(perm =>
                    perm.Domain == domain && perm.UserType == userType);

                if (permissions != null)
                {
                    switch (permissionType)
                    {
                        case PermissionType.ServerAccess:
                            permissions.ServerAccess = permissionValue;

                            if (!permissionValue)
                            {
                                permissions.CreateProject = permissionValue;
                                permissions.CreateSession = permissionValue;
                            }

                            break;
                        case PermissionType.CreateProject:
                            permissions.CreateProject = permissionValue;
                            break;
                        case PermissionType.CreateSession:
                            permissions.CreateSession = permissionValue;
                            break;
                    }

                    _dbContext.SaveChanges();
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// A missing row is ignored without error.
        /// </summary>
        public void RemovePermission(string domain, string userType)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                DefaultUserPermissions permissions = _dbContext.DefaultUserPermissions.FirstOrDefault(perm =>
                    perm.Domain == domain && perm.UserType == userType);

                if (permissions != null)
                {
                    _dbContext.DefaultUserPermissions.Remove(permissions);
                    _dbContext.SaveChanges();
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Tags directory search results with the active configuration id as ServerProfile, the
        /// same value GetAuthorizedGroups uses for stored groups.
        /// </summary>
        public List<DomainGroupModel> SearchGroups(string groupName)
        {
            var repo = new DomainAccountRepository();
            List<DomainGroupDto> matchingEntries = repo.FindMatchingGroups(groupName);
            int profileId = GetDomainConfigProfileId();            

            var groups = matchingEntries.Select(ge => GroupEntryToDto(ge, profileId)).ToList();

            return groups;
        }

        /// <summary>
        /// GetSettings calls this inside the try whose catch blocks handle the directory errors
        /// raised here.
        /// </summary>
        public List<DomainGroupModel> GetAllDomainGroups()
        {
            var repo = new DomainAccountRepository();
            List<DomainGroupDto> matchingEntries = repo.GetGroups(100);
            int profileId = GetDomainConfigProfileId();            

            var groups = matchingEntries.Select(ge => GroupEntryToDto(ge, profileId)).ToList();            

            return groups;
        }

        private int GetDomainConfigProfileId()
        {
            int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            return activeConfig;
        }

        /// <summary>
        /// The directory entry's CommonName becomes GroupName.
        /// </summary>
        private DomainGroupModel GroupEntryToDto(DomainGroupDto group, int serverProfile)
        {
            var groupDto = new DomainGroupModel
            {
                Guid = group.Guid,
                ServerProfile = serverProfile,
                GroupName = group.CommonName,
                DistinguishedName = group.DistinguishedName
            };

            return groupDto;
        }

        /// <summary>
        /// Keys permissions by Domain and skips null or empty domains; Dictionary.Add throws
        /// ArgumentException when a domain repeats.
        /// </summary>
        private Dictionary<string, Permission> CreatePermissionDictionary(IEnumerable<Permission> perms)
        {
            var permDictionary = new Dictionary<string, Permission>();

            foreach (var perm in perms)
            {
                //Only used for AD permissions - AD domains are distinct
                if(!string.IsNullOrEmpty(perm.Domain))
                    permDictionary.Add(perm.Domain, perm);
            }

            return permDictionary;
        }

        /// <summary>
        /// True when any user with the Administrator role has no ActiveDirectoryUser record.
        /// RemoveGroup uses this in Mixed mode.
        /// </summary>
        public bool UnmappedAdminUserExists()
        {
            return _dbContext.Users.Any(user => user.UserRoles.Any(role => role.Role.RoleName == "Administrator") && user.ActiveDirectoryUser == null);
        }
    }
}
