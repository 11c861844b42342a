/*
 * Reads flag values through the LaunchDarkly client SDK for one user. InitializeCloudFlagsClient
 * must run first. It builds the user context, picks the mobile key for the release environment,
 * looks up the relay proxy endpoint through the global discovery service and starts the client.
 * Until then, and after Dispose, GetAllFlagIds returns null and GetBoolValue returns the given
 * default.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Dependencies;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.FeatureFlags.Core
{
    public class LaunchDarklyCloudFeatureFlags : ICloudFeatureFlags, IDisposable
    {
        private LdClient _client;
        private const string DEV_MOBILE_KEY = "YOUR_DEV_MOBILE_KEY";
        private const string QA_MOBILE_KEY = "YOUR_QA_MOBILE_KEY";
        private const string STAGING_MOBILE_KEY = "YOUR_STAGING_MOBILE_KEY";
        private const string PROD_MOBILE_KEY = "YOUR_PROD_MOBILE_KEY";

        private const string GDS_FLAGS_RELAY = "flagsrelay";

        private ILogger _logger;

        public bool InitializeCloudFlagsClient(Dictionary<string, string> userContext, ReleaseEnvironmentEnum environment, ILogger logger)
        {
            _logger = logger;
            // The key entry must be present, since the Dictionary indexer throws
            // KeyNotFoundException otherwise; the caller in FeatureFlags catches it.
            var userBuilder = Context.Builder(userContext[FeatureFlags.BBID_KEY]);
            foreach (var context in userContext)
            {
                // The key entry is used once as the context key and is not repeated as an
                // attribute.
                if (context.Key == FeatureFlags.BBID_KEY) { continue; }

                userBuilder.Set(context.Key, context.Value);
            }
            var user = userBuilder.Build();
            var waitTime = TimeSpan.FromSeconds(5);

            string mobileKey = null;
            switch (environment)
            {
                case ReleaseEnvironmentEnum.Development:
                    mobileKey = DEV_MOBILE_KEY;
                    break;
                case ReleaseEnvironmentEnum.Test:
                    mobileKey = QA_MOBILE_KEY;
                    break;
                case ReleaseEnvironmentEnum.Staging:
                    mobileKey = STAGING_MOBILE_KEY;
                    break;
                case ReleaseEnvironmentEnum.Production:
                // Any environment not matched above uses the production key.
                default:
                    mobileKey = PROD_MOBILE_KEY;
                    break;
            }

            var appMetadata = UtilitiesFactory.Worker.GetBrand();
            // Example: major 21, minor 1 and patch 3 give 21.1.3.
            string productVersion = $"{appMetadata.MajorVersion}.{appMetadata.MinorVersion}.{appMetadata.PatchNumber}";
            var config = Configuration.Builder(mobileKey, ConfigurationBuilder.AutoEnvAttributes.Enabled)
                .ApplicationInfo(Components.ApplicationInfo()
                    .ApplicationId(appMetadata.ProductName)
                    .ApplicationName(appMetadata.ProductName)
                    .ApplicationVersion(productVersion)
                    .ApplicationVersionName(productVersion))
                .ServiceEndpoints(Components.ServiceEndpoints().RelayProxy(GetFlagsProxyUrl()))
                .Build();

            // Init waits up to five seconds for the first flag values; the result only reports
            // whether a client object came back.
            _client = LdClient.Init(config, user, waitTime);
            return _client != null;
        }

        private string GetFlagsProxyUrl()
        {
            string flagsRelayUrl = $"https://flags-relay.example"; //Default value

            // Running the lookup on the thread pool and blocking on Result keeps this method
            // synchronous for the configuration builder.
            var task = Task.Run(async () =>
            {
                return await DiscoverFlagsRelayProxy();
            });

            // A null or empty discovery result falls back to the default relay endpoint.
            return string.IsNullOrEmpty(task.Result) ? flagsRelayUrl : task.Result;
        }

        private async Task<string> DiscoverFlagsRelayProxy()
        {
            var _url = "";
            try
            {
                var indexdata = await UtilitiesFactory.Worker.GetGlobalDiscoveryService().GetGlobalIndex();
                // On a missing entry TryGetValue sets _url to null, and a null index keeps the
                // empty string; both lead the caller to the default.
                indexdata?.Resources.TryGetValue(GDS_FLAGS_RELAY, out _url);
            }
            catch (Exception e)
            {
                // Errors are logged and give an empty result rather than stopping initialization.
                _logger?.Err(nameof(LaunchDarklyCloudFeatureFlags), "Failed to fetch flags relay endpoint from gds", e);
            }
            return _url;
        }

        public ICollection<string> GetAllFlagIds()
        {
            // Null without a client; ReadAndSaveCloudFlags replaces that with an empty list.
            return _client?.AllFlags().Keys;
        }

        public bool GetBoolValue(string key, bool defaultValue = false)
        {
            return _client?.BoolVariation(key, defaultValue) ?? defaultValue;
        }
        public void Dispose()
        {
            _client?.Dispose();
            // Clearing the field makes a second Dispose harmless and sends later reads to their
            // defaults.
            _client = null;
        }
    }
}
