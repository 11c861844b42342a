/*
 * Issues OAuth tokens for the resource owner password grant. GrantResourceOwnerCredentials reads
 * the language, user agent and a user-id header. It then either checks the posted credentials
 * through a studio token operation or takes the header value as the user name. The user's email is
 * looked up in the studio database and used to find the Identity user through a UserManager from
 * the injected factory. When the scope contains a particular value, an extra claim is filled from
 * a token that a QClient obtains using fields of the Basic Authorization header. Any failure sets
 * status 400 or 401, adds a reason header and returns without validating, while TokenEndpoint
 * later copies the ticket properties into the token response.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Q.API;
using Mirilix.Studio.Data;
using Demeanor;
using Microsoft.AspNet.Identity;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.OAuth;

namespace Mirilix.Auth.Server
{
    /// <summary>
	/// Provider class for authentication
	/// </summary>
    public class ApplicationOAuthProvider : OAuthAuthorizationServerProvider
    {
        /// <summary>
        /// Holds the PublicClientId for the provider
        /// </summary>
        private readonly string _publicClientId;

        /// <summary>
        /// Holds the UserManagerFactory for the provider
        /// </summary>
        private readonly UserManagerFactory _factory;

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ApplicationOAuthProvider() : this("self", new UserManagerFactory())
        {            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="factory">User Manager Factory instance</param>
        public ApplicationOAuthProvider(UserManagerFactory factory) : this("self", factory)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="publicClientId">Public Identifier</param>
        /// <param name="factory">User Manager Factory Instance</param>
        public ApplicationOAuthProvider(string publicClientId, UserManagerFactory factory)
        {
            // The parameterless and factory-only constructors both pass "self" here, so only this
            // overload can set a different client id; a null id or factory throws before either
            // field is set.
            if (publicClientId == null)
            {
                throw new ArgumentNullException("publicClientId");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // _publicClientId is compared later in ValidateClientRedirectUri, and _factory
            // supplies a new UserManager for each password grant.
            this._publicClientId = publicClientId;
            this._factory = factory;
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Grants the authorization code
        /// </summary>
        /// <param name="context">Token Endpoint Context</param>
        /// <returns>Task completion status</returns>
        public override Task GrantAuthorizationCode(OAuthGrantAuthorizationCodeContext context)
        {
            // No custom handling here; the base provider decides the outcome of authorization-code
            // grants.
            return base.GrantAuthorizationCode(context);
        }

        /// <summary>
        /// Grants the client credentials
        /// </summary>
        /// <param name="context">Token Endpoint Context</param>
        /// <returns>Task completion status</returns>
        public override Task GrantClientCredentials(OAuthGrantClientCredentialsContext context)
        {
            // Client credentials grants are likewise left entirely to the base provider.
            return base.GrantClientCredentials(context);
        }

        /// <summary>
        /// Grant resource owner credentials overload
        /// </summary>
        /// <param name="context">Validate identity context</param>
        /// <returns>Task to enable asynchronous execution</returns>
        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            // The UserManager is created for this request and disposed when the grant finishes,
            // including on each early return.
            using (UserManager<StudioIdentityUser> userManager = this._factory.CreateUserManager())
            {
                // The operation call fills statusCode; zero means success, and any other value
                // rejects the request.
                int statusCode = 0;
                var language = GetRequestedLanguage(context);
                var userAgent = GetRequestedUserAgent(context);
                // When the user-id header is present, its value becomes the user name and the
                // credential check through the token operation is skipped; when it is absent,
                // userId is null and the posted user name and password are checked.
                var userId = this.GetRequestedUserId(context);
                
                BasicStudioResponse<string> response = null;
                if (userId == null)
                {
                    StudioOperationParams<GetUserTokenRequest> operationParams = new StudioOperationParams<GetUserTokenRequest>
                    {
                        Request = new GetUserTokenRequest { UserEmail = context.UserName, Password = context.Password },
                        Language = language,
                        UserAgent = userAgent,
                        ClientIP = context.Request.RemoteIpAddress
                    };

                    // The outcome is reported through statusCode, and the returned value, cast to
                    // BasicStudioResponse<string>, carries the user name used below.
                    response = StudioUtilities.ExecuteOperationWithParams<StudioOperationGetUserToken, StudioOperationParams<GetUserTokenRequest>>(operationParams, out statusCode) as BasicStudioResponse<string>;

                    if (statusCode != 0)
                    {
                        context.Response.StatusCode = 400;
                        // The nonzero status is mapped to a reason phrase and sent in a response
                        // header whose name comes from StringEncryptor.Decrypt; every later
                        // rejection uses the same header name.
                        context.Response.Headers.Add(StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒮᓛᓛᓘᓛ"), new[] { HttpExceptionUtility.GetReasonPhraseFor(statusCode) });
                        return;
                    }
                }

                // With no user-id header and a successful operation, userName is the operation's
                // Value; with the header set, response stays null and userName is the header
                // value.
                string userName = response != null ? response.Value : userId;
                string userEmail = null;

                // The database context covers only this lookup, so it is disposed before the
                // asynchronous Identity calls below.
                using (var dbContext = StudioUtilities.CreateStudioDbContext())
                {
                    var user = StudioUtilities.GetUser(dbContext, userName);
                    userEmail = user.Email;

                }

                // A user without an email is rejected with the fixed code 12001 instead of an
                // operation status.
                if (userEmail == null)
                {
                    context.Response.StatusCode = 400;
                    context.Response.Headers.Add(StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒮᓛᓛᓘᓛ"), new[] { HttpExceptionUtility.GetReasonPhraseFor(12001) });
                    return;
                }

                // Identity is searched by the email, not by the studio user name.
                StudioIdentityUser user1 = await userManager.FindByNameAsync(userEmail);

                if (user1 == null)
                {
                    context.Response.StatusCode = 400;
                    context.Response.Headers.Add(StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒮᓛᓛᓘᓛ"), new[] { HttpExceptionUtility.GetReasonPhraseFor(12001) });
                    return;
                }


                // Two identities are built from the same user: one with the OAuth options'
                // authentication type for the ticket, and one with a type from
                // StringEncryptor.Decrypt that is signed in at the end.
                ClaimsIdentity oAuthIdentity = await userManager.CreateIdentityAsync(user1,
                    context.Options.AuthenticationType);
                ClaimsIdentity cookiesIdentity = await userManager.CreateIdentityAsync(user1,
                    StringEncryptor.Decrypt("ᒬᓘᓘᓔᓒᓎᓜ"));

                
                // add the auth token claim if we have a scope for this 
                if (context.Scope.Contains(StringEncryptor.Decrypt("ᓚ")))
                {
                    // The claim is added only for this scope; a null or empty result from
                    // GetFXAuthTicket rejects the request with 401 instead of issuing a token
                    // without the claim.
                    var authTicket = this.GetFXAuthTicket(context);

                    if (!string.IsNullOrEmpty(authTicket))
                    {
                        oAuthIdentity.AddClaim(new Claim(StringEncryptor.Decrypt("ᒺᒽᓘᓔᓎᓗ"), authTicket));
                    }
                    else
                    {
                        context.Response.StatusCode = 401;
                        context.Response.Headers.Add(StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒮᓛᓛᓘᓛ"), new[] { HttpExceptionUtility.GetReasonPhraseFor(12001) });
                        
                        return;
                    }
                }



                // The user name stored in these properties is copied into the token response later
                // by TokenEndpoint.
                var properties = CreateProperties(user1.UserName);
                var ticket = new AuthenticationTicket(oAuthIdentity, properties);
                // Validated accepts the ticket for token issue, and SignIn then signs the second
                // identity into the OWIN authentication manager for this request.
                context.Validated(ticket);
                context.Request.Context.Authentication.SignIn(cookiesIdentity);
            }
        }

        private string GetFXAuthTicket(OAuthGrantResourceOwnerCredentialsContext context)
        {

            // The method returns null unless the Authorization header begins with "Basic".
            string authorization = context.Request.Headers["Authorization"];

            if (context.Request.Headers["Authorization"] != null)
            {


                if (!string.IsNullOrWhiteSpace(authorization) && authorization.StartsWith("Basic"))
                {
                    string username = "", password = "", dtCSN = "", dtSID = "";
                    // Six characters cover "Basic" and the space after it, so the remainder is the
                    // Base64 payload.
                    const int BASICLENGTH = 6;
                    // Strip Basic from request
                    string encodedUsernamePassword = authorization.Substring(BASICLENGTH);

                    // Decode usename password from Base64 encoded value, which is passed in header as Basic 
                    byte[] decodedBytes = Convert.FromBase64String(encodedUsernamePassword);
                    // The decoded text is split at every colon into positional fields: user name,
                    // password, and then two more values passed to Authenticate. Fields that are
                    // missing stay empty strings, and fields past the fourth are ignored. For
                    // example, "a:b" gives username "a", password "b", and empty dtCSN and dtSID.
                    string[] userNamePassword = Encoding.UTF8.GetString(decodedBytes).Split(':');
                    int elemCount = 0;

                    if (userNamePassword != null)
                    {
                        elemCount = userNamePassword.Length;
                    }

                    if (elemCount > 0)
                    {
                        username = userNamePassword[0];
                    }

                    if (elemCount > 1)
                    {
                        password = userNamePassword[1];
                    }

                    if (elemCount > 2)
                    {
                        dtCSN = userNamePassword[2];
                    }

                    if (elemCount > 3)
                    {
                        dtSID = userNamePassword[3];
                    }

                    // The client is built from a URL in the global settings, and whatever
                    // AuthToken it holds after Authenticate is returned.
                    string url = GlobalSettings.QSettings.QServerURL;
                    var apiClient = new QClient(url);
                    apiClient.Authenticate(username, password, dtCSN, dtSID);

                    var authToken = apiClient.AuthToken;
                    return authToken;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets value of the user agent header in context
        /// </summary>
        /// <param name="context">login request context</param>
		/// <returns> string contains the user agent </returns>
        private static string GetRequestedUserAgent(OAuthGrantResourceOwnerCredentialsContext context)
        {
            string returnVal = null;

            // The header value is used when the key is present; otherwise a fixed default from
            // StringEncryptor.Decrypt is returned.
            if (context.Request.Headers.ContainsKey(StringEncryptor.Decrypt("ᒾᓜᓎᓛᒖᒪᓐᓎᓗᓝ")))
            {
				returnVal = context.Request.Headers[StringEncryptor.Decrypt("ᒾᓜᓎᓛᒖᒪᓐᓎᓗᓝ")];
            }

            return returnVal ?? StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒘᒛᒗᒙ");
        }

        /// <summary>
        /// Gets value of the user id header in context
        /// </summary>
        /// <param name="context">login request context</param>
		/// <returns> string contains the user id </returns>
        private string GetRequestedUserId(OAuthGrantResourceOwnerCredentialsContext context)
        {
            string returnVal = null;

            // A missing header yields null, which sends GrantResourceOwnerCredentials down the
            // credential-check path.
            if (context.Request.Headers.ContainsKey(StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒾᓜᓎᓛᒽᓘᓔᓎᓗ")))
            {
                returnVal = context.Request.Headers[StringEncryptor.Decrypt("ᓁᒖᒫᓕᓞᓎᓋᓎᓊᓖᒖᒼᓝᓞᓍᓒᓘᒾᓜᓎᓛᒽᓘᓔᓎᓗ")];
            }

            return returnVal;
        }

        /// <summary>
        /// Gets value of the language header in request
        /// </summary>
        /// <param name="context">context containing request header</param>
        /// <returns>request language or EN if it doesn't exist</returns>
        private static string GetRequestedLanguage(OAuthGrantResourceOwnerCredentialsContext context)
        {
            // "EN" is returned when the header is missing.
            string language = "EN";

            if (context.Request.Headers.ContainsKey(StringEncryptor.Decrypt("ᒪᓌᓌᓎᓙᓝᒖᒵᓊᓗᓐᓞᓊᓐᓎ")))
            {
                string lang = context.Request.Headers[StringEncryptor.Decrypt("ᒪᓌᓌᓎᓙᓝᒖᒵᓊᓗᓐᓞᓊᓐᓎ")];
                // Only the first comma-separated entry is used, with anything after ";" dropped
                // and whitespace trimmed, and the culture's two-letter code is upper-cased;
                // "fr-CA,fr;q=0.9" becomes "fr-CA" and then "FR".
                CultureInfo ci = new CultureInfo(lang.Split(',')[0].Split(';')[0].Trim());
                language = ci.TwoLetterISOLanguageName.ToUpper();
            }

            return language;
        }

        /// <summary>
        /// Token Endpoint
        /// </summary>
        /// <param name="context">Token Endpoint Context</param>
        /// <returns>Task completion status</returns>
        public override Task TokenEndpoint(OAuthTokenEndpointContext context)
        {
            // Every ticket property, such as the user name entry from CreateProperties, is added
            // as an extra field of the token response.
            foreach (KeyValuePair<string, string> property in context.Properties.Dictionary)
            {
                context.AdditionalResponseParameters.Add(property.Key, property.Value);
            }

            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Validates the client credentials
        /// </summary>
        /// <param name="context">Validate client authentication context</param>
        /// <returns>Task to enable asynchronous execution</returns>
        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // Resource owner password credentials does not provide a client ID.
            if (context.ClientId == null)
            {
                // Requests without a client id are accepted here, while requests that carry one
                // are neither validated nor rejected by this method.
                context.Validated();
            }
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Validates the Client Redirect Uri
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns>Task completion status</returns>
        public override Task ValidateClientRedirectUri(OAuthValidateClientRedirectUriContext context)
        {
            // Only the public client id passes, and only when the redirect URI exactly equals the
            // root of the request URI, meaning the same scheme, host and port with path "/".
            if (context.ClientId == _publicClientId)
            {
                Uri expectedRootUri = new Uri(context.Request.Uri, "/");

                if (expectedRootUri.AbsoluteUri == context.RedirectUri)
                {
                    context.Validated();
                }
            }

            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Create AuthenticationProperties
        /// </summary>
        /// <param name="userName">User Name to include in the properties</param>
        /// <returns>Authentication Properties</returns>
        public static AuthenticationProperties CreateProperties(string userName)
        {
            // The single entry's key comes from StringEncryptor.Decrypt, and its value is the user
            // name.
            IDictionary<string, string> data = new Dictionary<string, string> { { StringEncryptor.Decrypt("ᓞᓜᓎᓛᒷᓊᓖᓎ"), userName } };
            return new AuthenticationProperties(data);
        }
        #endregion
    }
}
