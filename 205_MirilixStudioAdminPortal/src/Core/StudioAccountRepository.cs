using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Mirilix.Studio.Data;
using System.Transactions;

namespace Mirilix.Studio.AdminPortal.Core
{
    /// <summary>
    /// Proxy class to encapsulate StudioDbContext calls into reusable methods for the controllers. 
    /// Makes it easier to modify existing and utilize new Studio accounts. 
    /// </summary>
    public class StudioAccountRepository : IStudioAccountRepository
    {
        #region Properties

        private StudioDbContext m_oDbContext;

        public IAccountCreator AccountCreator 
        {
            get 
            {
                // A default AccountCreator is created on first use unless one was assigned
                // beforehand.
                if (m_oAccountCreator == null)
                    m_oAccountCreator = new AccountCreator();
                return m_oAccountCreator;
            } 
            set 
            {
                m_oAccountCreator = value;
            } 
        }

        private IAccountCreator m_oAccountCreator;

        public StudioDbContext DbContext
        {
            get
            {
                // The context is created lazily and kept for the life of this repository. Every
                // method here shares it, so tracked entities persist between calls.
                if (m_oDbContext == null)
                    m_oDbContext = StudioUtilities.CreateStudioDbContext();
                return m_oDbContext;
            }
            set
            {
                m_oDbContext = value;
            }
        }

        private int m_iActiveConfig = -1;

        public int ActiveDomainConfiguration
        {
            get
            {
                // -1 marks "not yet read". The global setting is read once per repository instance
                // and then cached.
                if(m_iActiveConfig == -1)
                {
                    m_iActiveConfig = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
                }

                return m_iActiveConfig;
            }
            set
            {
                m_iActiveConfig = value;
            }
        }

        #endregion

        #region Public

        public bool IsAdmin(string username)
        {
            bool isAdmin = false;

            var studioUser = DbContext.Users.FirstOrDefault(u => u.Email == username);
            if (studioUser != null)
            {
                // The role name is matched exactly, and unknown users are reported as non-admin.
                isAdmin = studioUser.UserRoles.FirstOrDefault(ur => ur.Role.RoleName == "Administrator") != null;
            }

            return isAdmin;
        }

        public string GenerateNewUserToken()
        {
            string userToken = StudioUtilities.GenerateUniqueUserToken(DbContext);
            return userToken;
        }

        public void ConfigureNotifications(IEnumerable<ActiveDirectoryUser> adUsers)
        {
            foreach(var user in adUsers)
            {
                // A new controller is created on the shared context for each user. It adds one
                // daily combined report rule sent by "email" for each directory user.
                var controller = new NotificationRuleController(DbContext);
                controller.Add(user.UserID, typeof(DailyCombinedReport).Name, "email");
            }
        }

        // Create studio users from the given domain users
        // Map the new studio user guids to the domain guids.
        public void BatchCreateUsers(ref Dictionary<string, User> users)
        {
                // The existence check and the insert share one transaction scope.
                using (TransactionScope writeScope = StudioUtilities.CreateTransactionScope())
                {
                // Pass the dictionary first, so users that already exist are excluded from the
                // insert by e-mail.
                var existingUsers = CheckForExistingUsers(users); // save out the users that already exist
                var newUsers = users.Where(user => !existingUsers.ContainsKey(user.Value.Email))
                                          .Select(user => user.Value).ToList(); // get the new users

                // After this line the caller's dictionary holds only the users that already
                // existed, keyed by e-mail. The newly inserted users are no longer reachable
                // through it.
                users = existingUsers; // switch out the ref to the existing users list

                // Skips SaveChanges when every user already exists.
                if(newUsers.Count > 0) // Only bother saving if there are new users
                {
                    DbContext.Users.AddRange(newUsers);
                    DbContext.SaveChanges();
                }

                // Without Complete, disposing the scope rolls back the insert.
                writeScope.Complete();
            }
        }


        public void BatchMapUsers(IEnumerable<ActiveDirectoryUser> adUsers)
        {
            using (TransactionScope writeScope = StudioUtilities.CreateTransactionScope())
            {
                DbContext.ActiveDirectoryUsers.AddRange(adUsers);
                DbContext.SaveChanges();
                writeScope.Complete();
            }
        }

        public void BatchValidateEmails(IEnumerable<ActiveDirectoryUser> adUsers)
        {
            using (TransactionScope writeScope = StudioUtilities.CreateTransactionScope())
            {
                foreach (var adUser in adUsers)
                {
                    // Uses the loaded navigation property when it is available. Otherwise the
                    // studio user is looked up by UserID, and users that are not found are
                    // skipped.
                    if (adUser.User != null)
                    {
                        adUser.User.EmailValidated = 1;
                    }
                    else
                    {
                        var studioUser = DbContext.Users.FirstOrDefault(u => u.UserID == adUser.UserID);
                        if (studioUser != null)
                            studioUser.EmailValidated = 1;
                    }
                }
                // All flag changes are saved in one SaveChanges call inside the scope.
                DbContext.SaveChanges();
                writeScope.Complete();
            }
        }

        public int CountMappedUsers()
        {
            return DbContext.ActiveDirectoryUsers.Count();
        }

        // Completely remove a domain user from a studio user.
        public bool UnmapUser(Guid userGuid)
        {
            bool removedMapping = false;

            using (TransactionScope writeScope = StudioUtilities.CreateTransactionScope())
            {
                var userToUnmap = DbContext.ActiveDirectoryUsers.FirstOrDefault(adu => adu.UserGuid == userGuid);
                // This is true only when the AuthenticationMode configuration row holds the
                // ActiveDirectory enum name. In that mode the last-administrator check is skipped.
                bool isADEnabled = DbContext.Configurations.Any(c => c.Name == "AuthenticationMode" && c.Value == (AuthenticationModeEnu.ActiveDirectoryCredentialsOnly).ToString());

                // If we are in AD Only mode, then we don't have to worry about this last user being an admin and locking us out
                if (userToUnmap != null && (isADEnabled || CanUnmapUser(userToUnmap)))
                {
                    // Mapped users lose their validated e-mail flag when the mapping is removed.
                    // This change is saved together with the removal.
                    userToUnmap.User.EmailValidated = 0;
                    DbContext.ActiveDirectoryUsers.Remove(userToUnmap);
                    DbContext.SaveChanges();
                    removedMapping = true;
                }
                // The scope is completed even when nothing was removed, so a false return means
                // "not found or blocked", not an error.
                writeScope.Complete();
            }

            return removedMapping;
        }

        // Check to see if the user about to be unmapped is an admin and if that's true, check to see if there are 
        // any other admins before allowing the unmap. If it's not true, let the unmap through
        private bool CanUnmapUser(ActiveDirectoryUser userToUnmap)
        {
            bool canUnmap = true;
            // Unmapping a non-administrator is always allowed.
            if (userToUnmap.User.UserRoles.Any(role => role.Role.RoleName == "Administrator"))
            {
                canUnmap = false;
                // The admin rows are fetched into memory with ToList so that Remove can drop the
                // user being unmapped by reference. This relies on the context returning the same
                // tracked instance as userToUnmap.
                var adUsers = DbContext.ActiveDirectoryUsers.Where(mappedUser => mappedUser.User.UserRoles.Any(role => role.Role.RoleName == "Administrator")).ToList(); // actually fetches the rows, else .Count() will give erroneous results
                adUsers.Remove(userToUnmap);

                // Unmapping is allowed only if at least one other mapped administrator remains.
                // Administrators who have no directory mapping are not counted.
                canUnmap = adUsers.Any();
            }

            return canUnmap;
        }

        // Map an existing AD user to an existing studio user.
        // Set their info accordingly
        public void BatchRemapUsers(IEnumerable<MappedUser> newMappings)
        {
            using (TransactionScope writeScope = StudioUtilities.CreateTransactionScope())
            {
                foreach (var mapping in newMappings)
                {
                    // Get the current AD user who is mapped to this studio user.
                    // Also, get the studio user whose email is the domain user's research result email.
                    var adUser = DbContext.ActiveDirectoryUsers.FirstOrDefault(adu => adu.UserGuid == mapping.UserGuid);
                    // Mappings whose directory GUID or e-mail finds no row are skipped without
                    // notice.
                    if (adUser != null)
                    {
                        var studioUser = DbContext.Users.FirstOrDefault(su => su.Email == mapping.UserEmail);
                        if (studioUser != null)
                        {
                            // Set the AD user to point to the new studio user
                            // and update its properties
                            adUser.User = studioUser;
                            adUser.User.EmailValidated = 1;
                            adUser.UserID = studioUser.UserID;
                            adUser.DisplayName = mapping.DisplayName;
                            adUser.DomainEmail = mapping.DomainEmail;
                            adUser.NTAccountName = mapping.NTAccountName;
                            adUser.SamAccountName = mapping.SamAccountName;
                            adUser.UserPrincipalName = mapping.UserPrincipalName;
                        }
                    }
                }
                // A single SaveChanges inside the scope writes all the remappings together, or
                // none if it throws.
                DbContext.SaveChanges();
                writeScope.Complete();
            }
        }

        public int GetUserIdFromEmail(string email)
        {
            var users = DbContext.Users.Where(studioUser => studioUser.Email == email)
                                        .Select(studioUser => studioUser.UserID);
            // Returns 0 when no user has this e-mail.
            return users.FirstOrDefault();
        }

        public User GetUserFromEmail(string email)
        {
            var users = DbContext.Users.Where(studioUser => studioUser.Email == email);
            return users.FirstOrDefault();
        }

        // Returns all studio users that are not mapped to a domain user
        public IEnumerable<User> GetAllUnmappedUsers(bool sortAscending)
        {
            // Get the mapped users and select out only the studio users
            var mappedUsers = DbContext.Users.Join(DbContext.ActiveDirectoryUsers, studioUser => studioUser.UserID, adUser => adUser.UserID,
                (studioUser, adUser) => studioUser);

            // Select out all studio users
            var users = DbContext.Users.Select(studioUser => studioUser);

            // Order by email subtracting mapped users
            IOrderedQueryable<User> userQuery;
            if (sortAscending)
                userQuery = users.Except(mappedUsers).OrderBy(u => u.Email);
            else
                userQuery = users.Except(mappedUsers).OrderByDescending(u => u.Email);

            return userQuery.ToList();
        }

        // Returns all studio users in the system organized by page
        public ResultPage<User> GetAllStudioUsersByPage(int pageNumber, int pageSize, bool sortAscending)
        {
            var users = DbContext.Users;
            // Paged by UserID, unlike the unmapped lists, which are ordered by e-mail.
            var unorderedQuery = sortAscending ? users.OrderBy(u => u.UserID) : users.OrderByDescending(u => u.UserID);

            int totalCount;
            var orderedQuery = AddPagingConstraintsToQuery(unorderedQuery, pageNumber, pageSize, out totalCount);
            return new ResultPage<User>(totalCount, orderedQuery);
        }

        // Returns all studio users that are not mapped to a domain user organized by page
        public ResultPage<User> GetUnmappedStudioUsersByPage(int pageNumber, int pageSize, bool sortAscending)
        {
            // The same clamp is repeated in AddPagingConstraintsToQuery.
            if (pageNumber < 0) pageNumber = 0;
            // Get the mapped users and select out only the studio users
            var mappedUsers = DbContext.Users.Join(DbContext.ActiveDirectoryUsers, studioUser => studioUser.UserID, adUser => adUser.UserID,
                (studioUser, adUser) => studioUser);

            // Select out all studio users
            var users = DbContext.Users.Select(studioUser => studioUser);

            // Order by email subtracting mapped users
            IOrderedQueryable<User> userQuery;
            if (sortAscending)
                userQuery = users.Except(mappedUsers).OrderBy(u => u.Email);
            else
                userQuery = users.Except(mappedUsers).OrderByDescending(u => u.Email);

            int totalCount;
            var pageQuery = AddPagingConstraintsToQuery(userQuery, pageNumber, pageSize, out totalCount);
            return new ResultPage<User>(totalCount, pageQuery);
        }

        // Returns all studio users that are not mapped to a domain user filtered by an email search attribute
        public IEnumerable<User> GetUnmappedStudioUsersByEmail(string email, bool sortAscending)
        {
            // Get the mapped users and select out only the studio users
            var mappedUsers = DbContext.Users.Join(DbContext.ActiveDirectoryUsers, studioUser => studioUser.UserID, adUser => adUser.UserID,
                (studioUser, adUser) => studioUser);

            // Select out all studio users
            var users = DbContext.Users.Where(studioUser => studioUser.Email.Contains(email));

            // Order by email subtracting mapped users
            var userQuery = users.Except(mappedUsers);

            IOrderedQueryable<User> sortQuery;
            if (sortAscending)
                sortQuery = userQuery.OrderBy(u => u.Email);
            else
                sortQuery = userQuery.OrderByDescending(u => u.Email);

            // This is returned as a deferred query, not a list. It runs against the context each
            // time it is enumerated.
            return sortQuery;
        }

        // Create a new studio account - no AD user involved, but account verification is on. 
        // It returns a user ID for possible further work with new user (creating LDAP user immediately after, for ex.)
        // We do not mail the email verification link to a new user yet, as we are going to create a domain user (and specify his email) in the next step 
        public int CreateNewStudioUser(string userEmail, string displayName, string clientIP, string language, string userAgent)
        {
            // The final argument, true, requests account verification. The returned ID allows a
            // domain user to be created next.
            var createdUserId = AccountCreator.CreateAccount(userEmail, displayName, clientIP, language, userAgent, true);
            return createdUserId;
        }

        // Returns all studio users that are mapped to a domain user organized by page
        public ResultPage<MappedUser> GetMappedUsersByPage(int pageNumber, int pageSize, bool sortAscending)
        {
            int activeConfigID = ActiveDomainConfiguration;
            var users = DbContext.ActiveDirectoryUsers.Join(DbContext.Users, adUser => adUser.UserID, studioUser => studioUser.UserID,
                (adUser, studioUser) => new {adUser, studioUser});
            // Only mappings under the active domain configuration are listed. The other lookups by
            // GUID ignore ConfigID.
            var usersQuery = users.Where(h => h.adUser.ConfigID == activeConfigID)
                                  .Select(h => new MappedUser
                                  {
                                      UserID = h.studioUser.UserID,
                                      UserGuid = h.adUser.UserGuid,
                                      UserEmail = h.studioUser.Email,
                                      DisplayName = h.adUser.DisplayName,
                                      DomainEmail = h.adUser.DomainEmail,
                                      NTAccountName = h.adUser.NTAccountName,
                                      SamAccountName = h.adUser.SamAccountName,
                                      UserPrincipalName = h.adUser.UserPrincipalName,
                                  });

            var orderedQuery = sortAscending ? usersQuery.OrderBy(mu => mu.UserEmail) : usersQuery.OrderByDescending(mu => mu.UserEmail);
            int totalCount;
            var pageQuery = AddPagingConstraintsToQuery(orderedQuery, pageNumber, pageSize, out totalCount);

            return new ResultPage<MappedUser>(totalCount, pageQuery);
        }

        public List<MappedUser> GetMappedUsersByGuid(List<Guid> userGuids)
        {
            var users = DbContext.ActiveDirectoryUsers.Join(DbContext.Users, adUser => adUser.UserID, studioUser => studioUser.UserID,
                (adUser, studioUser) => new MappedUser
                {
                    UserID = studioUser.UserID,
                    UserGuid = adUser.UserGuid,
                    UserEmail = studioUser.Email,
                    DisplayName = adUser.DisplayName,
                    DomainEmail = adUser.DomainEmail,
                    NTAccountName = adUser.NTAccountName,
                    SamAccountName = adUser.SamAccountName,
                    UserPrincipalName = adUser.UserPrincipalName
                });
            // The GUID list is translated into an IN clause, so an empty list returns no rows.
            var mappedUsers = users.Where(mu => userGuids.Contains(mu.UserGuid));

            return mappedUsers.ToList();
        }

        public MappedUser GetMappedUserFromGuid(Guid userGuid)
        {
            var users = DbContext.ActiveDirectoryUsers.Join(DbContext.Users, adUser => adUser.UserID, studioUser => studioUser.UserID,
                (adUser, studioUser) => new MappedUser
                {
                    UserID = studioUser.UserID,
                    UserGuid = adUser.UserGuid,
                    UserEmail = studioUser.Email,
                    DisplayName = adUser.DisplayName,
                    DomainEmail = adUser.DomainEmail,
                    NTAccountName = adUser.NTAccountName,
                    SamAccountName = adUser.SamAccountName,
                    UserPrincipalName = adUser.UserPrincipalName
                });
            var mappedUser = users.Where(mu => mu.UserGuid == userGuid).FirstOrDefault();

            return mappedUser;
        }

        public Dictionary<Guid, int> GetMappedGuids()
        {
            var mappedGuids = DbContext.ActiveDirectoryUsers
                                .ToDictionary(aduser => aduser.UserGuid, aduser => aduser.UserID);

            return mappedGuids;
        }

        public void FilterOutMappedGuids(HashSet<Guid> domainGuids)
        {
            // Only the GUIDs that were passed in are queried. The caller's set is then trimmed in
            // place.
            HashSet<Guid> mappedGuids = new HashSet<Guid>(
                from adUser in DbContext.ActiveDirectoryUsers
                where domainGuids.Contains(adUser.UserGuid)
                select adUser.UserGuid);

            domainGuids.RemoveWhere(dg => mappedGuids.Contains(dg));
        }

        public bool IsUserMappable(int userId)
        {
            var usersById = from studioUser in DbContext.Users
                             where studioUser.UserID == userId
                             select studioUser.UserID;

            var mappedUsers =  from adUser in DbContext.ActiveDirectoryUsers
                                where adUser.User.UserID == userId
                                select adUser.UserGuid;

            // Mappable means the user exists and no directory user is linked to it yet.
            return usersById.Any() && !mappedUsers.Any();
        }

        public bool IsUserMappable(string email)
        {
            var usersById = from studioUser in DbContext.Users
                            where studioUser.Email == email
                             select studioUser.UserID;

            var mappedUsers = from adUser in DbContext.ActiveDirectoryUsers
                               where adUser.User.Email == email
                               select adUser.UserGuid;

            // Same as the ID overload, but keyed by exact e-mail.
            return usersById.Any() && !mappedUsers.Any();
        }

        public bool IsUserGuidMapped(Guid domainGuid)
        {
            var domainUsers = from adUser in DbContext.ActiveDirectoryUsers
                              where adUser.UserGuid == domainGuid
                                select adUser.UserGuid;

            return domainUsers.Any();
        }

        public DefaultUserPermissions GetDefaultPermissions(UserType userType)
        {
            string userTypeString = userType.ToString();
            // Only the wildcard "*" domain row is consulted. Returns null if no row exists for
            // this type.
            return DbContext.DefaultUserPermissions
                        .FirstOrDefault(perm => perm.Domain == "*" && perm.UserType == userTypeString);
        }

        #endregion

        #region Private
        
        /// <summary>
        /// Performs the paging work for queries that are ordered and have a page number and size attribute.
        /// </summary>
        /// <typeparam name="TObject">The type of the object being paged</typeparam>
        /// <param name="query">The ordered query being performed</param>
        /// <param name="pageNumber">The page number being requested</param>
        /// <param name="pageSize">The size of each page</param>
        /// <param name="totalCount">The total number of elements in the query (if there weren't any page restrictions</param>
        /// <returns>Paged query result</returns>
        private IOrderedQueryable<TObject> AddPagingConstraintsToQuery<TObject>(IOrderedQueryable<TObject> query, int pageNumber, int pageSize, out int totalCount)
        {
            // A negative page number is treated as the first page. pageSize is not checked, so a
            // zero page size always takes nothing.
            if (pageNumber < 0) pageNumber = 0;
            // Counts the whole ordered query before paging, so totalCount is the unpaged total.
            // This costs a separate database round trip from the page query.
            totalCount = query.Count();
            int amountToSkip = pageNumber * pageSize;
            int itemsLeft = totalCount - amountToSkip;
            // Clamps the page length to what is left after skipping. Example: 23 rows, page size
            // 10, page 2 skips 20 and takes 3; page 3 skips 30, leaves -7 and takes 0.
            int take = itemsLeft > pageSize ? pageSize : itemsLeft > 0 ? itemsLeft : 0; // if items left are greater than pageSize, use that, when pageSize is greater than. Else, there are no items left
            // Skip and Take return a plain IQueryable, so the cast is what keeps the
            // IOrderedQueryable signature. Callers get a deferred query that runs only when it is
            // enumerated.
            return (IOrderedQueryable<TObject>)query.Skip(amountToSkip).Take(take); 
        }

        // Checks all usernames for existing users, and returns a list of those users separate from those not existing
        private Dictionary<string, User> CheckForExistingUsers(Dictionary<string, User> users)
        {
            // Get all the usernames that we are working with straight from the users list
            var userEmails = users.Select(user => user.Value.Email);

            // This creates a dictionary keyed by the unique index
            var existingUsers = DbContext.Users.Where(user => userEmails.Contains(user.Email))
                                   .ToDictionary((user) => user.Email, user => user);
            return existingUsers;
        }

        #endregion
    }
}
