// Stand-in for Microsoft.Owin.Security.OAuth's bearer-token authentication: the options and the extension that puts its
// middleware into the pipeline. Nothing here reads a token: the middleware only holds what the pipeline was given.
using System;
using Microsoft.Owin.Security.OAuth;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthBearerAuthenticationOptions
    {
        public OAuthBearerAuthenticationOptions()
        {
            AuthenticationType = "Bearer";
        }

        public string AuthenticationType { get; set; }

        public string Realm { get; set; }
    }

    public class OAuthBearerAuthenticationMiddleware
    {
        public OAuthBearerAuthenticationMiddleware(object next, global::Owin.IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            Next = next;
            Options = options;
        }

        public object Next { get; private set; }

        public OAuthBearerAuthenticationOptions Options { get; private set; }
    }
}

namespace Owin
{
    public static class OAuthBearerAuthenticationExtensions
    {
        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }
            app.Use(typeof(OAuthBearerAuthenticationMiddleware), app, options);
            return app;
        }
    }
}
