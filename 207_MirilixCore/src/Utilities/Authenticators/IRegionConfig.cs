using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// RegionConfig defines all of the functionality that is expected for a user pref to be displayed in the ManageMyMirilix tab user info window.
    /// The DefaultRegion determines which auth to use when logging in, even if the project/session has a stored token.
    /// </summary>
    public interface IRegionConfig
    {
        /// <summary>
        /// Will determine if this config is the default config to use when logging in if no other options are present.
        /// </summary>
        bool DefaultRegion { get; set; }

        /// <summary>
        /// icon for left panel of manage account control
        /// </summary>
        string RegionIcon { get; }

        /// <summary>
        /// Region Name for the left panel of the manage account control
        /// </summary>
        string RegionName { get; }
        /// <summary>
        /// DiscoveryAddress has no summary; the names suggest it is where this region's discovery
        /// data lives.
        /// </summary>
        string DiscoveryAddress { get; }
        /// <summary>
        /// The value that that will be used to look for region claim extracted from the access token 
        /// </summary>
        string TokenRegion { get; }
        /// <summary>
        /// Returns the URL used to retrieve users Dashboard URL
        /// Dashboard URL is modified to show more prominent sign in buttons with branding for certain regions
        /// </summary>
        Func<Task<string>> GetSignInURL { get; set; }
        /// <summary>
        /// Returns the OpenID connection for this region
        /// </summary>
        Func<Task<OpenIdConnectConfiguration>> GetOpenIdConfig { get; set; }
        /// <summary>
        /// Returns the Hostname Provider for this region
        /// </summary>
        Func<Task<IHostnameProvider>> GetHostnameProvider { get; }
    }
}
