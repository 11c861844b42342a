// IAcmeService returns it; its callers (087's AcmeService and AuthenticatorHelper) set and read
// these four endpoints of an account's OpenID Connect provider.
namespace Mirilix.Core.Utilities.Studio.Acme.Info
{
    public class OpenIdConnectConfigurationInfo
    {
        public string AuthorizationEndpoint { get; set; }
        public string EndSessionEndpoint { get; set; }
        public string TokenEndpoint { get; set; }
        public string UserInfoEndpoint { get; set; }
    }
}
