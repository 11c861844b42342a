using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using System.Security.Principal;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// Provides methods to map a studio account to an on premise windows account.
    /// </summary>
    public class AccountMapper : IAccountMapper
    {
        #region Private Variables

        private IWindowsIdentityResolver _identityResolver;
        private string _emailField;

        #endregion Private Variables

        #region Properties

        /// <summary>
        /// The windows identity resolver to use to look up all account information from an on premise active directory.
        /// </summary>
        public IWindowsIdentityResolver WindowsIdentityResolver
        {
            get
            {
                // Created lazily so a test or caller can assign its own resolver first; once read,
                // the default instance is kept.
                if (_identityResolver == null)
                {
                    _identityResolver = new WindowsIdentityResolver();
                }
                return _identityResolver;
            }
            set { _identityResolver = value; }
        }

        /// <summary>
        /// The field used to lookup the user email on the active directory.
        /// </summary>
        public string EmailField
        {
            get
            {
                // An empty or null assignment falls back to "mail", so this property never returns
                // an empty field name.
                if (string.IsNullOrEmpty(_emailField))
                {
                    _emailField = "mail";
                }
                return _emailField;
            }
            set { this._emailField = value; }
        }

        #endregion Properties

        #region Methods

        public bool AccountExists(string userAccountName)
        {
            // The name is resolved to a SID first so both overloads share one lookup path against
            // the stored directory links.
            SecurityIdentifier sid = this.WindowsIdentityResolver.GetUserSid(userAccountName);
            return AccountExists(sid);
        }

        /// <summary>
        /// Verifies that a given account exists via the provided user SID.
        /// </summary>
        /// <param name="userSid">The user SID.</param>
        /// <returns>True if the account exist, otherwise <c>false</c>.</returns>
        public bool AccountExists(SecurityIdentifier userSid)
        {
            bool exists = false;
            // Existence is keyed on the directory object's GUID, not the SID or name, so a renamed
            // account still matches its stored link.
            System.Guid userGuid = this.WindowsIdentityResolver.ResolveIdentity(userSid);
            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                // Only checks for a directory link row; a Studio user with the same email but no
                // link still counts as not existing.
                exists = context.ActiveDirectoryUsers.Where(x => x.UserGuid == userGuid).FirstOrDefault() != null;
            }
            return exists;
        }

        /// <summary>
        /// Maps an existing Studio account to an on premise Active Directory.
        /// </summary>
        /// <param name="userSid">The security ID of the user.</param>
        /// <exception cref="System.SecurityException">There was a problem retrieving the user information.</exception>
        public void MapAccount(SecurityIdentifier userSid)
        {
            //Get the windows account information
            DirectoryEntryDto directoryEntryDto = this.WindowsIdentityResolver.GetUserDirectoryEntry(userSid);

            //Map the account
            this.MapAccount(directoryEntryDto);
        }

        /// <summary>
        ///  Maps an existing Studio account to an on premise Active Directory
        /// </summary>
        /// <exception cref="System.SecurityException">There was a problem retrieving the user information.</exception>
        public void MapAccount(string userAccountName)
        {
            SecurityIdentifier sid = this.WindowsIdentityResolver.GetUserSid(userAccountName);
            // A null SID is passed straight on to the resolver here; the other CreateAccount
            // overload falls back to a lookup by name instead.
            DirectoryEntryDto directoryEntryDto = this.WindowsIdentityResolver.GetUserDirectoryEntry(sid);
            this.MapAccount(directoryEntryDto);
        }

        #region Helper Methods

        /// <summary>
        /// Does nothing when the entry is null, has no email, or no Studio user has that email, so
        /// callers get no signal that mapping was skipped.
        /// </summary>
        private void MapAccount(DirectoryEntryDto entryDto)
        {
            if (entryDto != null)
            {
                // The link row records which directory configuration was active at mapping time.
                int activeConfigId = GlobalSettings.ActiveDirectoryIntegrationSettings.ActiveConfiguration;
                if (!string.IsNullOrEmpty(entryDto.Email))
                {
                    using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                    {
                        // The Studio account is matched by exact email equality with the directory
                        // email.
                        User user = context.Users.Where(x => x.Email == entryDto.Email).FirstOrDefault();
                        if (user != null)
                        {
                            ActiveDirectoryUser dbUser = new ActiveDirectoryUser()
                            {
                                UserID = user.UserID,
                                UserGuid = entryDto.Guid,
                                ConfigID = activeConfigId,
                                NTAccountName = entryDto.NTAccountName,
                                SamAccountName = entryDto.SamAccountName,
                                UserPrincipalName = entryDto.UserPrincipalName,
                                DomainEmail = entryDto.Email,
                                DisplayName = entryDto.DisplayName,
                                NextDirectorySync = StudioUtilities.GetNextDirectorySyncTime(),
                            };

                            //Once we have mapped the user, they do not need to verify their email.
                            user.EmailValidated = 1;
                            // A new link row is added on every call; nothing here checks for an
                            // existing link for this user or GUID.
                            context.ActiveDirectoryUsers.Add(dbUser);
                            // One SaveChanges stores both the link row and the EmailValidated
                            // change together.
                            context.SaveChanges();
                        }
                    }
                }
            }
        }

        #endregion Helper Methods


        #endregion Methods
    }
}
