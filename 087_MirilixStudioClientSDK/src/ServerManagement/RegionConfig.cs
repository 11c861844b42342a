/*
 * Describes one cloud region for sign-in. Its name, icon, discovery address and token region are
 * read through CloudRegion on every access. The hostname provider, sign-in URL and OpenID
 * configuration are async callbacks supplied from outside.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Client.Discovery.Models;

namespace Mirilix.Studio.Client.SDK.ServerManagement
{
    public class RegionConfig : IRegionConfig
    {
        public bool DefaultRegion { get; set; }
        /// <summary>
        /// Set only by the constructor; a null region makes the four pass-through properties throw
        /// when read.
        /// </summary>
        public CloudRegion CloudRegion { get; }
        public Func<Task<Mirilix.Core.Utilities.Authenticators.IHostnameProvider>> GetHostnameProvider { get; }
        public Func<Task<string>> GetSignInURL { get; set; }
        public string RegionIcon => CloudRegion.CountryFlagXaml;
        public string RegionName => CloudRegion.RegionName;
        public string DiscoveryAddress => CloudRegion.DiscoveryAddress;
        public string TokenRegion => CloudRegion.TokenRegion;
        public Func<Task<OpenIdConnectConfiguration>> GetOpenIdConfig { get; set; }

        public RegionConfig(CloudRegion pCloudRegion, Func<Task<Mirilix.Core.Utilities.Authenticators.IHostnameProvider>> pHostnameProvider)
        {
            CloudRegion = pCloudRegion;
            GetHostnameProvider = pHostnameProvider;
            // A new region is never the default until a caller sets this flag.
            DefaultRegion = false;
        }
    }
}
