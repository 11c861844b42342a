/*
 * Declares an asynchronous lookup that returns a list of Api entries, with two analyzer warnings
 * turned off around it.
 */
#pragma warning disable CA1069 // Enums values should not be duplicated
#pragma warning disable CA1812

using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Discovery {
	public interface IDiscoveryClient {
		Task<List<Api>> GetApisAsync();
	}
}
#pragma warning restore CA1069 // Enums values should not be duplicated
#pragma warning restore CA1812
