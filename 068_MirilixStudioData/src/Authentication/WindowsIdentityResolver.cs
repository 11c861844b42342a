using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using log4net;
using MirilixModels = Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// Provides utilities to resolve Identity practices and implements an IWindowsIdentityResolver to handle Studio windows authentication.
    /// This resolver uses DirectoryEntry and PrincipalContext objects for ActiveDirectory operations, such as validating credentials,
    /// resolving users by SecurityIdentifier, Guid or account name and checking membership in authorized groups.
    /// </summary>
    public class WindowsIdentityResolver : IWindowsIdentityResolver
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This is a format string whose single placeholder is filled before the filter is applied.
        /// </summary>
        private static string LDAP_REQUEST_URI = "(objectguid={0})";
        private string _ldapProviderPath;
        private string _studioPrincipalName = string.Empty;
        private string _studioPrincipalPassword = string.Empty;
        private string _emailField = string.Empty;
        private string _displayNameField = string.Empty;
        private string _domainName = string.Empty;

        private DomainConfiguration _domainConfig;
        private DirectoryEntryDto _userEntryDto;
        private DirectorySearcher _searcher;
        private List<DomainGroup> _authorizedDomainGroups;
        private StudioDbContext _dbContext;
        private bool? _useGroups;


        /// <summary>
        /// Default constructor for WindowsIdentityResolver.
        /// 
        /// Will use the active Domain Configuration as well as the Studio principal credentials when querying the active directory.
        /// </summary>
        public WindowsIdentityResolver()
        {
        }

        /// <summary>
        /// Gets or sets the database context used for database operations.
        /// 
        /// This DbContext can either be set before use or
        /// lazy instantiated if accessed before being set.
        /// </summary>
        public StudioDbContext DbContext
        {
            // The context is created once and reused for every configuration read on this
            // instance.
            get
            {
                // Lazily create the context if it wasn't set previously, and keep it for future access.
                if (_dbContext == null)
                {
                    _dbContext = StudioUtilities.CreateStudioDbContext();
                }
                return _dbContext;
            }
            set
            {
                // Assignment is ignored once a context exists, including one created lazily by the
                // getter, so it must happen before first use.
                if (_dbContext == null)
                {
                    _dbContext = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the domain config used to resolve Windows identities
        /// </summary>
        public DomainConfiguration DomainConfig
        {
            get
            {
                if (_domainConfig == null)
                {
                    int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
                    // FirstOrDefault returns null when no row matches the active configuration id.
                    // Every property that falls back to DomainConfig then throws, so an active
                    // configuration row must exist.
                    _domainConfig = DbContext.DomainConfigurations
                        .Where(config => config.ConfigID == activeConfig)
                        .FirstOrDefault();
                }
                return _domainConfig;
            }
            set { _domainConfig = value; }
        }

        /// <summary>
        /// Gets or sets the user directory entry
        /// </summary>
        public DirectoryEntryDto UserEntryDto
        {
            get { return _userEntryDto; }
            set
            {
                if (_userEntryDto == null)
                {
                    _userEntryDto = value;
                }
                else if (value == null || _userEntryDto.Guid != value.Guid)
                {
                    _userEntryDto = value;
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets the active directory searcher for the domain config
        /// </summary>
        public DirectorySearcher DirectorySearcher
        {
            get { return _searcher; }
        }

        /// <summary>
        /// Gets or sets the LDAPProviderPath for the current domain
        /// </summary>
        public string LdapProviderPath
        {
            get
            {
                if (string.IsNullOrEmpty(_ldapProviderPath))
                {
                    _ldapProviderPath = DomainConfig.LdapProvider;
                }
                return _ldapProviderPath;
            }
            set
            {
                var tmpLdap = value;
                // Null or empty assignments are ignored, so the getter keeps falling back to the
                // configured LDAP provider.
                if (!string.IsNullOrEmpty(tmpLdap))
                {
                    _ldapProviderPath = tmpLdap;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Studio principal's user name
        /// </summary>
        public string StudioPrincipalName
        {
            get
            {
                if (string.IsNullOrEmpty(_studioPrincipalName))
                {
                    _studioPrincipalName = DomainConfig.PrincipalName;
                }
                return _studioPrincipalName;
            }

            set { _studioPrincipalName = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the Studio principal's domain name
        /// </summary>
        public string DomainName
        {
            get
            {
                if (string.IsNullOrEmpty(_domainName))
                {
                    _domainName = DomainConfig.DomainName;
                }

                return _domainName;
            }

            set { _domainName = value; }
        }

        /// <summary>
        /// Gets or sets the Studio principal's password, which is decrypted using the
        /// active directory integration settings before being returned.
        /// </summary>
        public string StudioPrincipalPassword
        {
            get
            {
                if (string.IsNullOrEmpty(_studioPrincipalPassword))
                {
                    // The decrypted password is cached after the first read. If the stored value
                    // decrypts to empty, the decryption runs again on every access.
                    _studioPrincipalPassword = GlobalSettings.ActiveDirectoryIntegrationSettings.Decrypt(DomainConfig.PrincipalPassword);
                }
                return _studioPrincipalPassword;
            }

            set { _studioPrincipalPassword = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the directory entry email field, defaulting to "mail".
        /// </summary>
        public string EmailField
        {
            // An empty or null assignment falls back to "mail" on the next read.
            get { if (string.IsNullOrEmpty(_emailField)) _emailField = "mail"; return _emailField; }
            set { _emailField = value; }
        }

        /// <summary>
        /// Gets or sets the string value of the directory entry display name field, defaulting to "displayName".
        /// </summary>
        public string DisplayNameField
        {
            // An empty or null assignment falls back to "displayName" on the next read.
            get { if (string.IsNullOrEmpty(_displayNameField)) _displayNameField = "displayName"; return _displayNameField; }
            set { _displayNameField = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean value denoting whether or not groups are in use for resolution
        /// </summary>
        public bool UseGroups
        {
            get
            {
                return _useGroups ?? DomainConfig.UseGroups;
            }
            set { _useGroups = value; }
        }

        /// <summary>
        /// Gets or sets the list of authorized active directory groups
        /// </summary>
        public List<DomainGroup> AuthorizedGroups
        {
            get
            {
                if (_authorizedDomainGroups == null)
                {
                    int activeConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
                    // A separate, short-lived context loads the groups once. The list is then
                    // cached for this instance and is not refreshed on later reads.
                    using (var tempDbContext = StudioUtilities.CreateStudioDbContext())
                    {
                        _authorizedDomainGroups = tempDbContext.DomainGroups
                            .Where(group => group.ConfigID == activeConfig)
                            .ToList();
                    }
                }
                return _authorizedDomainGroups;
            }
            set
            {
                // Null is ignored so the getter's lazy load from the database still applies.
                if (value != null)
                {
                    _authorizedDomainGroups = value;
                }
            }
        }
        #endregion

        #region Resolve GUID to its relative directory entries
        /// <summary>
        /// Gets the user directory entry associated with the given SecurityIdentifier
        /// </summary>
        /// <param name="userSid">The string value of the current user's security identifier (sid)</param>
        /// <returns>A Dto model populated with the data from the DirectoryEntry</returns>
        public DirectoryEntryDto GetUserDirectoryEntry(SecurityIdentifier userSid)
        {
            DirectoryEntryDto dirEntry = null;
            if (userSid != null)
            {
                if (UserEntryDto != null)
                {
                    // The cached SID string is parsed back into a SecurityIdentifier so that ==
                    // compares SID values rather than strings.
                    SecurityIdentifier localSid = new SecurityIdentifier(UserEntryDto.Sid);
                    if (userSid == localSid)
                    {
                        dirEntry = UserEntryDto;
                    }
                }
                if (dirEntry == null)
                {
                    dirEntry = GetUserDirectoryEntryFromSid(userSid);
                    // The lookup result, possibly null, replaces the cached entry.
                    UserEntryDto = dirEntry;
                }
            }
            return dirEntry;
        }

        /// <summary>
        /// Gets the user directory entry associated with the given Globally Unique Identifier
        /// </summary>
        /// <param name="userGuid">Active directory user GUID </param>
        /// <returns>A Dto model populated with the data from the DirectoryEntry</returns>
        public DirectoryEntryDto GetUserDirectoryEntry(Guid userGuid)
        {
            DirectoryEntryDto dirEntry = null;

            Guid guid = Guid.Empty;
            // Guid.Empty counts as "no user" and returns null without touching the directory.
            if (!guid.Equals(userGuid))
            {
                if (UserEntryDto != null)
                {
                    if (userGuid == UserEntryDto.Guid)
                    {
                        dirEntry = UserEntryDto;
                    }
                }
                if (dirEntry == null)
                {
                    try
                    {
                        string entryPath = string.Format("LDAP://<GUID={0}>", userGuid.ToString());

                        using (DirectoryEntry entry = new DirectoryEntry(entryPath, StudioPrincipalName, StudioPrincipalPassword))
                        {
                            if (entry != null)
                            {
                                UserEntryDto = ConvertToEntryDto(entry);
                                dirEntry = UserEntryDto;
                            }
                        }
                    }
                    catch (COMException e)
                    {
                        _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                                     " Active Domain Directorie Integration and Active Domain Directory Security.");
                        _log.Error(e);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                    catch (PrincipalServerDownException ex)
                    {
                        _log.Error(ex);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                }
            }

            return dirEntry;
        }

        /// <summary>
        /// Gets the user directory entry associated with the given User Account Name
        /// </summary>
        /// <param name="userAccountName">User Account Name</param>
        /// <returns>A Dto model populated with the data from the DirectoryEntry</returns>
        public DirectoryEntryDto GetUserDirectoryEntry(string userAccountName)
        {
            DirectoryEntryDto dirEntry = null;
            dirEntry = GetUserDirectoryEntryFromAccountName(userAccountName);
            return dirEntry;
        }
        #endregion

        #region Methods to resolve and link account names to unique identifiers and vice versa

        /// <summary>
        /// Gets the user's SecurityIdentifier given their user account name.
        /// </summary>
        /// <param name="userAccountName">User's AD account name</param>
        /// <returns>The user's SecurityIdentifier, or null if the account cannot be mapped</returns>
        public SecurityIdentifier GetUserSid(string userAccountName)
        {
            SecurityIdentifier sid = null;
            try
            {
                // An account name that cannot be mapped to a SID returns null. GetUserEmail then
                // returns an empty string for it.
                sid = new NTAccount(userAccountName).Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;
            }
            catch (IdentityNotMappedException ex)
            {
                _log.Error(ex);
            }

            return sid;
        }

        /// <summary>
        /// Attempts to resolve the identity of the user associated with the sid.
        /// </summary>
        /// <param name="userSid">The SecurityIdentifier for the user</param>
        /// <returns>The active directory GUID of the resolved user identity. If the identity cannot be resolved then a GUID of Guid.Emtpy
        /// is returned</returns>
        public Guid ResolveIdentity(SecurityIdentifier userSid)
        {
            Guid result = Guid.Empty;
            if (userSid != null)
            {
                DirectoryEntryDto entry = GetUserDirectoryEntryFromSid(userSid);
                if (entry != null)
                {
                    result = entry.Guid;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the credentials provided and validates Authorization for provided user.
        /// </summary>
        /// <param name="username">The user</param>
        /// <param name="password">The users password</param>
        /// <returns>True if credentials are valid, false if not.</returns>
        public bool ValidateCredentials(string username, string password)
        {
            bool validCredentials = false;

            AccountName fakeAccountName = new AccountName();
            fakeAccountName.Parse(username);

            try
            {
                using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, DomainName,
                    StudioPrincipalName, StudioPrincipalPassword))
                {
                    //Using UPN attempts to validate Credentials with Active Directory Domain to determine if user is who user says they are.
                    validCredentials = principalContext.ValidateCredentials(fakeAccountName.UserPrincipalName, password,
                        ContextOptions.Negotiate | ContextOptions.Signing | ContextOptions.Sealing);

                    if (validCredentials)
                    {
                        // With groups enabled, access requires membership in an authorized group.
                        // Otherwise the user only has to be found under the configured LDAP path.
                        if (UseGroups)
                        {
                            using (var userPrincipal = UserPrincipal.FindByIdentity(principalContext,
                                IdentityType.SamAccountName, fakeAccountName.SAMAccountName))
                            {
                                // The lowercased directory UPN is matched with Contains against
                                // the lowercased parsed UPN, so letter case does not matter.
                                if (userPrincipal == null || !userPrincipal.UserPrincipalName.ToLowerInvariant().Contains(fakeAccountName.UserPrincipalName.ToLowerInvariant()))
                                {
                                    //Throw Exception with reason for rejection: User does not exist in provided Active Directory Domain.
                                    throw new
                                        StudioException(
                                            CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND,
                                            "The user is not a domain user.");

                                }

                                // The DTO is cached before the group check runs, so it stays set
                                // on this resolver even when the check below throws "not
                                // authorized".
                                UserEntryDto = ConvertToEntryDto(userPrincipal);

                                // Utilizing useGroups on DomainGroups
                                validCredentials &= authorizedCheckNoSid(userPrincipal.DistinguishedName);
                                if (!validCredentials)
                                {
                                    throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED, "User is not authorized.");
                                }
                            }
                        }
                        else
                        {
                            // Here the raw username is searched, not the parsed form. The cache
                            // set by a successful lookup is kept for later calls.
                            validCredentials &= UserExistsUnderConfiguredPath(username);
                            if (!validCredentials)
                            {
                                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED, "User is not authorized.");
                            }
                        }
                    }
                }
            }
            catch (COMException e)
            {
                _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                              " Active Domain Directorie Integration and Active Domain Directory Security.");
                _log.Error(e);
                throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");

            }
            catch (PrincipalServerDownException ex)
            {
                _log.Error(ex);
                throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
            }
            return validCredentials;
        }

        /// <summary>
        /// Verifies that the user exists somewhere in Active Directory under the current configured search path.
        /// </summary>
        /// <param name="username">The username to search for (sam account name or email address)</param>
        /// <returns>True if the user exists under the configured path, false if not</returns>
        public virtual bool UserExistsUnderConfiguredPath(string username)
        {
            bool validUser = false;
            DirectoryEntryDto dtoEntry = GetUserDirectoryEntryFromAccountName(username);
            if (dtoEntry != null)
            {
                this.UserEntryDto = dtoEntry;
                validUser = true;
            }
            return validUser;
        }

        /// <summary>
        /// Verifies that the user exists somewhere in Active Directory under the current configured search path using the LDAP connectionString
        /// </summary>
        /// <param name="userGuid">User GUID to search for</param>
        /// <param name="ldap">LDAP connectionString</param>
        /// <returns>True if the user exists under the configured path, false if not</returns>
        /// <remarks>This method should be used when the service has been restarted and the resolver is not instanced
        /// with an LDAPProviderPath</remarks>
        public virtual bool UserExistsUnderConfiguredPath(Guid userGuid, string ldap)
        {
            bool validUser = false;
            try
            {
                // The escaped byte string is matched against objectguid in the search
                // filter. The GUID must not be passed in its dashed text form here.
                string requestUri = string.Format(LDAP_REQUEST_URI, ToLdapByteString(userGuid));

                string[] userProperties = new string[] { "displayName" };

                //Search for the user whose GUID matches the search string.
                using (var entry = new DirectoryEntry(ldap, StudioPrincipalName, StudioPrincipalPassword))
                {
                    using (var dirSearch = new DirectorySearcher(entry, requestUri, userProperties, SearchScope.Subtree))
                    {
                        SearchResult userResult = dirSearch.FindOne();
                        if (userResult != null)
                        {
                            // Only displayName is requested, and the user counts as existing only
                            // when that attribute is present. A matching object without a
                            // displayName returns false.
                            if (userResult.Properties.Contains("displayName"))
                            {
                                validUser = true;
                            }
                        }
                    }
                }
            }
            catch (COMException e)
            {
                _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                              " Active Domain Directorie Integration and Active Domain Directory Security.");
                _log.Error(e);
                throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return validUser;
        }

        /// <summary>
        /// Verifies that the user exists somewhere in Active Directory under the current configured search path.
        /// </summary>
        /// <param name="userGuid">User GUID to search for</param>
        /// <returns>True if the user exists under the configured path, false if not</returns>
        public virtual bool UserExistsUnderConfiguredPath(Guid userGuid)
        {
            // Uses the cached or configured provider path. The two-argument overload takes an
            // explicit path for when none is available.
            return UserExistsUnderConfiguredPath(userGuid, LdapProviderPath);
        }

        /// <summary>
        /// Gets the user's email associated with the user's SecurityIdentifier.
        /// </summary>
        /// <param name="userSid">The user's SecurityIdentifier</param>
        /// <returns>A string containing the user's email if it can be found. If the user cannot be found or an
        /// exception occurs then string.Empty is returned.</returns>
        public string GetUserEmail(SecurityIdentifier userSid)
        {
            string userEmail = string.Empty;
            if (userSid != null)
            {
                DirectoryEntryDto dirEntry = GetUserDirectoryEntryFromSid(userSid);
                if (dirEntry != null)
                {
                    userEmail = dirEntry.Email;
                }
            }
            return userEmail;
        }

        /// <summary>
        /// Gets the user's email associated with the user's Guid.
        /// </summary>
        /// <param name="userGuid">The user's Guid</param>
        /// <returns>A string containing the user's email if it can be found. If the user cannot be found or an
        /// exception occurs then string.Empty is returned.</returns>
        public string GetUserEmail(Guid userGuid)
        {
            return GetUserEmailFromGuid(userGuid);
        }

        /// <summary>
        /// Gets the user's email associated with the user's account name.
        /// </summary>
        /// <param name="userAccountName">The user's Account Name</param>
        /// <returns>A string containing the user's email if it can be found. If the user cannot be found or an
        /// exception occurs then string.Empty is returned.</returns>
        public string GetUserEmail(string userAccountName)
        {
            string userEmail = string.Empty;
            if (!string.IsNullOrEmpty(userAccountName))
            {
                SecurityIdentifier userSid = GetUserSid(userAccountName);
                userEmail = GetUserEmail(userSid);
            }
            return userEmail;
        }

        #region Private methods for resolving user Pricipal by Guid, AccountName or SecurityIdentifier

        /// <summary>
        /// Retrieve User directory entry from SID
        /// </summary>
        /// <param name="sid">Windows SID of user.</param>
        /// <returns>A Dto model populated with the data from the DirectoryEntry</returns>
        private DirectoryEntryDto GetUserDirectoryEntryFromSid(SecurityIdentifier sid)
        {
            DirectoryEntryDto dirEntry = null;

            // A null SID returns null without any directory access.
            if (sid != null)
            {
                if (UserEntryDto != null)
                {
                    SecurityIdentifier localSid = new SecurityIdentifier(UserEntryDto.Sid);
                    if (sid == localSid)
                    {
                        dirEntry = UserEntryDto;
                    }
                }
                if (dirEntry == null)
                {
                    try
                    {
                        //Get the DirectorySearcher using the right filter for the sid string
                        string requestUri = string.Format("(objectSid={0})", sid.Value);

                        //Search for the profile property SID whose value matches the search string.
                        using (DirectoryEntry entry = new DirectoryEntry(LdapProviderPath, StudioPrincipalName, StudioPrincipalPassword))
                        {
                            using (DirectorySearcher dirSearch = new DirectorySearcher(entry, requestUri))
                            {
                                dirSearch.SearchScope = SearchScope.Subtree;
                                SearchResult userResult = dirSearch.FindOne();
                                // FindOne returns null when nothing matches, which leaves both the
                                // result and the cache unset.
                                if (userResult != null)
                                {
                                    dirEntry = ConvertToEntryDto(userResult);
                                    UserEntryDto = dirEntry;
                                }
                            }
                        }
                    }
                    catch (COMException e)
                    {
                        _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                                     " Active Domain Directorie Integration and Active Domain Directory Security.");
                        _log.Error(e);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                }
            }

            return dirEntry;
        }

        private string GetUserEmailFromGuid(Guid userGuid)
        {
            string userEmail = string.Empty;
            // An empty cached email counts as a miss, so a user without mail triggers a directory
            // lookup on every call.
            if (userGuid != Guid.Empty)
            {
                if (UserEntryDto != null)
                {
                    if (UserEntryDto.Guid == userGuid)
                    {
                        userEmail = UserEntryDto.Email;
                    }
                }
                if (string.IsNullOrEmpty(userEmail))
                {
                    try
                    {
                        string entryPath = string.Format("LDAP://<GUID={0}>", userGuid.ToString());

                        using (DirectoryEntry entry = new DirectoryEntry(entryPath, StudioPrincipalName,
                            StudioPrincipalPassword))
                        {
                            if (entry != null)
                            {
                                // The email is read directly using the configured EmailField
                                // before the entry is converted and cached.
                                userEmail = entry.Properties[EmailField].Value as string;
                                UserEntryDto = ConvertToEntryDto(entry);

                            }
                        }
                    }
                    catch (COMException e)
                    {
                        _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                                      " Active Domain Directorie Integration and Active Domain Directory Security.");
                        _log.Error(e);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                    catch (PrincipalServerDownException ex)
                    {
                        _log.Error(ex);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                }
            }
            return userEmail;
        }
        /// <summary>
        /// Retrieve User directory entry from NT Account name.
        /// </summary>
        /// <param name="userAccountName">Windows User Account Name.</param>
        /// <returns>A Dto model populated with the data from the DirectoryEntry</returns>
        private DirectoryEntryDto GetUserDirectoryEntryFromAccountName(string userAccountName)
        {
            DirectoryEntryDto dirEntry = null;

            if (!string.IsNullOrEmpty(userAccountName))
            {
                AccountName fakeAccountName = new AccountName();
                fakeAccountName.Parse(userAccountName);

                if (UserEntryDto != null)
                {
                    string samAccountName = UserEntryDto.SamAccountName;
                    string userPrincipalName = UserEntryDto.UserPrincipalName;

                    // A cache hit needs only the SAM name or the UPN to match. Either one is
                    // enough to reuse the cached entry without querying the directory.
                    if (samAccountName == fakeAccountName.SAMAccountName || userPrincipalName == fakeAccountName.UserPrincipalName)
                    {
                        dirEntry = UserEntryDto;
                    }
                }
                if (dirEntry == null)
                {
                    try
                    {
                        DirectoryEntry entry = new DirectoryEntry(LdapProviderPath, StudioPrincipalName, StudioPrincipalPassword);
                        // The UPN and NT account name are matched in their parsed forms, while
                        // samAccountName and displayName are both matched against the raw input.
                        // Every value is escaped first, so input such as "a*b" becomes "a\2ab" and
                        // cannot widen the filter.
                        string requestUri = string.Format(
                            "(|(userPrincipalName={0})(name={1})(samAccountName={2})(|(displayName={2})))",
                            EscapeLdapFilterValue(fakeAccountName.UserPrincipalName), EscapeLdapFilterValue(fakeAccountName.NTAccountName),
                            EscapeLdapFilterValue(userAccountName), EscapeLdapFilterValue(fakeAccountName.SAMAccountName));
                        if (_searcher != null)
                        {
                            _searcher.SearchRoot.Dispose();
                            _searcher.Dispose();
                        }
                        // The searcher is kept in a field so the DirectorySearcher property
                        // exposes the last account-name search.
                        _searcher = new DirectorySearcher(entry, requestUri);
                        _searcher.SearchScope = SearchScope.Subtree;
                        SearchResult userResult = _searcher.FindOne();
                        if (userResult != null)
                        {
                            dirEntry = ConvertToEntryDto(userResult);
                            UserEntryDto = dirEntry;
                        }
                    }
                    catch (COMException e)
                    {
                        _log.Error("FENSAREX Win Identity Resolver was initialized with either an incorrect Active Domain Directories principal or incorrect Active Domain Directories LDAP Uri. Please check settings on 'Manage Domain Integrations' page for" +
                                      " Active Domain Directorie Integration and Active Domain Directory Security.");
                        _log.Error(e);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                    catch (PrincipalServerDownException ex)
                    {
                        _log.Error(ex);
                        throw new StudioException(CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, "Error Connecting to Active Directory Domain. Please check to make sure the LDAP url and credentials are correct or Active Directory Services is operational.");
                    }
                }
            }

            return dirEntry;
        }

        /// <summary>
        /// Escapes the characters that have a special meaning inside an LDAP search filter value.
        /// </summary>
        /// <param name="value">The value to place in a search filter</param>
        /// <returns>The escaped value</returns>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Only the five characters with filter meaning are replaced by their backslash-hex
            // form, and everything else passes through unchanged. Null or empty input is returned
            // as is.
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        #endregion

        /// <summary>
        /// Puts together a string to use to query the directory service for active directory groups
        /// </summary>
        /// <returns>A formatted string to use with a directory searcher</returns>
        private string GetRequestUri()
        {
            StringBuilder searchString = new StringBuilder("(|");
            foreach (DomainGroup group in this.AuthorizedGroups)
            {
                searchString.Append("(");
                searchString.Append(group.DistinguishedName);
                searchString.Append(")");
            }

            searchString.Append(")");
            return searchString.ToString();
        }


        /// <summary>
        /// Find out if the user with the given SecurityIdentifier exists in authorized list
        /// of groups
        /// </summary>
        /// <param name="userSid">The user's SecurityIdentifier</param>
        /// <returns>True if the user exists and is a member of one of the authorized groups,
        /// false otherwise</returns>
        public bool IsMemberOfAuthorizedGroups(SecurityIdentifier userSid)
        {
            bool authorized = !UseGroups;

            using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, DomainName, StudioPrincipalName, StudioPrincipalPassword))
            {
                using (var user = UserPrincipal.FindByIdentity(principalContext, IdentityType.Sid, userSid.ToString()))
                {
                    authorized = authorized || authorizedCheckNoSid(user.DistinguishedName);
                }
            }
            return authorized;
        }

        /// <summary>
        /// Find out if the user with the given Guid exists in authorized list
        /// of groups
        /// </summary>
        /// <param name="userGuid">The user's Guid</param>
        /// <returns>True if the user exists and is a member of one of the authorized groups,
        /// false otherwise</returns>
        public bool IsMemberOfAuthorizedGroups(Guid userGuid)
        {
            bool authorized = !UseGroups;

            using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, DomainName, StudioPrincipalName, StudioPrincipalPassword))
            {
                using (var user = UserPrincipal.FindByIdentity(principalContext, IdentityType.Guid, userGuid.ToString()))
                {
                    authorized = authorized || (user != null && authorizedCheckNoSid(user.DistinguishedName));
                }
            }
            return authorized;
        }

        /// <summary>
        /// Find out if the user with the given Guid exists in authorized list
        /// of groups
        /// </summary>
        /// <param name="userGuid">The user's Guid</param>
        /// <param name="useGroups">A boolean flagging whether we're using group authentication or not</param>
        /// <returns>True if the user exists and is a member of one of the authorized groups,
        /// false otherwise</returns>
        public bool IsMemberOfAuthorizedGroups(Guid userGuid, bool useGroups)
        {
            bool authorized = !useGroups;
            using (PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, DomainName, StudioPrincipalName, StudioPrincipalPassword))
            {
                using (var user = UserPrincipal.FindByIdentity(principalContext, IdentityType.Guid, userGuid.ToString()))
                {
                    authorized = authorized || (user != null && authorizedCheckNoSid(user.DistinguishedName));
                }
            }
            return authorized;
        }

        /// <summary>
        /// Find out if the user with the given user principal exists in authorized list
        /// of groups
        /// </summary>
        /// <param name="ctx">The PrincipalContext to search for the user</param>
        /// <param name="userGuid">The user's Guid</param>
        /// <returns>True if the user exists and is a member of one of the authorized groups,
        /// false otherwise</returns>
        private bool IsMemberOfAuthorizedGroups(PrincipalContext ctx, Guid userGuid)
        {
            bool authorized = false;
            using (UserPrincipal user = UserPrincipal.FindByIdentity(ctx, IdentityType.Guid, userGuid.ToString()))
            {
                if (user != null)
                {
                    authorized = authorizedCheckNoSid(user.DistinguishedName);
                }
            }

            return authorized;
        }

        /// <summary>
        /// Perform our actual groups authorization check
        /// </summary>
        private bool authorizedCheckNoSid(string DistinguishedName)
        {
            bool authorized = false;
            using (DirectoryEntry domainEntry = new DirectoryEntry(LdapProviderPath))
            using (DirectorySearcher searcher = new DirectorySearcher(domainEntry))
            {
                searcher.PropertiesToLoad.Add("memberOf");
                searcher.SearchScope = SearchScope.Subtree;
                searcher.Filter = string.Format("(distinguishedName={0})", EscapeLdapFilterValue(DistinguishedName));
                IEnumerable<SearchResult> response = SafeFindAll(searcher);
                // Building the HashSet enumerates SafeFindAll completely, which disposes the
                // result collection. Each search result adds all of its memberOf values, and a
                // result with no memberOf adds none.
                HashSet<string> usersGroupsSet = new HashSet<string>(response.SelectMany((a) => { return a.Properties.Contains("memberOf") ? a.Properties["memberOf"].Cast<string>() : Enumerable.Empty<string>(); }));

                IEnumerable<string> authorisedGroups = this.AuthorizedGroups.Select((a) => { return a.GroupName; });
                // Intersect streams the first sequence and builds a set from the second, so only
                // which side is hashed changes here. The boolean outcome is the same either way.
                if (AuthorizedGroups.Count > usersGroupsSet.Count)
                {
                    authorized = authorisedGroups.Intersect(usersGroupsSet).Any();
                }
                else
                {
                    authorized = usersGroupsSet.Intersect(authorisedGroups).Any();
                }

            }

            return authorized;
        }

        /// <summary>
        /// Converts a DirectoryEntry to a valid DirectoryEntryDto
        /// </summary>
        /// <param name="userEntry">The user being converted from a directory entry</param>
        /// <returns>The converted DirectoryEntryDto</returns>
        public DirectoryEntryDto ConvertToEntryDto(DirectoryEntry userEntry)
        {
            DirectoryEntryDto entryDto;

            Guid guid = userEntry.Guid;
            // DirectoryEntry.Properties[...].Value returns null for an absent attribute, so these
            // "as" casts yield null fields instead of throwing. This differs from the SearchResult
            // overload.
            string email = userEntry.Properties[EmailField].Value as string;
            byte[] sidProperty = userEntry.Properties["objectSid"].Value as byte[];
            string sid;
            string ntAccountName = GetNTAccountName(sidProperty, out sid);
            string samAccountName = userEntry.Properties["sAMAccountName"].Value as string;
            string userPrincipalName = userEntry.Properties["userPrincipalName"].Value as string;
            string displayName = userEntry.Properties["displayName"].Value as string;
            entryDto = new DirectoryEntryDto()
            {
                Sid = sid,
                Guid = guid,
                Email = email,
                DisplayName = displayName,
                NTAccountName = ntAccountName,
                SamAccountName = samAccountName,
                UserPrincipalName = userPrincipalName
            };
            return entryDto;
        }

        /// <summary>
        /// Converts a SearchResult to a valid DirectoryEntryDto
        /// </summary>
        public DirectoryEntryDto ConvertToEntryDto(SearchResult result)
        {
            try
            {
                // Indexing [0] on a missing attribute throws, and the catch below turns that into
                // a null result. A user lacking objectGUID, objectSID or sAMAccountName therefore
                // yields null, and callers treat that the same as "not found". Missing mail,
                // displayName or userPrincipalName give null fields.
                Guid guid = new Guid(result.Properties["objectGUID"][0] as byte[]);
                string sidString;
                byte[] sidProperty = result.Properties["objectSID"][0] as byte[];
                string email = GetProperty<string>(result, "mail");
                string displayName = GetProperty<string>(result, "displayName");
                string ntAccountName = GetNTAccountName(sidProperty, out sidString);
                string samAccountName = result.Properties["sAMAccountName"][0] as string;
                string userPrincipalName = GetProperty<string>(result, "userPrincipalName");

                return new DirectoryEntryDto()
                {
                    Sid = sidString,
                    Guid = guid,
                    Email = email,
                    DisplayName = displayName,
                    NTAccountName = ntAccountName,
                    SamAccountName = samAccountName,
                    UserPrincipalName = userPrincipalName
                };
            }
            catch (Exception ex)
            {
                _log.Error("Could not convert DirectorySearchResult to entryDto. Error was:");
                _log.Error(ex);
            }

            // Reached only after a conversion failure has been logged. A null result means "no
            // entry".
            return null;
        }

        /// <summary>
        /// Converts a UserPrincipal object into a DirectoryEntryDto
        /// </summary>
        public DirectoryEntryDto ConvertToEntryDto(UserPrincipal userPrincipal)
        {
            if (userPrincipal != null)
            {
                try
                {
                    // An untranslatable SID gives an empty NT account name; it does not fail the
                    // conversion.
                    string ntAccountName = GetNTAccountName(userPrincipal.Sid);

                    return new DirectoryEntryDto()
                    {
                        Sid = userPrincipal.Sid.ToString(),
                        Guid = userPrincipal.Guid.HasValue ? userPrincipal.Guid.Value : Guid.Empty,
                        Email = userPrincipal.EmailAddress,
                        DisplayName = userPrincipal.DisplayName,
                        NTAccountName = ntAccountName,
                        SamAccountName = userPrincipal.SamAccountName,
                        UserPrincipalName = userPrincipal.UserPrincipalName
                    };
                }
                catch (Exception ex)
                {
                    _log.Error("Could not convert userPrincipal to entryDto. Error  was:");
                    _log.Error(ex);
                }
            }

            return null;
        }
        #endregion

        #region - Utility methods -

        /// <summary>
        /// Resolves the nt account name given the sid bytes.
        /// </summary>
        /// <param name="sidBytes">The bytes for the sid object.</param>
        /// <param name="sidString">A string buffer that will be filled in with the sid text representation.</param>
        /// <returns>Returns the nt account name in the domain\user format.</returns>
        public string GetNTAccountName(byte[] sidBytes, out string sidString)
        {
            string result = string.Empty;
            sidString = string.Empty;

            try
            {
                // The SID is built from the raw objectSid bytes starting at offset 0. sidString is
                // assigned before Translate, so a SID that cannot be mapped to an account still
                // returns its text form with an empty account name.
                var sid = new SecurityIdentifier(sidBytes, 0);
                sidString = sid.ToString();

                // Translate throws IdentityNotMappedException when the SID has no account, and the
                // catch turns that into an empty string.
                var account = (NTAccount)sid.Translate(typeof(NTAccount));
                result = account.ToString();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// Resolves the Netbios Account Name given security identifier of user.
        /// </summary>
        /// <param name="userSid">Windows SID of the User.</param>
        /// <returns>Returns the (NetBios) Account Name in Domain\User format or an empty string if the SID cannot be translated.</returns>
        public string GetNTAccountName(SecurityIdentifier userSid)
        {
            string result = string.Empty;
            try
            {
                var account = (NTAccount)userSid.Translate(typeof(NTAccount));
                result = account.ToString();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// Converts a Guid into string equivalent of hex characters.
        /// </summary>
        /// <param name="guid">The Globally Unique Identifier for an active directory security principle</param>
        /// <returns>A string of escaped hex byte values usable in an LDAP search</returns>
        private string ToLdapByteString(Guid guid)
        {
            StringBuilder hexString = new StringBuilder();
            byte[] bytes = guid.ToByteArray();
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each GUID byte becomes a backslash plus two uppercase hex digits, so the 16
                // bytes of ToByteArray give a 48-character string. For example, byte 0x0A becomes
                // "\0A". ToByteArray's byte order is the order the directory uses to store
                // objectGUID as binary, which is why the bytes are emitted as they are rather than
                // from the GUID's text form.
                hexString.Append(string.Format(@"\{0}", bytes[i].ToString("X2")));
            }
            return hexString.ToString();
        }

        /// <summary>
        /// A method to retrieve all search results from active directory
        /// </summary>
        /// <param name="searcher">The DirectorySearcher from which to search the directory</param>
        /// <returns>The search results, disposing of the result collection once enumerated</returns>
        public static IEnumerable<SearchResult> SafeFindAll(DirectorySearcher searcher)
        {
            // Because of yield, the SearchResultCollection is disposed only when enumeration
            // finishes or the enumerator is disposed. Callers must fully enumerate the results, or
            // dispose the enumerator, to release it.
            using (SearchResultCollection src = searcher.FindAll())
            {
                foreach (SearchResult sr in src)
                {
                    yield return sr;
                }
            }
        }

        /// <summary>
        /// Allows for easier access to Active directory search results
        /// </summary>
        /// <typeparam name="T">Object type to return</typeparam>
        /// <param name="result">Search result to inspect for the given property</param>
        /// <param name="property">The property to inspect</param>
        /// <returns>Object of type T found from the search results for the given property</returns>
        public static T GetProperty<T>(SearchResult result, string property) where T : class
        {
            // The Contains check returns null for an absent property instead of throwing on [0].
            // Only the first value is returned, so a multi-valued attribute contributes one entry.
            if (!result.Properties.Contains(property)) return null;
            return result.Properties[property][0] as T;
        }

        #endregion
    }
}
