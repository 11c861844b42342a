using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A discovery hostname provider that is handed out only once its lookup has run, so its
    /// endpoints can be read at once without waiting on Initialized.
    /// </summary>
    public class DiscoveryHostnameProviderAsync : DiscoveryHostnameProvider
    {
        private DiscoveryHostnameProviderAsync(Uri uri, IStudioLogger logger)
            : base(uri, logger)
        {
        }

        public static async Task<DiscoveryHostnameProviderAsync> CreateAsync(Uri uri, IStudioLogger logger = null)
        {
            var provider = new DiscoveryHostnameProviderAsync(uri, logger);
            await Task.Run(() => provider.Initialized.WaitOne()).ConfigureAwait(false);
            return provider;
        }
    }
}
