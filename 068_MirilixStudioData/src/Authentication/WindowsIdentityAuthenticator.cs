using System;
using System.DirectoryServices;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using System.Security.Principal;
using log4net;
using System.Reflection;
using Demeanor;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// This class is primarily used for authentication, although
    /// it's purpose has been extended to help us to avoid using 
    /// reflection.  The public methods on the object should be 
    /// exposed as WCF operations.
    /// </summary>
    public class WindowsIdentityAuthenticator : IAuthenticator
    {
        /// <summary>
        /// This is the logger that we're using here.  By the time the call gets here 
        /// the caller's NDC has been set.  If there are certain scenarios that want to know
        /// what caller IP or what User Agent is being used they should refer to the NDC
        /// for the information
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This is the database context that we'll use within the Windows
        /// authenticator.  This isn't required to be set prior to fetching the
        /// user identity because in certain circumstances we only need to
        /// know who the caller is and not the database context.
        /// </summary>
        StudioDbContext dbContext = null;

        /// <summary>
        /// It's critical that we have a user identity
        /// because we use this to determine where the user came
        /// from and if they have a valid authentication token.
        /// </summary>
        WindowsIdentity userIdentity;

        /// <summary>
        /// The WindowsIdentityResolver resolves the caller's identity and checks
        /// that the caller is authorized.
        /// </summary>
        IWindowsIdentityResolver windowsIdentityResolver = null;

        /// <summary>
        /// The account mapper maps the current user into the database.
        /// </summary>
        IAccountMapper accountMapper = null;

        /// <summary>
        /// The account creator will create an account if and only if there's no account
        /// in the database.
        /// </summary>
        IAccountCreator accountCreator = null;

        /// <summary>
        /// If the user identity came from Active Directory, there will
        /// be a Active Directory User in the database that contains the account name.
        /// This information comes from an ANONYMOUS AD user, it should not expose any
        /// personal information.
        /// </summary>
        AccountName accountName;

        /// <summary>
        /// Returns the account name that we've found in the database.  This should only
        /// be populated when the WindowsIdentity comes from Active Directory.
        /// </summary>
        public AccountName AccountName { get { return accountName; } }

        /// <summary>
        /// This is the account mapper that we're using to determine if the account is in 
        /// the database.  If the account is not in the database we'll create a new user and
        /// map the user to the database.
        /// </summary>
        public IAccountMapper AccountMapper
        {
            get
            {
                if (accountMapper == null)
                {
                    accountMapper = new AccountMapper();
                }
                return accountMapper;
            }
            set { accountMapper = value; }
        }

        /// <summary>
        /// The account creator is used if there there's no account in the
        /// database matching the User Sid. 
        /// </summary>
        public IAccountCreator AccountCreator
        {
            get
            {
                if (accountCreator == null)
                {
                    accountCreator = new AccountCreator();
                }

                return accountCreator;
            }
            set { accountCreator = value; }
        }

        /// <summary>
        /// The SID of the caller.  This isn't expected to be null.
        /// </summary>
        public SecurityIdentifier UserSid
        {
            get
            {
                if (userIdentity != null)
                {
                    return userIdentity.User;
                }
                return null;
            }
        }

        /// <summary>
        /// The Identity Resolver is used to resolve the caller's identity and to
        /// determine whether the caller belongs to the authorized groups or paths.
        /// A different resolver can be supplied for debugging and testing.
        /// </summary>
        public IWindowsIdentityResolver WindowsIdentityResolver
        {
            get
            {
                if (windowsIdentityResolver == null)
                {
                    windowsIdentityResolver = new WindowsIdentityResolver();
                }
                return windowsIdentityResolver;
            }
            set { windowsIdentityResolver = value; }
        }

        /// <summary>
        /// Returns the user's email.  This requires that we've already got the user identity
        /// defined from the constructor.  First we check to see if the account
        /// is mapped in the list of active directory users.  If it's not then we try to map the
        /// account.  We then retrieve the email from the user account.
        /// </summary>
        /// <returns>A valid email address or an empty string.</returns>
        public virtual string GetUserEmail()
        {
            string ret = string.Empty;

            // The user Identity
            if (userIdentity != null)
            {
                // Map the account if it's not already mapped, this is a normal case.
                if (!AccountMapper.AccountExists(UserSid))
                {
                    AccountMapper.MapAccount(UserSid);
                }

                // A new context is created here instead of using the injected dbContext, so this
                // lookup works even when no context was supplied.
                using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                {
                    // The database row is found through the Guid that the resolver returns for the
                    // SID, not through the SID itself.
                    Guid userGuid = WindowsIdentityResolver.ResolveIdentity(UserSid);
                    ActiveDirectoryUser account = context.ActiveDirectoryUsers.Where(x => x.UserGuid == userGuid).FirstOrDefault();
                    if (account != null)
                    {
                        // This relies on account.User being loaded. Without a matching
                        // ActiveDirectoryUser, the method returns an empty string rather than
                        // null.
                        ret = account.User.Email;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// The constructor for the Windows Authenticator is used to construct and
        /// then the data context and identity are populated by the factory.
        /// </summary>
        /// <param name="dbContext">The EntityFramework DBContext that can be used for the callers.</param>
        /// <param name="userIdentity">The user identity that the service is using to authenticate the request.</param>
        /// <param name="resolver">A Windows Identity Resolver to be used for testing.</param>
        public WindowsIdentityAuthenticator(StudioDbContext dbContext, WindowsIdentity userIdentity, IWindowsIdentityResolver resolver = null)
        {
            this.dbContext = dbContext;
            this.userIdentity = userIdentity;
            this.accountName = new AccountName();
            if (resolver != null)
            {
                // The setter is only called when a resolver is supplied; otherwise the property
                // getter creates the default resolver on first use.
                WindowsIdentityResolver = resolver;
            }

            // By default we's assume that it's active directory.
            Authority = SecurityAuthority.ActiveDirectory;
        }

        /// <summary>
        /// Determine if the security request is authenticated.
        /// For normal cases in a work group, this isn't expected to have
        /// any issues.  For cases when the domain has been requested, we can
        /// authenticate the security connection for anyone that is a member of
        /// a member of a group.
        /// </summary>
        /// <returns>True if the request is authenticated else false.</returns>
        public virtual bool IsAuthenticated()
        {
            bool ret = false;

            // If the User Identity object is null return false, we shouldn't expect
            // this to be null and it will certainly cause us to fault.
            if (userIdentity != null && !userIdentity.IsAnonymous)
            {
                ret = userIdentity.IsAuthenticated;

                // The request has to be authenticated before we can do anything else.
                if (ret == true)
                {
                    // If we're in domain mode, then we'll check the groups as dictated by configuration.
                    if (WindowsIdentityResolver.UseGroups)
                    {
                        // If the request is authenticated, we need to be in groups for the domain
                        ret &= WindowsIdentityResolver.IsMemberOfAuthorizedGroups(userIdentity.User);

                        // Not being a member of any group results in a rejection by the studio service.
                        if (!ret)
                        {
                            // A failed authorization throws instead of returning false, so callers
                            // of IsAuthenticated only see false for unauthenticated or anonymous
                            // identities.
                            throw new StudioException(16000, StringEncryptor.Encrypt("ᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗᒉᓍᓎᓗᓒᓎᓍᒗ"));
                        }
                    }
                    else
                    { 
                        // If we don't use groups, we check more strictly against our configured group paths.
                        ret &= WindowsIdentityResolver.UserExistsUnderConfiguredPath(userIdentity.Name);

                        // Not being a member of any group results in a rejection by the studio service.
                        if (!ret)
                        {
                            throw new StudioException(16000, StringEncryptor.Encrypt("ᒹᓎᓛᓖᓒᓜᓜᓒᓘᓗᒉᓍᓎᓗᓒᓎᓍᒗ"));
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Based upon the user email, user agent, etc... return a token.
        /// </summary>
        /// <param name="clientIP">The IP address of the client.</param>
        /// <param name="userAgent">The caller's User Agent.</param>
        /// <returns>Returns valid authentication token as a string.</returns>
        public virtual string GenerateAuthToken(string clientIP, string userAgent)
        {
            // If no email can be resolved, the token is still issued, with an empty email.
            string email = GetUserEmail();

            // Build the token we'll be using.
            AuthTokenContent originalData = new AuthTokenContent() 
            { 
                                    UserEmail        = email,
                                    ClientIP         = clientIP,
                                    UserAgent        = userAgent,
                                    Created          = DateTime.UtcNow,
                                    Expiration       = DateTime.UtcNow.AddMinutes(30)
            };

            // Build the token with the authentication token.
            Token<AuthTokenContent> token = new Token<AuthTokenContent>(originalData);

            // Serialize the token to it's string representation.
            return token.Serialize();
        }

        /// <summary>
        /// If the User Identity is valid.  This method will attempt to
        /// create an account.
        /// </summary>        
        /// <param name="clientIP">The IP address of the request.</param>
        /// <param name="userAgent">The user agent of the request.</param>
        /// <param name="language">The language of the requester.</param>
        public virtual void CreateAccount(string clientIP, string userAgent, string language)
        {            
            // We can't create an account if we're not authenticated.
            if (IsAuthenticated() == true)
            {
                AccountCreator.CreateAccount(UserSid, clientIP, userAgent, language);
            }
        }

        /// <summary>
        /// The type of authority that we use to control this request.  This
        /// is set when the caller is determined to be using Active Directory.
        /// That doesn't mean that we maintain the account, it merely means that
        /// Windows handled the request, and not Studio.
        /// </summary>
        public SecurityAuthority Authority { get; private set; }

        /// <summary>
        /// This uses the injected dbContext, so it fails if the authenticator was built with a null
        /// context while a directory entry is present.
        /// </summary>
        void UpdateActiveDirectoryInformation()
        {
            DirectoryEntryDto userEntryDto = WindowsIdentityResolver.UserEntryDto;
            if (userEntryDto != null)
            {

                using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
                {
                    ActiveDirectoryUser user = dbContext.ActiveDirectoryUsers.Where(x => x.UserGuid == userEntryDto.Guid).FirstOrDefault();
                    // Directory fields are copied only once the user's sync time has passed, which
                    // limits how often the row is written; the next sync time is moved forward in
                    // the same save.
                    if (user != null && user.NextDirectorySync <= DateTime.UtcNow)
                    {
                        user.DomainEmail = userEntryDto.Email;
                        user.DisplayName = userEntryDto.DisplayName;
                        user.NTAccountName = userEntryDto.NTAccountName;
                        user.SamAccountName = userEntryDto.SamAccountName;
                        user.UserPrincipalName = userEntryDto.UserPrincipalName;
                        user.NextDirectorySync = StudioUtilities.GetNextDirectorySyncTime();
                        dbContext.SaveChanges();
                    }

                    // The scope is completed even when nothing was updated, so a missing or
                    // not-yet-due user does not count as an error.
                    scope.Complete();
                }
            }
            else
            {
                // A missing cached directory entry is only logged; the caller keeps going and
                // statistics are still updated.
                log.Error(string.Format(StringEncryptor.Encrypt("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓞᓙᓍᓊᓝᓎᒉᓞᓜᓎᓛᒉᓍᓎᓝᓊᓒᓕᓜᒗᒉᒽᓑᓎᒉᓌᓊᓌᓑᓎᓍᒉᓞᓜᓎᓛᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉᓎᓗᓝᓛᓢᒉᓞᓜᓎᓍᒉᓝᓘᒉᓞᓙᓍᓊᓝᓎᒉᓝᓑᓎᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓎᓗᓝᓛᓢᒉᓏᓘᓛᒉᓞᓜᓎᓛᒉᓤᒙᓦᒉᓠᓊᓜᒉᓗᓞᓕᓕᒗ"), userIdentity.Name));
            }
        }

        public void UpdateStatistics(string clientIP, string userAgent)
        {            
            // Try to update the Active Directory Information.
            UpdateActiveDirectoryInformation();

            string email = GetUserEmail();
            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                // The user is matched by email. If the email is empty, an empty email may match a
                // user or may match nothing, in which case only an empty save is made.
                User user = context.Users.Where(x => x.Email == email).FirstOrDefault();
                if (user != null)
                {
                    user.MostRecentUserAgent = userAgent;
                }

                context.SaveChanges();
            }            
        }
    }
}
