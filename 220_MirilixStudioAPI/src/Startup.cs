using Microsoft.Owin;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.OAuth;
using Mirilix.Auth.Server;
using Owin;

namespace Mirilix.Studio.API
{
    /// <summary>
    /// The Web API's OWIN start: the sign-in cookie that the OAuth provider issues and the account
    /// controller's Logout clears, then the token endpoint, where 105's provider signs users in with
    /// their Studio accounts, and bearer tokens read on every request.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// The token endpoint's options. Their access token format is set when the pipeline is
        /// built; the account controller reads it.
        /// </summary>
        public static OAuthAuthorizationServerOptions OAuthOptions { get; private set; }

        static Startup()
        {
            // Clients post their sign-in to "token" under the auth host.
            OAuthOptions = new OAuthAuthorizationServerOptions
            {
                TokenEndpointPath = new PathString("/token"),
                Provider = new ApplicationOAuthProvider()
            };
        }

        public void Configuration(IAppBuilder app)
        {
            app.UseCookieAuthentication(new CookieAuthenticationOptions());
            app.UseOAuthBearerTokens(OAuthOptions);
        }
    }
}
