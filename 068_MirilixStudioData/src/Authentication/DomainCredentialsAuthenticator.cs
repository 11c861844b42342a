using Mirilix.Studio.Data.EntityModel;
using log4net;
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// An IAuthenticator instance that works for establishing authentication using Active Directory
    /// credentials.  This authenticator will usually be used in conjunction with a WindowsIdentityAuthenticator
    /// that just scouges AD and won't a domain login unless the request is coming from a domain user in the same
    /// domain as the one that Studio is configured for.
    /// </summary>
    public class DomainCredentialsAuthenticator : IAuthenticator
    {
        #region fields
        ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private StudioDbContext _Context;
        private SecurityIdentifier _UserSid;
        private string _UserAccountName;
        private string _UserPassword;
        private IWindowsIdentityResolver _IdentityResolver;
        private IAccountMapper _AccountMapper;
        private IAccountCreator _AccountCreator;
        /// <summary>
        /// Together with _Authenticated, this caches the outcome of the first credential check for
        /// the lifetime of this instance.
        /// </summary>
        private bool _IdentityChecked;
        private bool _Authenticated;
        private SecurityAuthority _authority;
        #endregion fields

        #region constructors
        /// <summary>
        /// Constructor that requires an account name and password
        /// </summary>
        /// <param name="dbContext">the db context that we connect to the entity framework to</param>
        /// <param name="userAccountName">the username to login with (e.g. "DOMAIN\user")</param>
        /// <param name="password">The user's password</param>
        /// <param name="resolver">An IWindowsIdentityResolver that resolves usernames into SIDs, SIDs into usernames, and attempts to 
        /// login using credentials</param>
        public DomainCredentialsAuthenticator(StudioDbContext dbContext, string userAccountName, string password, IWindowsIdentityResolver resolver = null)
        {
            _Context = dbContext;
            _UserAccountName = userAccountName;
            _UserPassword = password;

            // A resolver is only stored when one is passed in. Otherwise the
            // WindowsIdentityResolver getter creates the default one the first time it is used.
            if (resolver != null) 
            {
                WindowsIdentityResolver = resolver;
            }
            Authority = SecurityAuthority.ActiveDirectory;
        }
        #endregion constructors

        #region properties

        public IAccountMapper AccountMapper
        {
            get
            {
                if (_AccountMapper == null)
                {
                    _AccountMapper = new AccountMapper();
                }
                return _AccountMapper;
            }
            set
            {
                _AccountMapper = value;
            }
        }

        public IAccountCreator AccountCreator
        {
            get
            {
                if (_AccountCreator == null)
                {
                    _AccountCreator = new AccountCreator();
                }
                return _AccountCreator;
            }
            set
            {
                _AccountCreator = value;
            }
        }

        /// <summary>
        /// Gets or sets the UserSid value for this WindowsIdentityAuthenticator.  If the UserSid property is not set, it
        /// will set itself from the UserAccountName
        /// </summary>
        public SecurityIdentifier UserSid
        {
            get
            {
                if (_UserSid == null)
                {
                    // The SID is resolved once and then cached. Changing UserAccountName
                    // afterwards does not re-resolve a SID that has already been looked up.
                    _UserSid = WindowsIdentityResolver.GetUserSid(UserAccountName);
                }
                return _UserSid;
            }
            set
            {
                _UserSid = value;
            }
        }

        /// <summary>
        /// Gets or sets the UserAccountName for this WindowsIdentityAuthenticator.  If the UserSid is set, it will not be set here.
        /// </summary>
        public string UserAccountName
        {
            get
            {
                return _UserAccountName;
            }
            set
            {
                _UserAccountName = value;
            }
        }

        /// <summary>
        /// Gets or sets the UserPassword
        /// </summary>
        public string Password
        {
            get
            {
                return _UserPassword;
            }
            set
            {
                _UserPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the IWindowsIdentityResolver instance to use to translate from NT to account, user name to SID, and performs
        /// logins with the accounts.
        /// </summary>
        public IWindowsIdentityResolver WindowsIdentityResolver
        {
            get
            {
                if (_IdentityResolver == null)
                {
                    _IdentityResolver = new WindowsIdentityResolver();
                }
                return _IdentityResolver;
            }
            set
            {
                _IdentityResolver = value;
            }
        }
        #endregion properties

        #region methods

        ///<summary>
        ///Returns the user's email associated with the AD authentication credentials
        /// </summary>
        ///<returns>
        ///The user's email if associated with the AD authenticator, or the empty string.
        /// </returns>
        public virtual string GetUserEmail()
        {
            var email = String.Empty;
            // With no account name, nothing is mapped or looked up, and the empty string is
            // returned.
            if(UserAccountName != null)
            {
                // The account is mapped before the profile lookup below, so that a first-time
                // domain user can get an ActiveDirectoryUsers row to find.
                if(!AccountMapper.AccountExists(UserAccountName)){
                   //map account now
                   AccountMapper.MapAccount(UserAccountName);
                }
                using (var localContext = StudioUtilities.CreateStudioDbContext()) {
                    // The user GUID comes from the SID, which may resolve the SID lazily through
                    // UserAccountName. The email returned is the linked Studio user's, not
                    // DomainEmail.
                    var userGuid = WindowsIdentityResolver.ResolveIdentity(UserSid);
                    var currentAdUserProfile = localContext.ActiveDirectoryUsers.FirstOrDefault( a => a.UserGuid == userGuid);
                    if( currentAdUserProfile != null)
                    {
                        email = currentAdUserProfile.User.Email;
                    
                    }
                }

            }
            return email;
        }
        
        /// <summary>
        /// Determines if the given username, password, and host domain successfully authenticate.
        /// </summary>
        /// <returns>True if the username and password are valid domain credentials</returns>
        public virtual bool IsAuthenticated()
        {

            // This check runs before the cached result is used. Empty input therefore throws on
            // every call, even after an earlier successful check.
            if(String.IsNullOrEmpty(Password) || String.IsNullOrEmpty(UserAccountName))
            {
                throw new  StudioException(12002,"The username or password provided is null or empty.");
            }
            // Credentials are validated against the domain only once. Changing Password or
            // UserAccountName afterwards does not trigger a new validation, and the first result
            // is returned.
            if(!_IdentityChecked)
            {
                _Authenticated = WindowsIdentityResolver.ValidateCredentials(UserAccountName, Password);
                _IdentityChecked = true;
            }
            return _Authenticated;
        }
        
        /// <summary>
        /// Gets an auth token from this authenticator that can be used to login the user to Studio using the Session controller
        /// </summary>
        /// <returns>The auth token</returns>
        public virtual string GenerateAuthToken(string clientIP, string userAgent)
        {
            var userEmail = GetUserEmail();

            // The token is valid for 30 minutes from issue. UserEmail can be empty when no AD
            // profile was found for the user.
            var authTokenContent = new AuthTokenContent{
                    UserEmail = userEmail,
                    ClientIP = clientIP,
                    UserAgent = userAgent,
                    Created = DateTime.UtcNow,
                    Expiration = DateTime.UtcNow.AddMinutes(30)
            };

            var token = new Token<AuthTokenContent>(authTokenContent);

            return token.Serialize();
        }

        /// <summary>
        /// Creates a studio account based on the users AD profile.
        /// </summary>
        /// <param name="clientIP">The client IP being used to createt the account.</param>
        /// <param name="userAgent">The client's User Agent used to create the account.</param>
        /// <param name="language">The language that the account will be created in.</param>
        public void CreateAccount(string clientIP, string userAgent, string language)
        {
            if (IsAuthenticated())
            {
                AccountCreator.CreateAccount(UserAccountName, clientIP, userAgent, language);
            }
            else
            {
                // This path also covers credentials that were supplied but rejected, even though
                // the message only mentions null or empty values.
                throw new StudioException(12002, "The username or password provided is null or empty.");
            }
        }
       
        public SecurityAuthority Authority
        {
            get
            {
                return _authority;
            }
            private set
            {
                _authority = value;
            }
        }

        /// <summary>
        /// Updates the user's email and next AD sync time in Studio's ActiveDirectoryUsers table.
        /// </summary>
        private void UpdateListingInformation(){
            // UserEntryDto is filled by the resolver. It is expected to be set after a credential
            // validation, and is null otherwise.
            var userEntryDto = WindowsIdentityResolver.UserEntryDto;
            if (userEntryDto != null) {
                using(var localContext = StudioUtilities.CreateTransactionScope()){
                    var currentAdUserProfile = _Context.ActiveDirectoryUsers.FirstOrDefault(a => a.UserGuid == userEntryDto.Guid);
                    // Directory fields are only rewritten once NextDirectorySync has passed. This
                    // limits profile refreshes to one per sync interval.
                    if((currentAdUserProfile != null) && (currentAdUserProfile.NextDirectorySync <= DateTime.UtcNow)) {
                                            
                            currentAdUserProfile.DomainEmail = userEntryDto.Email;
                            currentAdUserProfile.DisplayName = userEntryDto.DisplayName;
                            currentAdUserProfile.NTAccountName = userEntryDto.NTAccountName;
                            currentAdUserProfile.SamAccountName = userEntryDto.SamAccountName;
                            currentAdUserProfile.UserPrincipalName= userEntryDto.UserPrincipalName;
                            // Pushing the sync time forward keeps the next login from refreshing
                            // again until the next interval.
                            currentAdUserProfile.NextDirectorySync = StudioUtilities.GetNextDirectorySyncTime();
                            _Context.SaveChanges();
                    }
                    // Complete is called whether or not anything changed. A scope that is disposed
                    // without Complete would roll back.
                    localContext.Complete();
                }

            }
            else {
                logger.Error(string.Format("Could not find AD information for user {0}. Could not update.", UserAccountName));
            }
        }

        /// <summary>
        /// Updates the last login time and most recent user agent in the StudioUsers table.
        /// </summary>
        /// <param name="clientIP">The client IP making the request.</param>
        /// <param name="userAgent">The user agent making the request.</param>
        public void UpdateStatistics(string clientIP, string userAgent)
        {
            // The listing is refreshed first, so the profile data is current before the email used
            // to find the Studio user is read.
            UpdateListingInformation();
            var email = GetUserEmail();
            using (var localContext = StudioUtilities.CreateStudioDbContext()) { 
                var currentUserProfile = localContext.Users.FirstOrDefault(a => a.Email == email);
                
                if (currentUserProfile != null)
                {
                    currentUserProfile.MostRecentUserAgent = userAgent;
                }
                 
                localContext.SaveChanges();
            }
        }
        #endregion methods
    }
}
