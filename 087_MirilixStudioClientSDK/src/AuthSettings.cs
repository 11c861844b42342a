/*
 * Holds an ADFS host key, authentication mode and identity provider as public fields.
 */
using System;
namespace Mirilix.Studio.Client.SDK
{
    public class AuthSettings
    {
        public String AdfsServerHostNameKey;
        public AuthenticationMode AuthenticationMode;
        public IdentityProvider IdentityProvider;
    }
}
