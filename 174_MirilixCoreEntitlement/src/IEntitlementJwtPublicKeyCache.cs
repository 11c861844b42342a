/*
 * Holds a public key fetched asynchronously from an endpoint, read back through a try-pattern
 * getter.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Entitlement.Models;
using Newtonsoft.Json;

namespace Mirilix.Core.Entitlement
{
	public interface IEntitlementJwtPublicKeyCache
	{
		bool TryGetPublicKey(out string publicKey);
		Task UpdatePublicKeyCacheAsync(string publicKeyEndpoint);
	}
}
