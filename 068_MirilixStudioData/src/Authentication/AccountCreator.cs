using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Transactions;

namespace Mirilix.Studio.Data.Authentication
{
    public class AccountCreator : IAccountCreator
    {
        #region Private Variables

        private IWindowsIdentityResolver _identityResolver;
        private ICredentialProvider _credentialProvider;
        /// <summary>
        /// Fixed after its first assignment; see the PasswordComplexity setter.
        /// </summary>
        private APasswordComplexityChecker _passwordComplexityChecker;

        #endregion Private Variables

        #region Properties

        /// <summary>
        /// The windows identity resolver to use to look up all account information from an on premise active directory.
        /// </summary>
        public IWindowsIdentityResolver WindowsIdentityResolver
        {
            get
            {
                if (_identityResolver == null)
                {
                    _identityResolver = new WindowsIdentityResolver();
                }
                return _identityResolver;
            }
            set { _identityResolver = value; }
        }

        /// <summary>
        /// Uses the configured password complexity class to determine if the password closents meet the minimum password requirements.
        /// </summary>
        public APasswordComplexityChecker PasswordComplexity
        {
            get
            {
                if(_passwordComplexityChecker == null)
                {
                    string requirements = GlobalSettings.PortalSettings.PasswordComplexity;
                    // Any value other than "Complex", including null, selects the simple checker.
                    switch (requirements)
                    {
                        case "Complex":
                            _passwordComplexityChecker = new ComplexPasswordChecker();
                            break;
                        case "Simple":
                        default:
                            _passwordComplexityChecker = new SimplePasswordChecker();
                            break;
                    }
                }
                return _passwordComplexityChecker;
            }
            set
            {
                // Assignment is only allowed before the getter has run, because the getter creates
                // a default checker; a null value always throws.
                if(_passwordComplexityChecker == null && value != null)
                {
                    _passwordComplexityChecker = value;
                }
                else
                {
                    throw new InvalidOperationException("The password complexity checker cannot be changed once set.");
                }
            }
        }
        
        private ICredentialProvider CredentialProvider
        {
            get
            {
                if (_credentialProvider == null)
                {
                    // Resolved from the container on first use only, and only reached for
                    // non-mapped accounts or existing users.
                    _credentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
                }
                return _credentialProvider;
            }
        }

        /// <summary>
        /// The field used to lookup the user email on the active directory.
        /// </summary>
        public string EmailField
        {
            get
            {
                return "mail";
            }

        }

        /// <summary>
        /// The field used to lookup the user's name on the active directory.
        /// </summary>
        public string DisplayNameField
        {
            get
            {
                return "displayName";
            }

        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates a new account for the domain user based on their domain security ID.
        /// </summary>
        /// <param name="userSid">The domain user's security ID.</param>
        /// <param name="clientIP">The IP of the request (if applicable).</param>
        /// <param name="userAgent">The user agent for the request (if applicable).</param>
        /// <param name="language">The requested language for the account (if applicable).</param>
        /// <returns>The new user's id.</returns>
        /// <remarks>This function attempts to look up the users SID on the domain in which the service is running.</remarks>
        /// <exception cref="StudioException">
        /// A study exception of 12015 occurs if the on premise user account email is empty.
        /// <br />
        /// StudioExceptions occur that record why a create account request failed (missing email, email already exists, credentials only configuration) 
        /// </exception>
        /// <exception cref="System.SecurityException">Thrown when there is an issue retrieving the users information.</exception>
        /// <exception cref="Mirilix.Core.Utilities.Collaboration.StudioException">Several studion exceptions can occur when attempting to create the account.</exception>
        public int CreateAccount(SecurityIdentifier userSid, string clientIP, string userAgent, string language)
        {
            bool isMapped = true; //SID based logins always come from active directory, no need for any additional validation.
            DirectoryEntryDto dto = this.WindowsIdentityResolver.GetUserDirectoryEntry(userSid);

            // A missing directory entry returns -1, like the account-name overload.
            if (dto == null)
            {
                return -1;
            }

            if (string.IsNullOrEmpty(dto.Email))
            {
                //This is probably some sort of service account that does not have an email associated to it.
                throw new StudioException(12015, "The domain account does not have an email address.");
            }

            return CreateAccount(dto.Email, dto.DisplayName, clientIP, userAgent, language, isMapped);
        }

        /// <summary>
        /// Creates a new account for the domain user based on their domain account name.
        /// </summary>
        /// <param name="userAccountName">The account name of the user.</param>
        /// <param name="clientIP">The IP of the request (if applicable).</param>
        /// <param name="userAgent">The user agent for the request (if applicable).</param>
        /// <param name="language">The requested language for the account (if applicable).</param>
        /// <returns>The new user's id.</returns>
        /// <remarks>This function attempts to look up the provided account on the domain in which the service is running.</remarks>
        /// <exception cref="StudioException">
        /// A study exception of 12015 occurs if the on premise user account email is empty.
        /// <br />
        /// StudioExceptions occur that record why a create account request failed (missing email, email already exists, credentials only configuration) 
        /// </exception>
        /// <exception cref="System.SecurityException">Thrown when there is an issue retrieving the users account information.</exception>
        public int CreateAccount(string userAccountName, string clientIP, string userAgent, string language)
        {
            int userId = -1;
            bool isMapped = true; //This function is always called after the user has been authenticated with AD, no need for any additional validation.

            DirectoryEntryDto dto = null;
            SecurityIdentifier sid = this.WindowsIdentityResolver.GetUserSid(userAccountName);
            
            // Falls back to a lookup by name when the name does not resolve to a SID.
            if (sid == null)
            {
                dto = this.WindowsIdentityResolver.GetUserDirectoryEntry(userAccountName);
            }
            else
            {
                dto = this.WindowsIdentityResolver.GetUserDirectoryEntry(sid);
            }

            // A missing directory entry returns -1 rather than throwing.
            if (dto != null)
            {
                if (string.IsNullOrEmpty(dto.Email))
                {
                    //This is probably some sort of service account that does not have an email associated to it.
                    throw new StudioException(12015, "The domain account does not have an email address.");
                }

                userId = CreateAccount(dto.Email, dto.DisplayName, clientIP, userAgent, language, isMapped);
            }

            return userId;
        }

        /// <summary>
        /// Creates a new account based on the provided information.
        /// </summary>
        /// <remarks>The "User service" that calls this function is responsible for defending against enumeration attack.  The function returns the id indiscriminantly.</remarks>
        /// <param name="userEmail">The user's email address.</param>
        /// <param name="displayName">The user's preferred name.</param>
        /// <param name="clientIP">The IP of the request (if applicable).</param>
        /// <param name="userAgent">The user agent for the request (if applicable).</param>
        /// <param name="language">The requested language for the account (if applicable).</param>
        /// <param name="isMappedAccount">
        /// If the account will be mapped from an active directory, set this to true as the default behavior is to create a disabled account. 
        /// <br />
        /// Not required for standard studio domain user creation.
        /// </param>
        /// <returns>Returns zero if the user already exists, and returns a new user ID if successful.</returns>
        /// <exception cref="StudioException">These studio exceptions explicity record why a create user failed.  
        /// <br />
        /// You must catch these in the call to avoid enumerating a list of users or customizing a REST response to indicate that the account exists.
        /// </exception>
        public int CreateAccount(string userEmail, string displayName, string clientIP, string userAgent, string language, bool isMappedAccount = false)
        {
            // Stays 0 when the email is null or empty.
            int userID = 0;
            if (!string.IsNullOrEmpty(userEmail))
            {
                using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                {
                    User user = context.Users.Where(x => x.Email == userEmail).FirstOrDefault();
                    // Checked before the inner overload, so an existing email returns that user's
                    // ID here instead of throwing 12006.
                    if (user == null)
                    {
                        CreateAccountRequest request = new CreateAccountRequest()
                        {
                            ShowEmail = false,
                            Email = userEmail,
                            Password = string.Empty,
                            DefaultName = displayName,
                            Language = language,
                        };
                        userID = CreateAccount(request, context, isMappedAccount);
                    }
                    else
                    {
                        userID = user.UserID;
                    }
                }
            }
            return userID;
        }

        /// <summary>
        /// Creates a new account in the Mirilix Studio Database.
        /// </summary>
        /// <param name="request">The data transfer object containing all of the information necessary to create a user account.</param>
        /// <param name="isMappedAccount">
        /// If the account will be mapped from an active directory, set this to true as the default behavior is to create a disabled account. 
        /// <br />
        /// Not required for standard studio domain user creation.
        /// </param>
        /// <returns>Returns the newly created user account's ID.</returns>
        /// <exception cref="StudioException">These studio exceptions explicity record why a create user failed.  
        /// <br />
        /// You must catch these in the call to avoid enumerating a list of users or customizing a REST response to indicate that the account exists.
        /// </exception>
        public int CreateAccount(CreateAccountRequest request, bool isMappedAccount)
        {
            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                return CreateAccount(request, context, isMappedAccount);
            }
        }

        #region Helper Methods

        //This is the actual create account function, it is responsible for actually touching the database and creating appropriate records.
        private int CreateAccount(CreateAccountRequest request, StudioDbContext context, bool isMappedAccount)
        {
            // Mapped accounts have no Studio password, so the complexity rule applies only to
            // Studio accounts.
            if (!isMappedAccount)
            {
                //Isn't a windows integrated account, verify the password complexity here.
                if (!PasswordComplexity.MeetsRequirements(request.Password))
                {
                    throw new StudioException(PasswordComplexity.ErrorCode, PasswordComplexity.ErrorMessage);
                }
            }

            // Runs before the duplicate check, so a forbidden account type fails with 16000 even
            // if the email already exists.
            if (!CanUserBeCreated(isMappedAccount))
            {
                throw new StudioException(16000); //Can't create this type of account because the server was configured otherwise.
            }

            //Already exists?
             User user = context.Users.Where(x => x.Email == request.Email).FirstOrDefault();
            if (user != null)
            {
                // Overwrites the caller's flag with whether the existing user is already linked to
                // the directory.
                isMappedAccount = (user.ActiveDirectoryUser != null);

                // 12000 only when an unlinked user's stored hash matches the supplied password;
                // every other duplicate gives 12006.
                if (!isMappedAccount && this.CredentialProvider.Verify(request.Password, user.PasswordHash))
                {
                    throw new StudioException(12000);
                }
                else
                {
                    //This came from a service that does not validate very many parameters so we are flagging here simply 
                    //to indicate that an account already exists on an email that the service intended to create.
                    //OR, this could be the situation where we just failed to find the AD user.
                    throw new StudioException(12006);
                }
            }

            // Generated before the transaction begins, so this lookup is not part of the scope.
            string token = StudioUtilities.GenerateUniqueUserToken(context);

            using (TransactionScope trans = StudioUtilities.CreateTransactionScope())
            {
                // Dereferenced below without a null check, so a default row for this user type
                // must exist.
                DefaultUserPermissions defaultPermissions = SelectDefaultUserPermissions(context, request.Email, isMappedAccount);

                User newUser = new User()
                {
                    Email = request.Email,
                    EmailValidated = isMappedAccount ? 1 : 0,   //Only if we map the users active directory account with their studio account do we want to mark their email as validated.
                    PasswordHash = (isMappedAccount) ? string.Empty : this.CredentialProvider.HashPassword(request.Password), //Only create a password hash if this is a studio specific account.
                    DefaultName = request.DefaultName,
                    ShowEmail = request.ShowEmail ? 1 : 0,
                    Language = request.Language,
                    Token = token,
                    CreateProject = defaultPermissions.CreateProject,
                    CreateSession = defaultPermissions.CreateSession,
                    UserStatus = defaultPermissions.ServerAccess ? UserStatus.Active : UserStatus.Suspended,
                };

                context.Users.Add(newUser);
                // Saved before the notification rules so newUser.UserID holds the generated key.
                context.SaveChanges();
                
                //Create notification rules
                NotificationRuleController ruleController = new NotificationRuleController(context);
                ruleController.Add(newUser.UserID, typeof(DailyCombinedReport).Name, "email");
                ruleController.Add(newUser.UserID, typeof(SessionMarkupAlertNotification).Name, "email");

                // Mapped accounts get no verification email because they are already marked
                // validated.
                if (!isMappedAccount)
                {
                    //Email a verification email if this is Studio only account.
                    //AD managed accounts are verified and cannot login until their information is pulled from the active directory service.
                    string emailKey = "StudioAccountValidation";
                    string emailAddress = newUser.Email;
                    int projectId = -1;
                    int sessionId = -1;
                    Dictionary<string, string> templateFields = new Dictionary<string, string>
                    {
                        {"email", newUser.Email},
                        {"accesstoken", StudioUtilities.GenerateValidationKey(newUser, EmailAction.AccountValidation)}
                    };

                    EmailDispatcher.QueueEmail(emailKey, emailAddress, projectId, sessionId, templateFields);
                }
                
                // Without Complete, disposing the scope rolls back the user, the rules and any
                // enlisted work.
                trans.Complete();
                return newUser.UserID;
            }
        }

        /// <summary>
        /// Checks default permissions and picks a set of permissions based on the user of each type.
        /// </summary>
        /// <param name="context">The database context used to look up default roles.</param>
        /// <param name="userEmail">The user's email address.</param>
        /// <param name="isMappedAccount">True if the call is being made while mapping a user account to an active directory.</param>
        /// <returns>The default permissions to use for this user.</returns>
        private DefaultUserPermissions SelectDefaultUserPermissions(StudioDbContext context, string userEmail, bool isMappedAccount)
        {
            string userType = isMappedAccount ? UserType.ActiveDirectory.ToString() : UserType.Studio.ToString();

            //Default permissions
            DefaultUserPermissions defaultPermissions = context.DefaultUserPermissions.Where(x => x.Domain == "" && x.UserType == userType).FirstOrDefault();

            //Are there specific permissions for this user based on their domain?
            string[] emailComponents = userEmail.Split('@');
            if (emailComponents.Length > 1)
            {
                string domain = emailComponents[1];
                DefaultUserPermissions domainBasedPermissions = context.DefaultUserPermissions.Where(x => x.Domain == domain && x.UserType == userType).FirstOrDefault();
                // A domain-specific row replaces the fallback entirely instead of merging fields
                // with it.
                if (domainBasedPermissions != null)
                {
                    defaultPermissions = domainBasedPermissions;
                }
            }
            return defaultPermissions;
        }

        //Returns true if the requested user type is allowed to be created, false otherwise.
        private bool CanUserBeCreated(bool isMappedAccount)
        {
            bool canCreate = false;
            AuthenticationModeEnu mode = GlobalSettings.ActiveDirectoryIntegrationSettings.AuthenticationMode;

            // A mode not listed here leaves canCreate false, which blocks every creation.
            switch (mode)
            {
                case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                    {
                        // Directory-only servers allow only mapped accounts.
                        canCreate = isMappedAccount;
                        break;
                    }
                case AuthenticationModeEnu.MixedModeCredentials:
                    {
                        canCreate = true;
                        break;
                    }
                case AuthenticationModeEnu.StudioCredentialsOnly:
                    {
                        // Studio-only servers allow only non-mapped accounts.
                        canCreate = !isMappedAccount;
                        break;
                    }
            }
            return canCreate;
        }

        #endregion Helper Methods

        #endregion Methods
    }
}
