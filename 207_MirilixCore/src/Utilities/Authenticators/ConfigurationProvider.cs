/*
 * Fetches a JSON configuration document from the given address and converts it into an
 * OpenIdConnectConfiguration. GetConfiguration reads the response body as text, then the
 * translation step deserializes it with Newtonsoft.Json and copies the endpoint values into a new
 * object. Any failure along the way is logged and then rethrown to the caller.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Authenticators
{
    public class ConfigurationProvider : IConfigurationProvider
    {
        public async Task<OpenIdConnectConfiguration> GetConfiguration(string configAddress)
        {
            try
            {
                // A new client is created on each call and disposed when the try block exits.
                using var httpClient = UtilitiesFactory.Worker.GetHttpClientFactory().Create();
                // A non-success status throws here; only a successful response body is read and
                // passed to translation.
                var res = await (await httpClient.GetAsync(configAddress)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                return DeserializeOldConfigStream.TranlsateOldConfig(res);
            }
            catch (Exception e)
            {
                Logger.Value.Err("Configuration Provider", e.ToString(), e);
                // The bare throw keeps the original stack trace, so callers still see the failure
                // after it is logged.
                throw;
            }
        }

        /// <summary>
        /// The logger is resolved from the factory the first time an error is logged, not when the
        /// provider is constructed.
        /// </summary>
        protected Lazy<ILogger> Logger = new Lazy<ILogger>(() => UtilitiesFactory.Worker.GetLogger());
    }

    internal class DeserializeOldConfigStream
    {
        public static OpenIdConnectConfiguration TranlsateOldConfig(String serializedOldConfig)
        {
            var OldConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<OpenIdConnectConfigurationInfo>(serializedOldConfig);

            // Only these five endpoint values are carried into the returned configuration.
            return new OpenIdConnectConfiguration()
            {
                AuthorizationEndpoint = OldConfig.AuthorizationEndpoint,
                TokenEndpoint = OldConfig.TokenEndpoint,
                EndSessionEndpoint = OldConfig.EndSessionEndpoint,
                UserInfoEndpoint = OldConfig.UserInfoEndpoint,
                CheckSessionIframe = OldConfig.CheckSessionIframe,             
            };
        }
    }
}
