/*
 * Authenticates a user and returns an authentication token as a string. Execute first runs a
 * compatibility check that, depending on the configured authentication mode, may require the user
 * agent to report a client able to authenticate automatically. ProcessRequest then asks a backoff
 * checker keyed by the user's email whether login is allowed, asks an authenticator chosen by the
 * same mode whether the user is authenticated, records the outcome, updates statistics and
 * generates the token. Both helpers are built lazily from the request and the WCF operation
 * context, and their setters can replace them.
 */
using Mirilix.Studio.Data.Authentication;
using System;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Data.Entity;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;
using Mirilix.Utilities.UserAgent;
using System.Linq.Expressions;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The request to get a user token.
    /// </summary>
    public class GetUserTokenRequest
    {
        /// <summary>
        /// Gets or sets the user email.
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// Gets or sets the user password.
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// The studio operation to get a token for a specified user.
    /// </summary>
    public class StudioOperationGetUserToken : AStudioOperation<GetUserTokenRequest>
    {
        public StudioOperationGetUserToken(StudioOperationParams<GetUserTokenRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Virtual so a derived operation can supply the mode; the base reads it from the global
        /// Active Directory integration settings. The authenticator choice, the backoff checker's
        /// email resolution and the compatibility check all branch on this value.
        /// </summary>
        public virtual AuthenticationModeEnu GetAuthenticationMode()
        {
            return Mirilix.Studio.Data.GlobalSettings.ActiveDirectoryIntegrationSettings.
                AuthenticationMode;
        }

        private IAuthenticator authenticator;
        /// <summary>
        /// Built on first read and cached in the field, so every later read during this operation
        /// returns the same instance. A value assigned through the setter is returned as is, and no
        /// construction happens.
        /// </summary>
        public IAuthenticator Authenticator
        {
            get
            {
                if (authenticator == null)
                {
                    AuthenticationModeEnu authenticationMode = GetAuthenticationMode();
                    System.Security.Principal.WindowsIdentity windowsIdentity = null;
                    // The Windows identity is taken only when the WCF operation context, its
                    // security context and its Windows identity are all present; outside a WCF
                    // call it stays null.
                    if (System.ServiceModel.OperationContext.Current != null
                        && System.ServiceModel.OperationContext.Current.ServiceSecurityContext != null
                        && System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity != null)
                    {
                        windowsIdentity = System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity;
                    }
                    IWindowsIdentityResolver windowsIdentityResolver = new WindowsIdentityResolver();

                    // There is no default case, so a mode other than the three listed leaves the
                    // field null and the getter returns null.
                    switch (authenticationMode)
                    {
                        case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                            // check if we have the Windows identity and if not then check user entered login and pass
                            if (windowsIdentity != null && !windowsIdentity.IsAnonymous)
                            {
                                authenticator = new WindowsIdentityAuthenticator(this.DbContext, windowsIdentity, windowsIdentityResolver);
                            }
                            else
                            {
                                authenticator = new DomainCredentialsAuthenticator(this.DbContext, this.Request.UserEmail, this.Request.Password, windowsIdentityResolver);
                            }
                            break;
                        case AuthenticationModeEnu.StudioCredentialsOnly:
                            authenticator = new StudioAuthenticator(this.DbContext, this.Request.UserEmail, this.Request.Password);
                            break;
                        case AuthenticationModeEnu.MixedModeCredentials:
                            // we test for domain identity first and if it fails check explicit UI entered login pass
                            // and finally try testing entered login/pass with domain validation
                            WindowsIdentityAuthenticator domainAuthenticatorImplicit = new WindowsIdentityAuthenticator(this.DbContext, windowsIdentity, windowsIdentityResolver);
                            StudioAuthenticator studioAuthenticator = new StudioAuthenticator(this.DbContext, this.Request.UserEmail, this.Request.Password);
                            DomainCredentialsAuthenticator domainAuthenticatorExplicit = new DomainCredentialsAuthenticator(this.DbContext, this.Request.UserEmail, this.Request.Password, windowsIdentityResolver);

                            // In mixed mode the Windows identity is passed even when it is null or
                            // anonymous, unlike the Active Directory-only branch. The three
                            // authenticators are handed to MixedModeAuthenticator in the order
                            // implicit Windows identity, studio credentials, explicit domain
                            // credentials.
                            authenticator = new MixedModeAuthenticator(domainAuthenticatorImplicit, studioAuthenticator, domainAuthenticatorExplicit);
                            break;
                    }
                }

                return authenticator;
            }

            set { authenticator = value; }
        }

        private IExponentialBackoffChecker exponentialBackoffChecker;

        /// <summary>
        /// Built once on first read and cached. The email it is keyed by starts as the request's
        /// email and, outside studio-only mode, may be replaced by one resolved through Windows.
        /// </summary>
        public IExponentialBackoffChecker ExponentialBackoffChecker
        {
            get
            {
                if (exponentialBackoffChecker == null)
                {
                    String userEmail = Request.UserEmail;

                    // try extracting email from the windows or domain identity
                    if (this.GetAuthenticationMode() != AuthenticationModeEnu.StudioCredentialsOnly)
                    {
                        System.Security.Principal.WindowsIdentity windowsIdentity = null;
                        if (System.ServiceModel.OperationContext.Current != null
                            && System.ServiceModel.OperationContext.Current.ServiceSecurityContext != null
                            && System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity != null)
                        {
                            windowsIdentity = System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity;
                        }
                        WindowsIdentityResolver wir = new WindowsIdentityResolver();

                        // we do not want to override Studio authentication
                        String resolved_userEmail = String.Empty;
                        // A non-anonymous Windows identity is resolved by its security identifier;
                        // otherwise the resolver is given the email text from the request.
                        if (windowsIdentity != null && !windowsIdentity.IsAnonymous)
                        {
                            System.Security.Principal.SecurityIdentifier userSid = windowsIdentity.User;
                            resolved_userEmail = wir.GetUserEmail(userSid);
                        }
                        else
                        {
                            resolved_userEmail = wir.GetUserEmail(Request.UserEmail);
                        }

                        // A null or empty resolution keeps the request's email, so an account the
                        // resolver cannot map is still checked under the address it was requested
                        // with.
                        if (!string.IsNullOrEmpty(resolved_userEmail))
                        {
                            userEmail = resolved_userEmail;
                        }
                    }

                    exponentialBackoffChecker = new ExponentialBackoffChecker(this.DbContext, userEmail);
                }

                return exponentialBackoffChecker;
            }
            set { exponentialBackoffChecker = value; }
        }

        /// <summary>
        /// Method that defines the bahavior for this operation.
        /// </summary>
        /// <returns>
        /// StudioException when any invalid conditions are encountered.
        /// AuthenticationToken for success.
        /// </returns>
        public override StudioResponse Execute()
        {
            // ensure that there is client compatibility
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<String>(ProcessRequest());
        }

        private String ProcessRequest()
        {
            // check if login allowed
            try
            {
                // The backoff check runs before any credential check, so a refused login makes no
                // authentication attempt. LoginAllowed returning false becomes StudioException
                // 12012.
                if (!this.ExponentialBackoffChecker.LoginAllowed())
                {
                    throw new StudioException(12012);
                }
            }
            catch (StudioException se)
            {
                // Only a StudioException with code 12001 from the backoff check is absorbed. In
                // that case the authenticator creates an account from the client IP, user agent
                // and language, and authentication goes on. Any other code is rethrown.
                if (se.ErrorCode == 12001)
                {
                    this.Authenticator.CreateAccount(this.ClientIP, this.UserAgent, this.Language);
                }
                else
                {
                    throw se;
                }
            }
            
            // Failure is recorded with the checker before StudioException 12002 is thrown, and
            // success is recorded too, so the checker learns the outcome of each attempt that
            // returns from IsAuthenticated.
            if (!this.Authenticator.IsAuthenticated())
            {
                // register failed login attempt
                this.ExponentialBackoffChecker.FailedLogin();

                throw new StudioException(12002);
            }
            else
            {
                this.ExponentialBackoffChecker.SuccessfulLogin();
            }

            // Statistics are updated only after a successful authentication. The token returned to
            // Execute comes from the same authenticator, generated from the client IP and user
            // agent.
            this.Authenticator.UpdateStatistics(this.ClientIP, this.UserAgent);
            return this.Authenticator.GenerateAuthToken(this.ClientIP, this.UserAgent);
        }

        /// <summary>
        /// Mode conflicts are signalled by throwing, not by returning false. A false return can
        /// only come from the final gateway check, which Execute turns into StudioException 99995.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            bool compatible = true;

            AuthenticationModeEnu authMode = GetAuthenticationMode();

            switch (authMode)
            {
                case AuthenticationModeEnu.ActiveDirectoryCredentialsOnly:
                    compatible &= testClientAuthSetting(userAgent);
                    break;
                case AuthenticationModeEnu.MixedModeCredentials:
                    // Mixed mode accepts a client that can authenticate automatically, or any
                    // known user without an Active Directory link. For example, an older client
                    // whose email matches a studio-only user passes. The same client with an
                    // unknown email gets StudioException 12002 with the explanatory message, and
                    // with an Active Directory-linked user it gets 99994.
                    User user = this.DbContext.Users.FirstOrDefault(u => u.Email == this.Request.UserEmail);

                    compatible &= testClientAuthSetting(userAgent) || (user != null && user.ActiveDirectoryUser == null);

                    if (user == null && !compatible)
                    {
                        throw new StudioException(12002,
                        "Conflict between the Security Mode set and the authentication method used. You must use the My Windows Account option in order to authenticate successfully.");
                    }
                    break;
                case AuthenticationModeEnu.StudioCredentialsOnly:
                    // no compatibility issues in studio passwords only mode
                    break;
            }

            if (!compatible)
            {
                throw new StudioException(99994);
            }

            compatible &= BasicClientVersionCompatibilityGateway.Version1And2Compatible.
                ValidateClientCompatibility(userAgent);

            return compatible;
        }

        private Boolean testClientAuthSetting(String userAgent)
        {
            // test that the client has set to authenticate automatically
            UserAgentParser uaParser = new UserAgentParser();
            var products = uaParser.Parse(userAgent);

            UserAgentProductToken collab4C = products.FirstOrDefault(p => p.Name == "Collaboration4Connect");
            Version requiredVersionForCFS = new Version("1.4.5.0");

            bool result = collab4C!= null && new Version(collab4C.Version) >= requiredVersionForCFS;

            // check if client is ETP
            if (collab4C == null)
            {
                UserAgentProductToken sd = products.FirstOrDefault(p => p.Name == "StudioDesktop");
                result = sd != null && new Version(sd.Version) >= requiredVersionForCFS;

                if (sd == null)
                {
                    Version requiredVersionForETP = new Version("1.7.4");
                    UserAgentProductToken etp = products.FirstOrDefault(p => p.Name.Contains("EtpExtension"));

                    result = etp != null && new Version(etp.Version) >= requiredVersionForETP;
                }
            }   

            return result;
        }
    }
}
