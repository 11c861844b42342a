/*
 * Lazily loads three pieces of global discovery data, each cached in its own field and guarded by
 * its own one-slot semaphore. The global index is fetched first and supplies the URLs for the
 * studio configuration and the cloud region mappings, which are then fetched through clients from
 * the factory. The configuration is mirrored to a JSON file at the given path and read back from
 * it when the endpoint fails, while the region mappings have no file fallback. GetRegion resolves
 * a locale against the configuration.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Client.Discovery.Factories;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Newtonsoft.Json;

namespace Mirilix.Core.Utilities.Client.Discovery.Services
{
    public class GlobalDiscoveryService : IGlobalDiscoveryService
    {
        private readonly IGlobalDiscoveryClientFactory _globalDiscoveryClientFactory;
        private readonly string _path;
        private readonly ILogger _logger;

        /// <summary>
        /// Resource names looked up in GlobalIndex.Resources, whose comparer ignores case.
        /// </summary>
        private const string STUDIO_KEY = "studio";
        private const string CLOUD_REGION_MAPPINGS_KEY = "cloudregionmappings";

        private CloudRegionMappings _cloudRegionMappings;
        private GlobalConfiguration _configuration;
        private GlobalIndex _globalIndex;
        /// <summary>
        /// Three separate semaphores are needed because GetConfiguration and GetCloudRegionMappings
        /// still hold their own semaphore when they reach GetGlobalIndex. SemaphoreSlim is not
        /// reentrant, so a single shared one would deadlock.
        /// </summary>
        private readonly SemaphoreSlim _cloudRegionMappingsSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _configSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _indexSemaphore = new SemaphoreSlim(1, 1);

        public GlobalDiscoveryService(IGlobalDiscoveryClientFactory globalDiscoveryClientFactory, string path, ILogger logger = null)
        {
            _globalDiscoveryClientFactory = globalDiscoveryClientFactory ?? throw new ArgumentNullException(nameof(globalDiscoveryClientFactory));
            _path = path ?? throw new ArgumentNullException(nameof(path));
            _logger = logger;
        }

        public async Task<CloudRegionMappings> GetCloudRegionMappings()
        {
            await _cloudRegionMappingsSemaphore.WaitAsync();

            try
            {
                // A result with no cloud regions, such as the empty fallback after a failure, does
                // not count as cached, so the next call fetches again.
                if (_cloudRegionMappings?.CloudRegions.Count > 0)
                {
                    return _cloudRegionMappings;
                }

                var result = await CreateCloudRegionMapping();
                return _cloudRegionMappings = result;
            }
            finally
            {
                _cloudRegionMappingsSemaphore.Release();
            }
        }

        public async Task<GlobalConfiguration> GetConfiguration()
        {
            await _configSemaphore.WaitAsync();

            try
            {
                // Unlike the region mappings, any configuration is kept once created, including
                // the empty one returned when both the endpoint and the file fail.
                if (_configuration == null)
                {
                    _configuration = await CreateConfiguration();
                }

                return _configuration;
            }
            finally
            {
                _configSemaphore.Release();
            }
        }

        public async Task<GlobalIndex> GetGlobalIndex()
        {
            await _indexSemaphore.WaitAsync();

            try
            {
                // Only a non-null index is stored. If the factory throws, nothing is cached,
                // finally still releases the semaphore, and the exception reaches the caller.
                return _globalIndex ??= await _globalDiscoveryClientFactory.CreateGlobalIndex();
            }
            finally
            {
                _indexSemaphore.Release();
            }
        }

        public async Task<StudioRegion> GetRegion(string locale)
        {
            var configuration = await GetConfiguration();
            
            // Example: with Mappings {"en-GB": "en-US"}, a locale of "en-gb" becomes "en-US" and
            // that StudioRegion is returned. An unmapped locale is looked up as given, and a
            // missing region gives null.
            if(configuration.Mappings.TryGetValue(locale, out var mappedLocale))
            {
                locale = mappedLocale;
            }

            return configuration.StudioRegions.TryGetValue(locale, out var region) ? region : null;
        }

        private async Task<GlobalConfiguration> CreateConfiguration()
        {
            try
            {
                var globalIndex = await GetGlobalIndex();

                // The indexer throws when the index has no studio entry; that exception is caught
                // below and leads to the file fallback.
                var url = globalIndex.Resources[STUDIO_KEY];

                var client = _globalDiscoveryClientFactory.CreateConfigurationClient(url);
                var config = await client.Get();

                try
                {
                    File.WriteAllText(_path, JsonConvert.SerializeObject(config, Formatting.Indented));
                }
                catch (Exception ex)
                {
                    _logger?.Err(nameof(GlobalDiscoveryService), "error writing cache", ex);
                }

                return config;
            }
            catch (Exception ex)
            {
                _logger?.Err(nameof(GlobalDiscoveryService), "error checking endpoint", ex);
            }

            if (File.Exists(_path))
            {
                try
                {
                    return JsonConvert.DeserializeObject<GlobalConfiguration>(File.ReadAllText(_path));
                }
                catch (Exception ex)
                {
                    _logger?.Err(nameof(GlobalDiscoveryService), "error reading cache", ex);

                    try
                    {
                        File.Delete(_path);
                    }
                    catch (Exception deleteEx)
                    {
                        _logger?.Err(nameof(GlobalDiscoveryService), "error deleting invalid cache", deleteEx);
                    }
                }
            }

            return new GlobalConfiguration();
        }

        private async Task<CloudRegionMappings> CreateCloudRegionMapping()
        {
            try
            {
                var globalIndex = await GetGlobalIndex();

                var url = globalIndex.Resources[CLOUD_REGION_MAPPINGS_KEY];

                var client = _globalDiscoveryClientFactory.CreateCloudRegionMappingsClient(url);
                return await client.Get();
            }
            catch (Exception ex)
            {
                _logger?.Err(nameof(GlobalDiscoveryService), "error retrieving cloudregionmappings endpoint", ex);
            }

            // A failed index fetch, a missing entry or a failed mappings fetch all end here with
            // empty mappings, which GetCloudRegionMappings fetches again on its next call.
            return new CloudRegionMappings();
        }
    }
}
