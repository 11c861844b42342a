namespace Mirilix.Studio.AdminPortal.Core
{
    using Mirilix.Studio.Data.EntityModel;
    using System;
    using System.Collections.Generic;
    using Mirilix.Studio.Data.Authentication;

    /// <summary>
    /// A system that provides access to a persistence solution for Studio accounts
    /// </summary>
    public interface IStudioAccountRepository
    {
        /// <summary>
        /// Returns true if the specified user is an admin in Studio
        /// </summary>
        /// <param name="username">Email address of the user to check</param>
        bool IsAdmin(String username);

        /// <summary>
        /// Returns true if the specified user is not a guest and not mapped
        /// </summary>
        /// <param name="userId">Primary key of user to confirm mappability of</param>
        bool IsUserMappable(Int32 userId);

        /// <summary>
        /// Returns true if the specified user is not a guest and not mapped
        /// </summary>
        /// <param name="email">Email of user to confirm mappability of</param>
        bool IsUserMappable(String email);

        /// <summary>
        /// Returns a value indicating whether a Guid is mapped to a Studio user
        /// </summary>
        /// <param name="domainGuid">The value to query against</param>
        bool IsUserGuidMapped(Guid domainGuid);

        /// <summary>
        /// Counts the total number of active users in Studio that have an associated GUID (they are mapped)
        /// </summary>
        Int32 CountMappedUsers();

        /// <summary>
        /// Gets the Studio user from a keyed email lookup
        /// </summary>
        /// <param name="email">The email of the user to find</param>
        int GetUserIdFromEmail(String email);

        /// <summary>
        /// Create a new Studio user. No mapping is performed
        /// </summary>
        /// <param name="userEmail">Email address of user to create</param>
        /// <param name="displayName">User's name. Typically full name concatenated of first and last names</param>
        /// <param name="clientIP">The IP address of the client that triggered the account creation</param>
        /// <param name="languange">Language of user</param>
        /// <param name="userAgent">User's browser agent, if any</param>
        int CreateNewStudioUser(String userEmail, string displayName, string clientIP, String languange, String userAgent);

        /// <summary>
        /// Generates a new (random) Studio user access token.
        /// </summary>
        String GenerateNewUserToken();

        /// <summary>
        /// Batch creates users in Studio
        /// </summary>
        /// <param name="users">Keyed by email address; The list to create or update</param>
        void BatchCreateUsers(ref Dictionary<String, User> users);

        /// <summary>
        /// Maps users to a domain user
        /// </summary>
        void BatchMapUsers(IEnumerable<ActiveDirectoryUser> adUsers);

        /// <summary>
        /// Unmaps the user from the specified GUID.
        /// </summary>
        bool UnmapUser(Guid userGuid);

        /// <summary>
        /// Replaces existing mappings to match the system provided collection
        /// </summary>
        void BatchRemapUsers(IEnumerable<MappedUser> adUsers);

        /// <summary>
        /// Batch updates several users for an email change
        /// </summary>
        /// <param name="adUsers"></param>
        void BatchValidateEmails(IEnumerable<ActiveDirectoryUser> adUsers);

        /// <summary>
        /// Batch enables or disables project notifications for several users in Studio
        /// </summary>
        /// <param name="adUsers">The users to update</param>
        void ConfigureNotifications(IEnumerable<ActiveDirectoryUser> adUsers);

        /// <summary>
        /// Determines what guids in the provided list have not already been mapped to a user,
        /// discarding those that are not mapped.
        /// </summary>
        /// <param name="domainGuids">The set of guids to check</param>
        void FilterOutMappedGuids(HashSet<Guid> domainGuids);

        /// <summary>
        /// Gets the system configured default permissions to associate with new users
        /// </summary>
        /// <param name="userType">The type of user these defaults should be applied to</param>
        DefaultUserPermissions GetDefaultPermissions(UserType userType);

        /// <summary>
        /// Gets a user from Studio with matching email
        /// </summary>
        /// <param name="email">The email of the user to find</param>
        User GetUserFromEmail(string email);

        /// <summary>
        /// Gets the set of user guids that have records containing the specified set of user guids, mapping them to their user in Studio
        /// </summary>
        Dictionary<Guid, int> GetMappedGuids();

        /// <summary>
        /// Gets all records that are considered unmapped
        /// </summary>
        IEnumerable<User> GetAllUnmappedUsers(bool sortAscending);

        /// <summary>
        /// Gets a list of unmapped Studio users ordered by the smallest edit distance for provided email
        /// </summary>
        IEnumerable<User> GetUnmappedStudioUsersByEmail(String email, bool sortAscending);

        /// <summary>
        /// Gets a list of users with an associated guid that are in the provided set of user guids
        /// </summary>
        List<MappedUser> GetMappedUsersByGuid(List<Guid> userGuids);

        /// <summary>
        /// Gets the mapped Studio user with the specified domain account user guid
        /// </summary>
        MappedUser GetMappedUserFromGuid(Guid userGuid);

        /// <summary>
        /// Gets a paged list of mapped users
        /// </summary>
        ResultPage<MappedUser> GetMappedUsersByPage(int pageNumber = 1, int pageSize = 20, bool sortAscending = true);

        /// <summary>
        /// Gets a page of all users that exist in Studio
        /// </summary>
        ResultPage<User> GetAllStudioUsersByPage(int pageNumber = 1, int pageSize = 20, bool sortAscending = true);

        /// <summary>
        /// Gets a paged list of all unmapped users that exist in Studio
        /// </summary>
        ResultPage<User> GetUnmappedStudioUsersByPage(int pageNumber = 1, int pageSize = 20, bool sortAscending = true);
    }
}
