#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;

using Mirilix.Studio.AdminPortal.Models;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;

using log4net;

#endregion

namespace Mirilix.Studio.AdminPortal.Core
{
    /// <summary>
    /// Provides easy methods for querying the domain user directory.
    /// </summary>
    public class DomainAccountRepository : IDomainAccountRepository
    {
        #region Static Fields and Constants

        /// <summary>
        /// {0} is substituted into every attribute test, so one value is matched against all of the
        /// name and mail fields at once. Callers must escape the value before formatting it into
        /// the filter.
        /// </summary>
        private static string SingleUserFilter = "(|(cn={0})(sn={0})(givenName={0})(displayName={0})(mail={0})(userPrincipalName={0})(sAMAccountName={0}))";

        /// <summary>
        /// The bitwise-AND matching rule on groupType limits results to security groups, and the OR
        /// clause matches the name fields.
        /// </summary>
        private static string GroupSearchFilter = "(&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2147483648)(|(cn={0})(sn={0})(displayName={0})(sAMAccountName={0})))";

        private static readonly ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Fields

        private StudioDbContext m_oDbContext;

        private DomainConfiguration m_oDomainConfiguration;

        private IWindowsIdentityResolver m_oIdentityResolver;

        private String m_sLdapProvider;

        private String m_sSecurityPrincipal;

        private String m_sSecurityCredentials;

        private String m_sUsersFilter;

        private String m_sDisplayNameField;

        private String m_sEmailField;

        private String m_sDisabledUsersFilter;

        private Boolean m_bUseGroups;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainAccountRepository" /> class.
        /// </summary>
        public DomainAccountRepository()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the active domain configuration
        /// </summary>
        /// <value>
        /// The domain configuration.
        /// </value>
        public DomainConfiguration DomainConfig
        {
            get
            {
                // Loaded once per repository instance. Later changes to the active configuration
                // are not seen by an existing instance. The value is null if no configuration has
                // the active ID, and the properties that read from it will then throw.
                if (this.m_oDomainConfiguration == null)
                {
                    var activeConfig = this.GetActiveConfiguration();

                    this.m_oDomainConfiguration = this.DbContext.DomainConfigurations.FirstOrDefault(dc => dc.ConfigID == activeConfig);
                }

                return this.m_oDomainConfiguration;
            }
        }

        /// <summary>
        /// Returns the identity resolver being used to convert SID to NT Account names.
        /// </summary>
        /// <value>
        /// The windows identity resolver.
        /// </value>
        public IWindowsIdentityResolver WindowsIdentityResolver
        {
            get
            {
                if (this.m_oIdentityResolver == null)
                    this.m_oIdentityResolver = new WindowsIdentityResolver();

                return this.m_oIdentityResolver;
            }

            set
            {
                // The resolver can be replaced only before its first use. Once it is set or
                // created, later assignments are ignored.
                if (this.m_oIdentityResolver == null)
                    this.m_oIdentityResolver = value;
            }
        }

        /// <summary>
        /// Gets or sets the database context for querying the login directory.
        /// </summary>
        /// <value>
        /// The DB context.
        /// </value>
        public StudioDbContext DbContext
        {
            get
            {
                // Created on first use when no context was injected. The instance keeps it for its
                // lifetime.
                if (this.m_oDbContext == null)
                    this.m_oDbContext = StudioUtilities.CreateStudioDbContext();

                return this.m_oDbContext;
            }

            set { this.m_oDbContext = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether domain user queries are filtered
        /// based on group membership.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use groups]; otherwise, <c>false</c>.
        /// </value>
        public Boolean UseGroups
        {
            get
            {
                // Every read reloads the value from DomainConfig, so a value assigned through the
                // setter is replaced on the next read.
                this.m_bUseGroups = this.DomainConfig.UseGroups;

                return this.m_bUseGroups;
            }

            set
            {
                this.m_bUseGroups = value;
            }
        }

        /// <summary>
        /// Gets the active LDAP provider.
        /// </summary>
        /// <value>
        /// The LDAP provider.
        /// </value>
        public String LdapProvider
        {
            get
            {
                // An empty value is treated as unset and is reloaded from the configuration.
                if (String.IsNullOrEmpty(this.m_sLdapProvider))
                {
                    this.m_sLdapProvider = this.DomainConfig.LdapProvider;
                }

                return this.m_sLdapProvider;
            } 

            set{this.m_sLdapProvider = value; }

        }

        /// <summary>
        /// Gets the search filter used to locate security groups.
        /// </summary>
        /// <value>
        /// The security group search filter.
        /// </value>
        public String SecurityGroupSearchFilter
        {
            get { return "(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2147483648)"; }
        }

        /// <summary>
        /// Gets the user password for the active security principal.
        /// </summary>
        /// <value>
        /// The security credentials.
        /// </value>
        public String SecurityCredentials
        {
            get
            {
                // The decrypted password is cached in memory for the life of the instance, so the
                // decryption runs only once.
                if (String.IsNullOrEmpty(this.m_sSecurityCredentials))
                {
                    // Read the stored password
                    this.m_sSecurityCredentials = this.DomainConfig.PrincipalPassword;

                    // Decrypt it
                    this.m_sSecurityCredentials = GlobalSettings.ActiveDirectoryIntegrationSettings.Decrypt(this.m_sSecurityCredentials);
                }

                return this.m_sSecurityCredentials;
            } 

            set { this.m_sSecurityCredentials = value; }
        }

        /// <summary>
        /// Gets the active security principal used for AD enumeration.
        /// </summary>
        /// <value>
        /// The security principal.
        /// </value>
        public String SecurityPrincipal
        {
            get
            {
                if (String.IsNullOrEmpty(this.m_sSecurityPrincipal))
                    this.m_sSecurityPrincipal = this.DomainConfig.PrincipalName;

                return this.m_sSecurityPrincipal;
            }

            set { this.m_sSecurityPrincipal = value; }
        }

        /// <summary>
        /// Gets the LDAP filter used to resolve eligible users.
        /// </summary>
        /// <value>
        /// The users filter.
        /// </value>
        public String UsersFilter
        {
            get
            {
                if (String.IsNullOrEmpty(this.m_sUsersFilter))
                {
                    // This base filter restricts searches to person user objects. The other
                    // filters are appended to it inside an AND.
                    this.m_sUsersFilter = "(objectCategory=person)(objectClass=user)";
                }

                return this.m_sUsersFilter;
            }

            set { this.m_sUsersFilter = value; }
        }

        /// <summary>
        /// Gets the name of the display field used to create users.
        /// </summary>
        /// <value>
        /// The display name field.
        /// </value>
        public String DisplayNameField
        {
            get
            {
                if (String.IsNullOrEmpty(this.m_sDisplayNameField))
                {
                    this.m_sDisplayNameField = "displayName";
                }

                return this.m_sDisplayNameField;
            }
        }

        /// <summary>
        /// Gets the name of the email field used to create users.
        /// </summary>
        /// <value>
        /// The email field.
        /// </value>
        public String EmailField
        {
            get
            {
                if (String.IsNullOrEmpty(this.m_sEmailField))
                {
                    this.m_sEmailField = "mail";
                }

                return this.m_sEmailField;
            }
        }

        /// <summary>
        /// Gets the filter used to exclude disabled accounts if enabled.
        /// </summary>
        /// <value>
        /// The disabled users filter.
        /// </value>
        public String DisabledUsersFilter
        {
            // Matches entries whose disabled bit in userAccountControl is clear.
            get { return "(!userAccountControl:1.2.840.113556.1.4.803:=2)"; }
        }

        /// <summary>
        /// Gets a value indicating whether or not disabled accounts should be excluded
        /// from import or login.
        /// </summary>
        /// <value>
        /// <c>true</c> if [exclude disabled accounts]; otherwise, <c>false</c>.
        /// </value>
        public Boolean ExcludeDisabledAccounts
        {            
            // Always true here, so the disabled-account clause is always part of the authorized
            // users filter.
            get { return true; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified distinguishedName represents an AD security group.
        /// Note that the calling account must have at least read access to the AD group.
        /// </summary>
        /// <param name="groupDistinguishedName">The group distinguishedName.</param>
        /// <returns>
        ///   <c>true</c> if the group exists; otherwise, <c>false</c>.
        /// </returns>
        public Boolean IsValidGroup(String groupDistinguishedName)
        {
            var oResult = false;
            try
            {
                using (var oRoot = new DirectoryEntry("LDAP://" + groupDistinguishedName, this.SecurityPrincipal, this.SecurityCredentials))
                {
                    // Binding to a missing object or one without read access throws a
                    // COMException. That exception is logged and reported as false, the same as an
                    // entry with no properties.
                    oResult = oRoot.Properties.Count > 0;
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                log.Error("Please check that the configured Studio security principal is still valid. The principal may no longer exist or the password may have expired.");
                log.Error(ex);
            }
            catch (PrincipalServerDownException ex)
            {
                log.Error("Unable to reach Active Directory. Please contact your administrator or try again later.");
                log.Error(ex);
            }

            return oResult;
        }

        /// <summary>
        /// A very simplistic verification of whether or not a user is an administrator.
        /// The user name is translated to its SID, the matching directory entry is resolved
        /// and its GUID is checked against the imported domain users holding the admin role.
        /// </summary>
        /// <param name="username">The user name.</param>
        /// <returns>
        ///   <c>true</c> if user is admin; otherwise, <c>false</c>.
        /// </returns>
        public Boolean IsAdmin(String username)
        {
            var isAdmin = false;
            // Translate throws if the account name cannot be resolved, so an unknown user raises
            // an exception instead of returning false.
            var sid = new NTAccount(username)
                .Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;

            if (sid != null)
            {
                var resolver = new WindowsIdentityResolver();
                var userDirectoryEntry = resolver.GetUserDirectoryEntry(sid);
                if (userDirectoryEntry != null)
                {
                    var userGuid = userDirectoryEntry.Guid;
                    // Role ID 1 is the role treated as administrator. The join links the directory
                    // GUID to the local user through the stored domain mapping.
                    var adminRoles = from role in this.DbContext.UserRoles
                        join adUser in this.DbContext.ActiveDirectoryUsers on role.User.UserID equals adUser.UserID
                        where adUser.UserGuid == userGuid
                            && role.UserRoleID == 1
                        select role;

                    isAdmin = (adminRoles.FirstOrDefault() != null);
                }
            }

            return isAdmin;
        }

        /// <summary>
        /// Gets the name of the display field used to create users.
        /// </summary>
        /// <returns>
        /// Display field name
        /// </returns>
        public String GetDisplayNameField()
        {
            return this.DisplayNameField;
        }

        /// <summary>
        /// Gets the name of the email field used to create users.
        /// </summary>
        /// <returns>
        /// email field
        /// </returns>
        public String GetEmailField()
        {
            return this.EmailField;
        }

        /// <summary>
        /// Gets the ID value of the active configuration.
        /// </summary>
        /// <returns>ID of the active configuration</returns>
        public Int32 GetActiveConfiguration()
        {
            var iActiveConfiguration = 0;

            // Get the current active configuration
            iActiveConfiguration = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;

            return iActiveConfiguration;
        }

        /// <summary>
        /// Creates the mapping between Studio user account and domain user account.
        /// </summary>
        /// <param name="userId">ID of the user to map a domain account to</param>
        /// <param name="domainUserDto">Domain user account needs to be mapped.</param>
        public void CreateDomainUserMapping(Int32 userId, DomainUserDto domainUserDto)
        {
            var userEntryDto = new DirectoryEntryDto()
            {
                Guid = domainUserDto.UserGuid,
                NTAccountName = domainUserDto.NTAccountName,
                SamAccountName = domainUserDto.SamAccountName,
                UserPrincipalName = domainUserDto.UserPrincipalName,
                Email = domainUserDto.DomainEmail,
                DisplayName = domainUserDto.DisplayName
            };

            // We only need these properties from the DTO
            this.CreateDomainUserMapping(userId, userEntryDto);
        }

        /// <summary>
        /// Creates the mapping between Studio user account and domain user account.
        /// </summary>
        /// <param name="userId">ID of the user to map a domain account to</param>
        /// <param name="userEntryDto">Domain user account needs to be mapped.</param>
        public void CreateDomainUserMapping(Int32 userId, DirectoryEntryDto userEntryDto)
        {
            // The mapping is tied to the configuration active at call time.
            var configId = this.GetActiveConfiguration();

            var activeDirectoryUser = new ActiveDirectoryUser()
            {
                ConfigID = configId,
                UserID = userId,
                UserGuid = userEntryDto.Guid,
                NTAccountName = userEntryDto.NTAccountName,
                SamAccountName = userEntryDto.SamAccountName,
                UserPrincipalName = userEntryDto.UserPrincipalName,
                DomainEmail = userEntryDto.Email,
                DisplayName = userEntryDto.DisplayName,
                NextDirectorySync = StudioUtilities.GetNextDirectorySyncTime()              
            };

            var studioUser = this.DbContext.Users.FirstOrDefault(u => u.UserID == userId);
            // Linking a domain account marks the local user's email as validated. Both changes are
            // saved in one SaveChanges call.
            if(studioUser != null) studioUser.EmailValidated = 1;

            this.DbContext.ActiveDirectoryUsers.Add(activeDirectoryUser);

            this.DbContext.SaveChanges();
        }

        /// <summary>
        /// Returns a <see cref="ResultPage"/> of <see cref="DirectoryEntryDto"/> objects
        /// matching the specified query. User is matched against fields common to many
        /// directory types such as displayName, sAMAccountName, email, etc.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public ResultPage<DirectoryEntryDto> FindMatchingUsers(String query)
        {
            var results = new ResultPage<DirectoryEntryDto>();
            var filter = this.ConstructUserSearchFilter(query);
            var propertiesToLoad = new String[] { "objectGuid", "objectSid", "mail", "displayName", "sAMAccountName", "userPrincipalName" };
            try
            {
                using (var root = new DirectoryEntry(this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
                using (var searcher = this.CreateDirectorySearcher(
                                                root,
                                                filter,
                                                propertiesToLoad,
                                                true,
                                                this.DisplayNameField))
                using (var userEntries = searcher.FindAll())
                {
                    // When groups are in use, membership is checked for each result through the
                    // resolver, after the prefix search. Each returned user can therefore cost an
                    // extra directory lookup.
                    foreach (System.DirectoryServices.SearchResult result in userEntries)
                    {
                        var user = this.WindowsIdentityResolver.ConvertToEntryDto(result);
                        if (user != null)
                        {
                            // This assumes the resolver fills Sid for every DTO it returns.
                            var userSid = new SecurityIdentifier(user.Sid);

                            if (this.UseGroups)
                            {
                                if (this.WindowsIdentityResolver.IsMemberOfAuthorizedGroups(userSid))
                                    results.AddItem(user);
                            }
                            else
                            {
                                results.AddItem(user);
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                log.Error("Please check that the configured Studio security principal is still valid. The principal may no longer exist or the password may have expired.");
                log.Error(ex);
            }
            catch (PrincipalServerDownException ex)
            {
                log.Error("Unable to reach Active Directory. Please contact your administrator or try again later.");
                log.Error(ex);
            }

            return results;
        }

        /// <summary>
        /// Finds the matching groups.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public List<DomainGroupDto> FindMatchingGroups(String query)
        {
            // Unlike the other searches, this method has no catch, so directory and credential
            // errors reach the caller. Results are capped at 100 and sorted by cn.
            var results = new List<DomainGroupDto>();
            var groupFilter = this.ConstructGroupFilter(query);
            var sortBy = "cn";
            var propertiesToLoad = new String[] { "objectGuid", "cn", "distinguishedName" };

            using (var root = new DirectoryEntry(this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
            using (var searcher = this.CreateDirectorySearcher(
                                            root,
                                            groupFilter,
                                            propertiesToLoad,
                                            true,
                                            sortBy,
                                            sizeLimit: 100))
            using (var groupEntries = searcher.FindAll())
            {
                foreach (System.DirectoryServices.SearchResult result in groupEntries)
                {
                    var group = this.SearchResultToGroupDto(result);
                    if (group != null)
                    {
                        results.Add(group);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns the security groups currently present in AD.
        /// </summary>
        /// <param name="searchLimit">The limit on the number of entries to search.</param>
        /// <returns></returns>
        public List<DomainGroupDto> GetGroups(Int32 searchLimit = 100)
        {
            var results = new List<DomainGroupDto>();

            // The group filter property has no enclosing operator, so it is wrapped in an AND
            // here.
            var groupFilter = String.Format("(&{0})", this.SecurityGroupSearchFilter);
            var sortBy = "cn";
            var propertiesToLoad = new String[] { "objectGuid", "cn", "distinguishedName" };

            try
            {
                using (var root = new DirectoryEntry(this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
                using (var searcher = this.CreateDirectorySearcher(root,
                                                groupFilter,
                                                propertiesToLoad,
                                                true,
                                                sortBy,
                                                sizeLimit: searchLimit))
                using (var groupEntries = searcher.FindAll())
                {
                    foreach (System.DirectoryServices.SearchResult result in groupEntries)
                    {
                        var group = this.SearchResultToGroupDto(result);

                        if (group != null)
                        {
                            results.Add(group);
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                log.Error("Please check that the configured Studio security principal is still valid. The principal may no longer exist or the password may have expired.");
                log.Error(ex);
                // Errors are logged and rethrown, so callers see the failure instead of an empty
                // list.
                throw;
            }
            catch (PrincipalServerDownException ex)
            {
                log.Error("Unable to reach Active Directory. Please contact your administrator or try again later.");
                log.Error(ex);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Finds the user directory record by email. E-mails are unique.
        /// </summary>
        /// <param name="userEmail">The user's email.</param>
        /// <returns>User's record with matched email</returns>
        public DirectoryEntryDto FindUserByEmail(String userEmail)
        {
            var directoryEntry = default(DirectoryEntryDto);
            var filter = String.Format("({0}={1})", this.EmailField, EscapeLdapFilterValue(userEmail));
            var propertiesToLoad = new String[] { "objectGuid", "objectSid", "mail", "displayName", "sAMAccountName", "userPrincipalName" };

            using (var root = new DirectoryEntry(this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
            using (var searcher = this.CreateDirectorySearcher(
                                            root,
                                            filter,
                                            propertiesToLoad,
                                            true,
                                            this.DisplayNameField))
            {
                // FindOne returns only the first match in display name order. The search is an
                // exact match on the email field. The result is null when nothing matches.
                var result = searcher.FindOne();

                directoryEntry = this.WindowsIdentityResolver.ConvertToEntryDto(result);
            }

            return directoryEntry;
        }

        /// <summary>
        /// Returns sorted users from the domain directory filtered by the active group membership criteria.
        /// If criteria has not been specified all domain users are returned, which could be very slow
        /// in some situations.
        /// </summary>
        /// <param name="pageNumber">Number of page to retrieve</param>
        /// <param name="pageSize">Number of users per page that is desired</param>
        /// <param name="propertyToSortBy">Name of property to sort by</param>
        /// <param name="sortAscending">if <c>true</c> sort ascending, else sort descending</param>
        /// <returns>List of domain users</returns>
        public ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsersByPage(Int32 pageNumber, Int32 pageSize, String propertyToSortBy, Boolean sortAscending)
        {
            // Compute offset
            var offset = (pageNumber * pageSize) + 1;
            var afterCount = System.Math.Max(0, pageSize - 1);

            return GetAuthorizedDomainUsers(beforeCount: 0,
                                             offset: offset,
                                             afterCount: afterCount,
                                             pageSize: pageSize,
                                             propertyToSortBy: propertyToSortBy,
                                             sortAscending: sortAscending);
        }

        /// <summary>
        /// Returns sorted users from the domain directory filtered by the active group membership criteria.
        /// If criteria has not been specified all domain users are returned, which could be very slow
        /// in some situations.
        /// </summary>
        /// <param name="offset">Offset Index which all users are retrieved relative to.</param>
        /// <param name="pageSize">Number of users per page that is desired</param>
        /// <param name="propertyToSortBy">Name of property to sort by</param>
        /// <param name="sortAscending">if <c>true</c> sort ascending, else sort descending</param>
        /// <returns>List of domain users</returns>
        public ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsersByOffset(Int32 offset, Int32 pageSize, String propertyToSortBy, Boolean sortAscending, Boolean getNextPage = true)
        {
            // Forward paging returns the offset entry plus pageSize entries after it. Backward
            // paging returns pageSize entries before the offset plus the offset entry itself.
            // Either way the window holds up to pageSize + 1 rows.
            if (getNextPage)
                return GetAuthorizedDomainUsers(beforeCount: 0,
                                                offset: offset,
                                                afterCount: pageSize,
                                                pageSize: pageSize,
                                                propertyToSortBy: propertyToSortBy,
                                                sortAscending: sortAscending);
            else
                return GetAuthorizedDomainUsers(beforeCount: pageSize,
                                                offset: offset,
                                                afterCount: 0,
                                                pageSize: pageSize,
                                                propertyToSortBy: propertyToSortBy,
                                                sortAscending: sortAscending);
        }

        /// <summary>
        /// Checks to make sure that domain integration is configured.
        /// </summary>
        /// <returns></returns>
        public Boolean IntegrationConfigured()
        {
            // Both conditions must hold: the authentication mode is not UserDefined, and at least
            // one domain configuration exists.
            Boolean configured = true;

            // User is not using AD Integration
            configured &= (GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode != AuthenticationModeEnu.StudioCredentialsOnly);

            // User has not registered an AD Domain
            configured &= this.DbContext.DomainConfigurations.Any();

            return configured;
        }

        /// <summary>
        /// Stores a summary of an automatic account mapping run.
        /// </summary>
        /// <param name="unmappedStudioCount">Number of Studio users left unmapped.</param>
        /// <param name="mappedCount">Number of mapped users.</param>
        /// <param name="unmappedDomainCount">Number of domain users left unmapped.</param>
        /// <param name="created">Time the mapping was performed.</param>
        public void SaveMappingResults(Int32 unmappedStudioCount, Int32 mappedCount, Int32 unmappedDomainCount, DateTime created)
        {
            // Wrapping the summary insert in a transaction scope means the row persists only if
            // Complete is reached. An exception in SaveChanges rolls it back.
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                var summary = new AutoMapSummary()
                {
                    Created = created,
                    MappedUserCount = mappedCount,
                    UnmappedStudioUserCount = unmappedStudioCount,
                    UnmappedDomainUserCount = unmappedDomainCount
                };

                this.DbContext.AutoMapSummaries.Add(summary);
                this.DbContext.SaveChanges();

                scope.Complete();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared worker for both paging entry points. The searcher uses a virtual list view, so
        /// the server returns only the window around the offset. On a directory or credential
        /// failure the error is logged and an empty page with a zero total is returned instead of
        /// throwing.
        /// </summary>
        private ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsers(Int32 beforeCount, Int32 offset, Int32 afterCount, Int32 pageSize, String propertyToSortBy, Boolean sortAscending)
        {
            var results = new ResultPage<DirectoryEntryDto>();
            var filter = this.ConstructAuthorizedUsersFilter();
            var propertiesToLoad = new String[] { "objectGuid", "objectSid", "mail", "displayName", "sAMAccountName", "userPrincipalName" };
            // A zero afterCount means the caller asked for the entries before the offset, which
            // changes how row indexes are assigned below.
            var isPagingForwards = afterCount > 0;

            try
            {
                using (var root = new DirectoryEntry(this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
                using (var searcher = this.CreateDirectorySearcher(
                    root,
                    filter,
                    propertiesToLoad,
                    true,
                    this.DisplayNameField,
                    true,
                    beforeCount,
                    afterCount,
                    offset))
                using (var userEntries = searcher.FindAll())
                {
                    var rowIndex = offset;

                    // If we're paging backwards we need to modify the indexes used to assign the
                    // offset since the collection is returned beginning with the offset.
                    if (!isPagingForwards)
                        rowIndex = offset - userEntries.Count + 1;

                    foreach (System.DirectoryServices.SearchResult result in userEntries)
                    {
                        var user = this.WindowsIdentityResolver.ConvertToEntryDto(result);
                        if (user != null)
                        {
                            results.AddItem(user);
                            // Entries the resolver cannot convert are skipped and do not use an
                            // index, so the offsets stay contiguous across the items actually
                            // returned.
                            user.Offset = rowIndex++;
                        }
                    }

                    // Only the first approximation of the count is needed
                    results.TotalCount = searcher.VirtualListView.ApproximateTotal;
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                log.Error("Please check that the configured Studio security principal is still valid. The principal may no longer exist or the password may have expired.");
                log.Error(ex);
            }
            catch (PrincipalServerDownException ex)
            {
                log.Error("Unable to reach Active Directory. Please contact your administrator or try again later.");
                log.Error(ex);
            }

            return results;
        }        

        /// <summary>
        /// Converts the UserPrincipal to our normal DirectoryEntryDto.
        /// </summary>
        /// <param name="principal">The principal.</param>
        /// <returns></returns>
        private DirectoryEntryDto UserPrincipalToEntryDto(UserPrincipal principal)
        {
            // The NT account name is resolved here, but the DTO below stores an empty string for
            // it.
            var userNtAccountName = WindowsIdentityResolver.GetNTAccountName(principal.Sid);

            var entryDto = new DirectoryEntryDto()
            {
                DisplayName = principal.DisplayName,
                Email = principal.EmailAddress,
                Sid = principal.Sid.ToString(),
                Guid = principal.Guid.HasValue ? principal.Guid.Value : Guid.Empty,
                NTAccountName = String.Empty,
                SamAccountName = principal.SamAccountName,
                UserPrincipalName = principal.UserPrincipalName
            };

            return entryDto;
        }

        /// <summary>
        /// Determines if the specified principal resides within the LDAP path
        /// defined by the active LDAP provider. 
        /// </summary>
        /// <param name="principal">The principal.</param>
        /// <returns></returns>
        private Boolean IsInConfiguredPath(UserPrincipal principal)
        {
            var isInPath = false;
            var pathSuffix = this.LdapProvider.Remove(0, 7);
            // This is a substring test, not an exact match on a container.
            isInPath = principal.DistinguishedName.Contains(pathSuffix);

            return isInPath;
        }

        /// <summary>
        /// Performs a search for a user principal whose Active Directory GUID corresponds to
        /// the provided guid.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <returns></returns>
        private UserPrincipal MapGuidToUserPrincipal(Guid userGuid)
        {
            UserPrincipal oPrincipal = null;

            try
            {
                // Failures are logged and null is returned, so callers cannot tell a lookup
                // failure from a missing user.
                using (var oContext = new PrincipalContext(ContextType.Domain, this.LdapProvider, this.SecurityPrincipal, this.SecurityCredentials))
                {
                    oPrincipal = UserPrincipal.FindByIdentity(oContext, IdentityType.Guid, userGuid.ToString());
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                log.Error("Please check that the configured Studio security principal is still valid. The principal may no longer exist or the password may have expired.");
                log.Error(ex);
            }
            catch (PrincipalServerDownException ex)
            {
                log.Error("Unable to reach Active Directory. Please contact your administrator or try again later.");
                log.Error(ex);
            }

            return oPrincipal;
        }

        /// <summary>
        /// Builds an ldap query string that contains ldap properties to search for.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        private String ConstructUserSearchFilter(String query)
        {
            // The escaped query becomes a prefix match on every listed attribute. For example
            // "ann" becomes "ann*" and matches "Anne" in cn, mail or sAMAccountName alike.
            // Wildcards typed by the user are escaped, so they match literally.
            return String.Format(SingleUserFilter, EscapeLdapFilterValue(query) + "*");
        }

        /// <summary>
        /// Builds an ldap query string that returns the users authorized
        /// by the active domain configuration.
        /// </summary>
        /// <returns></returns>
        private String ConstructAuthorizedUsersFilter()
        {
            var queryBuilder = new StringBuilder();

            // Begin ldap statement
            queryBuilder.Append("(&");

            queryBuilder.Append(this.UsersFilter);

            // Has e-mail address defined
            if (!String.IsNullOrEmpty(this.EmailField))
            {
                queryBuilder.Append("(");
                queryBuilder.Append(this.EmailField);
                queryBuilder.Append("=*)");
            }

            // Specifically excluding users who are currently disabled in the directory
            if (this.ExcludeDisabledAccounts)
                queryBuilder.Append(this.DisabledUsersFilter);

            if (this.UseGroups)
            {
                var dnGroups = (from g in this.DbContext.DomainGroups
                                where g.ConfigID == this.DomainConfig.ConfigID
                                select g.DistinguishedName).ToList<String>();

                if (dnGroups.Count > 0)
                {
                    queryBuilder.Append("(|");

                    foreach (var dn in dnGroups)
                    {
                        queryBuilder.Append("(memberOf=");
                        // Distinguished names can contain parentheses or backslashes, so they are
                        // escaped before being placed inside the filter.
                        queryBuilder.Append(EscapeLdapFilterValue(dn));
                        queryBuilder.Append(")");
                    }

                    // Indicate end of conditions.
                    queryBuilder.Append(")");
                }
            }

            // End statement
            queryBuilder.Append(")");

            var sQuery = queryBuilder.ToString();

            return sQuery;
        }

        /// <summary>
        /// Builds an ldap query string that will return records beginning
        /// with the specific group name using wildcard syntax.
        /// </summary>
        /// <param name="groupName">The query.</param>
        /// <returns></returns>
        private String ConstructGroupFilter(String groupName)
        {
            // Same prefix rule as the user filter, applied to group names inside
            // GroupSearchFilter.
            return String.Format(GroupSearchFilter, EscapeLdapFilterValue(groupName) + "*");
        }

        /// <summary>
        /// Escapes the characters that carry a special meaning inside an ldap filter value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static String EscapeLdapFilterValue(String value)
        {
            if (String.IsNullOrEmpty(value))
                return String.Empty;

            var escaped = new StringBuilder();

            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(character); break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Modifies a query to allow for paging.
        /// </summary>
        /// <typeparam name="TObject">The type of the object.</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="totalCount">The total count.</param>
        /// <returns></returns>
        private IOrderedQueryable<TObject> AddPagingConstraintsToQuery<TObject>(
            IOrderedQueryable<TObject> query, 
            Int32 pageNumber, 
            Int32 pageSize, 
            out Int32 totalCount)
        {
            // A negative page number is treated as page 0. Worked example: 23 rows with pageSize
            // 10 and page 2 give startingIndex 20 and take 3. Page 3 gives remaining -7, so it
            // takes 0 and returns an empty result rather than a negative Take.
            if (pageNumber < 0) pageNumber = 0;

            // This runs a separate count query on the database before the page is fetched.
            totalCount = query.Count();

            Int32 startingIndex = pageNumber * pageSize;
            Int32 remaining = totalCount - startingIndex;
            Int32 numRetrieve = remaining > pageSize ? pageSize : remaining > 0 ? remaining : 0;

            return (IOrderedQueryable<TObject>)query.Skip(startingIndex).Take(numRetrieve);
        }

        /// <summary>
        /// Converts a directory SearchResult to its equivalent DTO object.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        private DomainGroupDto SearchResultToGroupDto(System.DirectoryServices.SearchResult result)
        {
            // A missing property or a null objectGuid throws inside this block. That result is
            // then turned into null, and the callers drop it instead of failing the whole search.
            try
            {
                // The property names are lower-case because SearchResult property lookups are
                // case-insensitive and the loaded names are returned in lower case.
                var groupGuid = new Guid(result.Properties["objectguid"][0] as byte[]);
                var groupName = result.Properties["distinguishedname"][0] as String;
                var groupCn = result.Properties["cn"][0] as String;

                var groupDto = new DomainGroupDto()
                {
                    Guid = groupGuid,
                    CommonName = groupCn,
                    DistinguishedName = groupName
                };

                return groupDto;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Initializes a directory search with the given filter parameters.
        /// </summary>
        /// <param name="searchRoot">The search root.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="propertiesToLoad">The properties to load.</param>
        /// <param name="sortAscending">True to sort ascending.</param>
        /// <param name="propertyToSortBy">The property to sort by.</param>
        /// <param name="useVirtualListPaging">True to enable virtual list view.</param>
        /// <param name="beforeCount"></param>
        /// <param name="afterCount"></param>
        /// <param name="offset"></param>
        /// <param name="sizeLimit"></param>
        /// <returns></returns>
        private DirectorySearcher CreateDirectorySearcher(DirectoryEntry searchRoot, String filter, String[] propertiesToLoad, Boolean sortAscending, String propertyToSortBy, Boolean useVirtualListPaging = false, Int32 beforeCount = 0, Int32 afterCount = 0, Int32 offset = 0, Int32 sizeLimit = 0)
        {
            var sortDirection = sortAscending ? SortDirection.Ascending : SortDirection.Descending;

            var searcher = new DirectorySearcher();
            searcher.SearchRoot = searchRoot;
            searcher.Filter = filter;
            // Deleted objects are excluded. The search covers the root entry and its whole
            // subtree.
            searcher.Tombstone = false;
            searcher.SearchScope = SearchScope.Subtree;            
            searcher.PropertiesToLoad.AddRange(propertiesToLoad);
            // Sorting is done on the server, and a virtual list view requires a sort, so every
            // search made here carries one.
            searcher.Sort = new SortOption(propertyToSortBy, sortDirection);

            // With a virtual list view the server windows the results, so PageSize and SizeLimit
            // are left unset. Those settings apply only to ordinary searches, where results come
            // in pages of 500 and a sizeLimit of 0 means no client limit.
            if (useVirtualListPaging)
                // Adds virtual list view paging as described in: http://msdn.microsoft.com/en-us/magazine/cc163861.aspx#S6            
                searcher.VirtualListView = new DirectoryVirtualListView(
                                            beforeCount: beforeCount,
                                            afterCount: afterCount,
                                            offset: offset);
            else
            {
                searcher.PageSize = 500;
                searcher.SizeLimit = sizeLimit;
            }

            return searcher;
        }

        #endregion
    }
}
