/*
 * Extends IExpiringAuthenticator with a GetUserTokenAndEmail overload that adds region configs,
 * redirect, refresh-exception and sign-out callback options, plus OpenID configuration lookup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Authenticators
{
    public interface IOpenIdAuthenticator : IExpiringAuthenticator
    {
        //Throws UserCanceledException
        Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, List<IRegionConfig> pRegionConfigList, bool noPrompt, bool pForcePrompt = false, bool pContainRefreshTokenExceptions = false, bool pAllowRedirects = false, 
            Func<bool, bool, Task> pCallbackToSignOut = null, bool clearToken = false, bool pForceRefreshToken = false);

        /// <summary>
        /// Gives the configuration location as a Uri, while GetConfiguration takes its address as a
        /// string.
        /// </summary>
        Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider);
        Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl);
    }
}
