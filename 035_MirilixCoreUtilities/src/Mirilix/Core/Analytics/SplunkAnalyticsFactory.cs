using Mirilix.Core.Analytics;
using Mirilix.Core.Client;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.IO;

using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Core.Analytics
{
    /// <summary>
    /// A factory for <see cref="Analytics" /> and <see cref="DisabledAnalytics" /> instances that use a
    /// splunk HTTP collector.
    /// </summary>
    public class SplunkAnalyticsFactory
    {
        #region Public/Abstract/Virtual Methods
        /// <summary>
        /// The number of days of lifespan for the analytics environment field cache
        /// </summary>
        private const int CACHE_EXPIRATION_TIME_IN_DAYS = 7;

        /// <summary>
        /// Creates an instance of <see cref="Analytics" /> or <see cref="DisabledAnalytics" />
        /// depending on whether analytics are enabled in the registry.
        /// </summary>
        /// <param name="directoryFactory">A directory factory</param>
        /// <param name="fileFactory">A file factory</param>
        /// <param name="environmentInfo">An environment info instance</param>
        /// <param name="httpClientFactory">An http client factory</param>
        /// <param name="discoveryService">An instance of a discovery service</param>
        /// <param name="logger">An instance of a logger used by many classes</param>
        /// <returns>An instance of <see cref="Analytics" /> or <see cref="DisabledAnalytics" />
        /// </returns>
        public IAnalytics Create(IDirectorySourceFactory directoryFactory,
            IFileSourceFactory fileFactory,
            IEnvironmentInfo environmentInfo,
            IHttpClientFactory httpClientFactory,
            IDiscoveryService discoveryService,
            ILogger logger = null)
        {
            // An executing assembly whose full name contains "plugin" in any case counts as the
            // plugin build; every other assembly counts as Windows. That choice picks both the
            // storage folder and the collector token.
            bool isWindows = System.Reflection.Assembly.GetExecutingAssembly().FullName.IndexOf("plugin", StringComparison.OrdinalIgnoreCase) == -1;
            // Path provider
            IAnalyticsPathProvider analyticsPathProvider = new WinAnalyticsPathProvider(
                isWindows ? directoryFactory.Create(LocalDirectorySource.GetSpecialFolderPath(BBFolders.UserConfiguration))
                          : directoryFactory.Create(Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.UserConfiguration), "Plugins")), fileFactory, false);
            // Writer
            IAnalyticsWriter writer = new AnalyticsWriter(analyticsPathProvider, logger);
            // API KEY
            var apiKey = isWindows ? "YOUR_SPLUNK_HEC_TOKEN" : "YOUR_PLUGIN_SPLUNK_HEC_TOKEN";
            // Splunk Client
            ISplunkClientFactory splunkClientFactory = new SplunkClientFactory(
                httpClientFactory,
                discoveryService,
                apiKey);
            // Uploader
            IAnalyticsUploader uploader = new SplunkAnalyticsUploader(analyticsPathProvider, splunkClientFactory, logger, true);
            // registry helper
            IAnalyticsRegistryHelper analyticsRegistryHelper = new WinAnalyticsRegistryHelper(
                "HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\",
                "HKEY_CURRENT_USER\\Software\\Mirilix Software\\",
                new BBRegistry());

            // Disable if needed
            if (!analyticsRegistryHelper.AnalyticsEnabled)
            {
                // Disabled analytics still get the writer and uploader, but with no properties, so
                // no user id or session id is read and the session counter is not bumped.
                List<KeyValuePair<string, string>> propertiesD = new List<KeyValuePair<string, string>>();
                return new DisabledAnalytics(writer, uploader, propertiesD.ToArray());
            }

            // Reading AnalyticsIncrementSessionId advances the stored session counter, so this
            // array is built only on the enabled path and once per Create call.
            var properties = new[]
            {
                new KeyValuePair<string, string>("appVer", environmentInfo.GetApplicationVersion()),
                new KeyValuePair<string, string>("uT", analyticsRegistryHelper.IsAnalyticsInternalUser ? "1" : "0"),
                new KeyValuePair<string, string>("uid", analyticsRegistryHelper.AnalyticsUserId.ToString()),
                new KeyValuePair<string, string>("sessId", analyticsRegistryHelper.AnalyticsIncrementSessionId().ToString()),
            };

            // Environment fields
            var environmentFields = CreateEnvironmentFields(environmentInfo, logger);

            // Construct the analytics hasher
            IAnalyticsHasher analyticsHasher = new AnalyticsHasher(analyticsRegistryHelper.AnalyticsMachineUniqueSalt);
            return new Analytics(
                writer,
                uploader,
                properties,
                environmentFields,
                analyticsHasher,
                logger);
        }

        /// <summary>
        /// Check if the cache file exists; No: clear old cache and return empty; Yes: return the cached environment fields to caller
        /// </summary>
        /// <param name="logger"></param>
        private Dictionary<string, string> GetCachedEnvironmentFields(string cacheFileName, ILogger logger)
        {
            // A missing file or one written 7 or more days ago gives an empty dictionary. The
            // caller treats empty as "no cache" and rewrites the file.
            var dictForEnvironment = new Dictionary<string, string>();
            // Check the cache file existing or not
            if (!File.Exists(cacheFileName) ||
                ((DateTime.Now - File.GetLastWriteTime(cacheFileName)).TotalDays >= CACHE_EXPIRATION_TIME_IN_DAYS))
            {
                // An expired cache file is not deleted here. The caller overwrites it.
                return dictForEnvironment;
            }
            // A read error is logged and whatever pairs were read before it are kept. A line with
            // no '=' throws on index 1 and ends the read at that point.
            try
            {
                // Yes: Read the file content into a dictionary
                using (var srReader = new StreamReader(new FileStream(cacheFileName, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = srReader.ReadLine()) != null)
                    {
                        // Only the text before the second '=' is kept as the value. For example
                        // "loc=a=b" stores "a".
                        var keyValuePair = line.Split('=');
                        dictForEnvironment[keyValuePair[0]] = keyValuePair[1];
                    }
                }
            }
            catch (Exception e)
            {
                logger.Err(e);
            }
            return dictForEnvironment;
        }

        /// <summary>
        /// Writes exactly the two keys that GetCachedEnvironmentFields reads back, in the form
        /// key=value, and overwrites any earlier file. Failures are logged and the cache is
        /// skipped.
        /// </summary>
        private void WriteEnvironmentFieldsCache(string cacheFileName, ILogger logger, string cpuModel, string location)
        {
            try
            {
                using (var srWriter = new StreamWriter(cacheFileName, false))
                {
                    srWriter.WriteLine("cpu=" + cpuModel);
                    srWriter.WriteLine("loc=" + location);
                }
            }
            catch (Exception e)
            {
                logger.Err(e);
            }
        }

        /// <summary>
        /// Called from Create() method to make a list of field value standing for an entire environment
        /// </summary>
        /// <param name="environmentInfo"></param>
        /// <param name="logger"></param>
        protected IReadOnlyList<KeyValuePair<string, string>> CreateEnvironmentFields(
            IEnvironmentInfo environmentInfo,
            ILogger logger)
        {
            // Check the environment file cache is exists or not
            var cacheFileName = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.Logs_), "AnalyticsEnvironmentFieldCache.txt");
            // A missing or expired cache yields an empty dictionary, so cpu and loc are queried
            // fresh below and the cache is written again.
            var dictForEnvironment = GetCachedEnvironmentFields(cacheFileName, logger);

            // Create a list of field value standing for an entire environment
            var list = new List<KeyValuePair<string, string>>();
            // Each field is added on its own. A factory that throws drops only that key from the
            // result, so the list can be shorter than the full field set. The result tells whether
            // the field was added.
            Func<Func<KeyValuePair<string, string>>, bool> gc = (factory) =>
            {
                try
                {
                    list.Add(factory.Invoke());
                    return true;
                }
                catch (Exception)
                {
                    // ignored
                    return false;
                }
            };

            gc(() => new KeyValuePair<string, string>("OS", environmentInfo.GetOperatingSystemString()));
            gc(() => new KeyValuePair<string, string>("OSver", environmentInfo.GetOperatingSystemVersion()));
            gc(() => new KeyValuePair<string, string>("plt", environmentInfo.GetPlatform()));
            // Manufacturer, model and cpu are cut to 64 characters. A null from the source throws
            // inside the factory, and gc then drops that field.
            gc(() => new KeyValuePair<string, string>("mfr", environmentInfo.GetManufacturer().Truncate(64)));
            gc(() => new KeyValuePair<string, string>("model", environmentInfo.GetModel().Truncate(64)));
            gc(() => new KeyValuePair<string, string>("netVer", environmentInfo.GetDotNetFrameworkVersion()));
            gc(() => new KeyValuePair<string, string>("netReleaseKey", environmentInfo.GetDotNetReleaseKey()));
            // Numbers are formatted with the invariant culture so the decimal and group separators
            // do not depend on the user's locale.
            gc(() => new KeyValuePair<string, string>("memAv",
                environmentInfo.GetAvailableSystemMemory().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            gc(() => new KeyValuePair<string, string>("memIn",
                environmentInfo.GetTotalSystemMemory().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            gc(() => new KeyValuePair<string, string>("cores",
                environmentInfo.GetNumCores().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            gc(() => new KeyValuePair<string, string>("gpu", environmentInfo.GetGpuInfosString()));
            gc(() => new KeyValuePair<string, string>("activeGpu", environmentInfo.GetActiveGpu()));
            gc(() => new KeyValuePair<string, string>("osLoc", environmentInfo.GetOperatingSystemLocale()));
            gc(() => new KeyValuePair<string, string>("scrRes", environmentInfo.GetScreenResolution()));
            gc(() => new KeyValuePair<string, string>("scrDPI",
                environmentInfo.GetScreenDpi().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            gc(() => new KeyValuePair<string, string>("numScr",
                environmentInfo.GetNumberScreens().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            gc(() => new KeyValuePair<string, string>("arch", environmentInfo.GetArchitectureShortString()));
            gc(() => new KeyValuePair<string, string>("uiLoc", environmentInfo.GetApplicationLocale()));
            gc(() => new KeyValuePair<string, string>("apEd", environmentInfo.GetApplicationEdition()));
            // Licensed maps to "2" and unlicensed maps to "1".
            gc(() => new KeyValuePair<string, string>("lcT", environmentInfo.GetIsProductLicensed() ? "2" : "1"));
            // below field value will be replaced by the cache file while the cache exists
            // cpu and loc are the only fields served from the cache. A failure in GetCpuModel or
            // GetAnonymizedIp drops that field and skips writing the cache.
            string cpuModel = null;
            bool fieldsResolved = gc(() =>
            {
                cpuModel = dictForEnvironment.ContainsKey("cpu") ? dictForEnvironment["cpu"]
                                                                 : environmentInfo.GetCpuModel().Truncate(64);
                return new KeyValuePair<string, string>("cpu", cpuModel);
            });
            // This value is likely to use the IP hash because this information falls into the
            // category of PII AND geopoint location of your network.
            string location = null;
            fieldsResolved &= gc(() =>
            {
                location = dictForEnvironment.ContainsKey("loc") ? dictForEnvironment["loc"]
                                                                 : environmentInfo.GetAnonymizedIp();
                return new KeyValuePair<string, string>("loc", location);
            });
            // Write the new cache when there is no existing cache 
            if (fieldsResolved && dictForEnvironment.IsNullOrEmpty())
            {
                // Runs only when nothing was cached. A partial cache that has just one of cpu or
                // loc is not rewritten until it expires.
                WriteEnvironmentFieldsCache(cacheFileName, logger, cpuModel, location);
            }
            return list.ToArray();
        }
        #endregion
    }
}
