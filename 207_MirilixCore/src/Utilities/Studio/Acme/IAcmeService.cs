/*
 * Declares one asynchronous call that returns OpenID Connect configuration information for an
 * email address.
 */
using Mirilix.Core.Utilities.Studio.Acme.Info;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Studio.Acme
{
    public interface IAcmeService
    {
        Task<OpenIdConnectConfigurationInfo> GetOpenIdInformationAsync(string email);
    }
}
