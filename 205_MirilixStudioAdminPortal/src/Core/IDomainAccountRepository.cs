namespace Mirilix.Studio.AdminPortal.Core
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Studio.AdminPortal.Models;
    using Mirilix.Studio.Data.Authentication;

    /// <summary>
    /// A system that provides access to a persistence solution for domain directory entities
    /// </summary>
    public interface IDomainAccountRepository
    {
        /// <summary>
        /// Returns true if the specified user is in the admin group in LDAP/ActiveDirectory
        /// </summary>
        /// <param name="username">Username of the user to check (username being the user part of user@domain)</param>
        bool IsAdmin(String username);

        /// <summary>
        /// Validates a group distinguished name by confirming that the group exists and can be
        /// found in LDAP/ActiveDirectory.
        /// </summary>
        bool IsValidGroup(String groupDistinguishedName);

        /// <summary>
        /// Returns true if the integration has been configured and is ready to use
        /// </summary>
        bool IntegrationConfigured();

        /// <summary>
        /// Gets the id of the active configuration
        /// </summary>
        int GetActiveConfiguration();

        /// <summary>
        /// Gets the configured key name of the DisplayName attribute from LDAP/ActiveDirectory
        /// </summary>
        string GetDisplayNameField();
        
        /// <summary>
        /// Gets the configured key name of the email attribute from LDAP/ActiveDirectory
        /// </summary>
        string GetEmailField();

        /// <summary>
        /// Maps a Studio user to a domain user using data from LDAP/ActiveDirectory
        /// </summary>
        void CreateDomainUserMapping(int userId, DomainUserDto userEntryDto);

        /// <summary>
        /// Maps a Studio user to a domain user using data from LDAP/ActiveDirectory
        /// </summary>
        [Obsolete("This method is only used from the obsolete DirectorController's MapUser method")]
        void CreateDomainUserMapping(int userId, DirectoryEntryDto userEntryDto);

        /// <summary>
        /// Saves metrics generated from a batch processing run of mapping users
        /// </summary>
        void SaveMappingResults(int unmappedStudioCount, int mappedCount, int unmappedDomainCount, DateTime created);

        /// <summary>
        /// Searches LDAP/ActiveDirectory for a user that has the specified email address, returning
        /// a DirectoryEntryDto if found.
        /// </summary>
        /// <param name="userEmail">The email address that should be associated with a user in LDAP/ActiveDirectory</param>
        DirectoryEntryDto FindUserByEmail(string userEmail);

        /// <summary>
        /// Finds groups that are similar to the provided query, returning a list containing
        /// the groups
        /// </summary>
        /// <param name="query">The group to search for</param>
        List<DomainGroupDto> FindMatchingGroups(string query);

        /// <summary>
        /// Returns configured groups from LDAP/ActiveDirectory
        /// </summary>
        /// <param name="searchLimit">The maximum number of groups to return once found</param>
        List<DomainGroupDto> GetGroups(int searchLimit);

        /// <summary>
        /// Finds users in LDAP/ActiveDirectory that best match the provided query
        /// </summary>
        /// <param name="query">The user to search for</param>
        ResultPage<DirectoryEntryDto> FindMatchingUsers(string query);

        /// <summary>
        /// Gets a paged list of users from LDAP/ActiveDirectory that have record.
        /// </summary>
        ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsersByPage(int pageNumber = 1, int pageSize = 20, string propertyToSortBy = "DisplayName", Boolean sortAscending = true);

        /// <summary>
        /// Gets a paged list of users from LDAP/ActiveDirectory
        /// </summary>
        ResultPage<DirectoryEntryDto> GetAuthorizedDomainUsersByOffset(int offset, int pageSize = 20, string propertyToSortBy = "DisplayName", Boolean sortAscending = true, bool getNextPage = true);
    }
}
