/*
 * Maps an OpenID Connect configuration to an Authenticators value by comparing its authorization
 * endpoint with two fixed endpoint URIs. A match on the first gives Google, a match on the second
 * gives Mirilix, and anything else, including a null config, gives None.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Security.Cryptography;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Acme.Info;
using Mirilix.Studio.Client.SDK.Services;
using Mirilix.Studio.Services;

namespace Mirilix.Studio.Client.SDK.Connections
{
    /// <summary>
    /// Determines from the OpenId configuration which authenticator (Google or Active Directory)
    /// is used to sign in.
    /// </summary>
    internal class AuthenticatorHelper
    {
        public enum Authenticators
        {
            Mirilix,
            Google,
            AzureOpenIdV1,
            None
        }

        public static Authenticators DetermineAuthenticatorType(OpenIdConnectConfigurationInfo config)
        {
            // A missing configuration counts as no authenticator rather than as an error.
            if (config == null)
                return Authenticators.None;

            // The endpoint string must be absolute and non-null, because the Uri constructor
            // throws otherwise. The match uses Uri equality rather than string equality.
            if (new Uri(config.AuthorizationEndpoint) == GoogleAuthEndPoint)
                return Authenticators.Google;
            
            if (new Uri(config.AuthorizationEndpoint) == FensavioAuthEndPoint)
                return Authenticators.Mirilix;
            
            return Authenticators.None;
        }

        private static readonly Uri GoogleAuthEndPoint = new Uri("https://accounts.google.com/o/oauth2/v2/auth");
        private static readonly Uri FensavioAuthEndPoint = new Uri("https://login.microsoftonline.com/common/oauth2/authorize");
    }
}
