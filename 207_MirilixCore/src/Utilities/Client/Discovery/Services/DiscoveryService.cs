/*
 * Loads the list of APIs once per instance and keeps it as an Id-keyed dictionary. GetApis
 * serializes that first load behind a semaphore. CreateApis asks a factory-made client for the
 * list and mirrors it to a JSON file at the given path; on any failure it falls back to that file,
 * then to an empty dictionary. GetApi is a lookup on the same cached result.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Client.Discovery.Factories;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Newtonsoft.Json;
using Api = Mirilix.Core.Utilities.Client.Discovery.Models.Api;

namespace Mirilix.Core.Utilities.Client.Discovery.Services
{
    public class DiscoveryService : IDiscoveryService
    {
        private readonly IDiscoveryClientFactory _discoveryClientFactory;
        private readonly string _path;
        private readonly ILogger _logger;

        /// <summary>
        /// Null until the first GetApis finishes, and unchanged afterwards, even when that load
        /// produced an empty dictionary, so a failed first load is not retried by this instance.
        /// </summary>
        private ImmutableDictionary<string, Api> _apis;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public DiscoveryService(IDiscoveryClientFactory discoveryClientFactory, string path, ILogger logger = null)
        {
            _discoveryClientFactory = discoveryClientFactory ?? throw new ArgumentNullException(nameof(discoveryClientFactory));
            _path = path ?? throw new ArgumentNullException(nameof(path));
            _logger = logger;
        }

        public async Task<ImmutableDictionary<string, Api>> GetApis(bool fallbackToDefault = true)
        {
            await _semaphore.WaitAsync();
            
            try
            {
                // fallbackToDefault only reaches the factory on the loading call; later calls get
                // the cached dictionary whatever they pass.
                if (_apis == null)
                {
                    _apis = await CreateApis(fallbackToDefault);
                }
                
                return _apis;                
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task<Api> GetApi(string id, bool fallbackToDefault = true)
        {
            // Gives null when the id is absent, including after a load that ended empty.
            return (await GetApis(fallbackToDefault)).TryGetValue(id, out var api) ? api : null;
        }

        private async Task<ImmutableDictionary<string, Api>> CreateApis(bool fallbackToDefault = true)
        {
            try
            {
                var apis = await (await _discoveryClientFactory.CreateClient(fallbackToDefault)).GetApis();
                
                try
                {
                    // The full list is written before de-duplication. A failed write is only
                    // logged, so an unwritable path never blocks the live result.
                    File.WriteAllText(_path, JsonConvert.SerializeObject(apis, Formatting.Indented));
                }
                catch (Exception ex)
                {
                    _logger?.Err(nameof(DiscoveryService), "error writing cache", ex);
                }

                // Distinct keeps the first Api for each Id, which keeps ToImmutableDictionary from
                // failing when the service repeats an Id.
                return apis.Distinct(Models.ApiIdComparer.Default).ToImmutableDictionary(e => e.Id);
            }
            catch (Exception ex)
            {
                _logger?.Err(nameof(DiscoveryService), "error checking endpoint", ex);
            }

            if (File.Exists(_path))
            {
                try
                {
                    return JsonConvert.DeserializeObject<ImmutableList<Api>>(File.ReadAllText(_path)).Distinct(Models.ApiIdComparer.Default).ToImmutableDictionary(e => e.Id);                    
                }
                catch (Exception ex)
                {
                    _logger?.Err(nameof(DiscoveryService), "error reading cache", ex);

                    try
                    {
                        // An unreadable or malformed cache file is deleted so later loads do not
                        // hit it again; a failed delete is only logged.
                        File.Delete(_path);
                    }
                    catch (Exception deleteEx)
                    {
                        _logger?.Err(nameof(DiscoveryService), "error deleting invalid cache", deleteEx);
                    }
                }
            }
            
            return ImmutableDictionary<string, Api>.Empty;
        }
    }
}
