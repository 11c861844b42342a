/*
 * Looks up OpenID Connect configuration for an email address by passing each call straight to an
 * AcmeService that the class creates itself.
 */
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Acme;
using Mirilix.Core.Utilities.Studio.Acme.Info;
using Mirilix.Studio.Client.SDK.Services;

namespace Mirilix.Studio.Client.SDK.Connections
{
	public interface IAcmeServiceConnection
	{
		Task<OpenIdConnectConfigurationInfo> GetOpenIdConfig(string email);
	}

	public class AcmeServiceConnection : IAcmeServiceConnection
	{
		private readonly IAcmeService _acmeService;

		public AcmeServiceConnection()
		{
			// Each connection creates its own service here instead of taking one in, so tests must
			// substitute IAcmeServiceConnection.
			_acmeService = new AcmeService();
		}

		public async Task<OpenIdConnectConfigurationInfo> GetOpenIdConfig(string email)
		{
			return await _acmeService.GetOpenIdInformationAsync(email);
		}
	}
}
