using System;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.Http.ModelBinding;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// accessed via /Account
    /// </summary>
    [RoutePrefix("Account")]
    [Authorize]
    public class AccountController : AStudioApiController
    {
        /// <summary>
        /// Not referenced in this class.
        /// </summary>
        private const string LocalLoginProvider = "Local";

        /// <summary>
        /// Parameterless constructor for the Web API activator; it takes the token format from the
        /// OWIN startup options.
        /// </summary>
        public AccountController() 
            : this(Startup.OAuthOptions.AccessTokenFormat)
        {
        }

        /// <summary>
        /// Initialize a new instance of the AccountController class
        /// </summary>
        /// <param name="accessTokenFormat">access token format</param>
        public AccountController(ISecureDataFormat<AuthenticationTicket> accessTokenFormat)
        {
            this.AccessTokenFormat = accessTokenFormat;
        }

        /// <summary>
        /// Gets the secure access token format
        /// </summary>
        public ISecureDataFormat<AuthenticationTicket> AccessTokenFormat { get; private set; }

        /// <summary>
        /// Logs the user out
        /// </summary>
        [Route("Logout")]
        [HttpPost]
        public IHttpActionResult Logout()
        {
            // sign out of the cookie authentication
            this.Authentication.SignOut(CookieAuthenticationDefaults.AuthenticationType);

            return this.Ok();
        }

        /// <summary>
        /// Changes the user's password
        /// </summary>
        /// <param name="model">model</param>
        /// <returns>action result</returns>
        [HttpPost]
        [Route("ChangePassword")]
        [AllowAnonymous]
        public IHttpActionResult ChangePassword(ChangePasswordDto model)
        {
            // UserName is passed as the email. The action is anonymous, so the operation must
            // check the old password itself.
            var request = new ChangePasswordRequest { UserEmail = model.UserName, OldPassword = model.OldPassword, NewPassword = model.NewPassword };
            // A failed change surfaces as the exception thrown inside Execute, never through the
            // return value.
            this.Execute<StudioOperationChangePassword, ChangePasswordRequest>(request);

            return this.Ok();
        }

        /// <summary>
        /// Sends a lost password email
        /// </summary>
        /// <param name="email">base64 encoded string</param>
        /// <returns>action result</returns>
        [AllowAnonymous]
        [HttpPost]
        [Route("LostPassword")]
        public IHttpActionResult LostPassword(string email)
        {
            // The email arrives REST-encoded in the query string and is decoded before use. A null
            // email goes straight to the decoder.
            var request = new LostPasswordRequest { Email = RestStringEncoding.RestStringDecode(email) };
            this.Execute<StudioOperationLostPassword, LostPasswordRequest>(request);
            // Returns 200 once the operation succeeds, whatever it did with the address.
            return this.Ok();
        }

        /// <summary>
        /// Determines if an account exists
        /// </summary>
        /// <param name="email">the user's email</param>
        /// <returns>200 if the user exists, 404 otherwise</returns>
        [Route("{email}")]
        [HttpGet]
        public IHttpActionResult Get(string email)
        {
            // GET Account/{email}
            var request = new AccountExistsRequest { UserEmail = RestStringEncoding.RestStringDecode(email) };
            // A response of any other type, or null, is treated like false and gives 404.
            var response = this.Execute<StudioOperationAccountExists, AccountExistsRequest>(request) as BasicStudioResponse<bool>;
            if (null != response && response.Value)
            {
                return this.Ok();
            }

            return this.NotFound();
        }

        /// <summary>
        /// Get identity
        /// </summary>
        /// <returns>identity dto</returns>
        [HttpGet]
        [Route("Identity")]
        public IdentityDto Identity()
        {
            var request = new GetIdentityRequest();
            // Runs under the caller's identity captured in Execute, so the request object carries
            // no fields.
            var response = this.Execute<StudioOperationGetIdentity, GetIdentityRequest>(request) as BasicStudioResponse<GetIdentityResponse>;
            if (null != response)
            {
                var identity = this.dtoConverter.Convert<IdentityDto>(response.Value);
                return identity;
            }

            // A null result serializes as an empty or null body with 200, not 404.
            return null;
        }

        /// <summary>
        /// Get a studio token for the current user
        /// </summary>
        /// <returns>studio token</returns>
        [HttpGet]
        [Route("StudioUserToken")]
        public string StudioUserToken()
        {
            var request = new GetStudioTokenViaRestRequest();
            // The token is produced for the authenticated user held in the operation's Identity.
            var response = this.Execute<StudioOperationGetStudioTokenViaRest, GetStudioTokenViaRestRequest>(request) as BasicStudioResponse<string>;
            if (null != response)
            {
                return response.Value;
            }

            return null;
        }

        /// <summary>
        /// Creates a new user
        /// </summary>
        /// <param name="model">new user data</param>
        /// <returns>account create response dto</returns>
        [Route("")]
        [HttpPost]
        [AllowAnonymous]
        public AccountCreateResponseDto Post(AccountCreateDto model)
        {
            // POST Account/
            var request = this.dtoConverter.Convert<CreateAccountRequest>(model);
            // New accounts always get the language "EN", whatever the client sent or
            // Accept-Language says.
            request.Language = "EN";
            // The int value is returned to the client as UserID.
            var response = this.Execute<StudioOperationCreateAccount, CreateAccountRequest>(request) as BasicStudioResponse<int>;
            if (null != response)
            {
                return new AccountCreateResponseDto { UserID = response.Value };
            }

            return null;
        }

        /// <summary>
        /// Updates a user account
        /// </summary>
        /// <param name="model">account update</param>
        /// <returns>action result</returns>
        [Route("")]
        [HttpPut]
        public IHttpActionResult Put(AccountUpdateDto model)
        {
            // PUT Account/
            var request = this.dtoConverter.Convert<UpdateAccountWebRequest>(model);
            this.Execute<StudioOperationUpdateAccountWeb, UpdateAccountWebRequest>(request);
            return this.Ok();
        }

        private IAuthenticationManager Authentication
        {
            // Needs an OWIN context on the request; it is reached only from Logout.
            get { return Request.GetOwinContext().Authentication; }
        }

        /// <summary>
        /// Null means success; callers return the result only when it is non-null.
        /// </summary>
        private IHttpActionResult GetErrorResult(IdentityResult result)
        {
            if (result == null)
            {
                return this.InternalServerError();
            }

            if (!result.Succeeded)
            {
                if (result.Errors != null)
                {
                    foreach (string error in result.Errors)
                    {
                        ModelState.AddModelError("", error);
                    }
                }

                // Errors may be null or empty, which leaves ModelState valid, so a plain 400 is
                // returned.
                if (ModelState.IsValid)
                {
                    return this.BadRequest();
                }

                return this.BadRequest(ModelState);
            }

            return null;
        }
    }
}
