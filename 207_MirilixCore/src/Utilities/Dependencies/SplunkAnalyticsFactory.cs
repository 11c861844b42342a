/*
 * Builds the analytics service for the running assembly. It decides from the assembly name whether
 * this is the application or a plugin. It then wires a path provider, a writer, a Splunk uploader
 * and a registry helper, and returns either a disabled analytics object or a full one carrying app
 * and environment fields. Each environment field is read through a guarded factory, so a failing
 * query drops only that field. The slow CPU-model and location values are cached in a text file
 * for up to seven days.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Analytics.Splunk;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Dependencies
{
    public class SplunkAnalyticsFactory
    {
        public const string Serial_Key = "serial";

        //cache environment fields, including cpu model and ip, for 7 days.
        private const int CACHE_EXPIRATION_TIME_IN_DAYS = 7;

        /// <summary>
        /// The writer and uploader are built before the enabled checks, so the disabled object also
        /// receives them. The logger may be omitted; it is passed through unchanged to the writer,
        /// uploader and analytics object.
        /// </summary>
        public IAnalytics Create(IDirectorySourceFactory directoryFactory, IFileSourceFactory fileFactory,
            IEnvironmentInfo environmentInfo, IHttpClientFactory httpClientFactory, IDiscoveryService discoveryService,
            ILogger logger = null)
        {
            //if the assembly name has 'plugin' in it, its categorized as a plugin
            var isApplication =
                Assembly.GetExecutingAssembly().FullName.IndexOf("plugin", StringComparison.OrdinalIgnoreCase) == -1;

            //handles locating the proper places to dump all the analytics data
            var analyticsPathProvider = new WinAnalyticsPathProvider(
                isApplication
                    ? directoryFactory.Create(LocalDirectorySource.GetSpecialFolderPath(BBFolders
                        .LocalApplicationDataMirilixRevuVersion))
                    : directoryFactory.Create(System.IO.Path.Combine(
                        LocalDirectorySource.GetSpecialFolderPath(
                            BBFolders.LocalApplicationDataMirilixRevuVersion), "Plugins")), fileFactory, false);

            //handles writing raw analytics data point as well as session start/end JSON blobs
            var analyticsWriter = new AnalyticsWriter(analyticsPathProvider, logger);

            //build up a common set of static fields --- place anything relatively appropriate to this data structure in 'environmentInfo'
            var projectId = isApplication
                ? "D8FF7747-C4AA-45E5-B75C-47F1A8E8E678"
                : "4E02100A-9FD1-46F6-9115-AECB288E9D52";
            // The uploader shares the same path provider instance as the writer, so both work
            // against the same directory.
            var splunkClientFactory = new SplunkClientFactory(httpClientFactory, discoveryService,
                projectId);
            var analyticsUploader = new SplunkAnalyticsUploader(analyticsPathProvider, splunkClientFactory, logger, true);

            // ensure our local in-memory registry cache is up-to-date before we start pulling data out of it
            var analyticsRegistryHelper = new WinAnalyticsRegistryHelper(
                "HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\",
                "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());

            // read some important values from our shared registry access helper, save these for the entire analytics session
            if (!analyticsRegistryHelper.AnalyticsEnabled)
            {
                // The analytics flag is off in the registry, so a disabled object with an empty
                // field array is returned. The session id is not incremented and no environment
                // data is gathered.
                var disabledFields = new List<KeyValuePair<string, string>>();
                return new DisabledAnalytics(analyticsWriter, analyticsUploader, disabledFields.ToArray()); // completely disable analytics          
            }

            // This is reached only when analytics is enabled. A machine holding a valid license
            // entitlement also gets the disabled object, so the entitlement service is queried
            // only after the registry flag passes.
            if (UtilitiesFactory.Worker.GetEntitlementService()
                .MachineLicenseEntitlements.HasValidLicense) // completely disable analytics
            {
                var disabledFields = new List<KeyValuePair<string, string>>();
                return new DisabledAnalytics(analyticsWriter, analyticsUploader, disabledFields.ToArray());
            }

            // The session id is incremented only on this enabled path. Disabled runs therefore
            // leave the stored counter untouched.
            var appFields = new[]
            {
                new KeyValuePair<string, string>("appVer", environmentInfo.GetApplicationVersion()),
                new KeyValuePair<string, string>("uT", analyticsRegistryHelper.IsAnalyticsInternalUser ? "1" : "0"),
                new KeyValuePair<string, string>("uid", analyticsRegistryHelper.AnalyticsUserId.ToString()),
                new KeyValuePair<string, string>("sessId",
                    analyticsRegistryHelper.AnalyticsIncrementSessionId().ToString())
            };

            var environmentFields = CreateEnvironmentFields(environmentInfo, logger);

            // The hasher is salted with a per-machine value read from the registry helper.
            var analyticsHasher = new AnalyticsHasher(analyticsRegistryHelper.AnalyticsMachineUniqueSalt);

            return new Analytics.Analytics(analyticsWriter, analyticsUploader, appFields, environmentFields,
                analyticsHasher, logger);
        }

        /// <summary>
        /// Returns an empty dictionary when the file is missing or stale. Otherwise each
        /// "key=value" line becomes an entry, and a later duplicate key overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> GetCachedEnvironmentFields(string cacheFileName, ILogger logger)
        {
            var cachedEnvironmentFields = new Dictionary<string, string>();
            // The age is measured from the file's last write time. For example, a file written 6.5
            // days ago is read, while one written exactly 7 days ago counts as expired.
            if (!File.Exists(cacheFileName) || (DateTime.Now - File.GetLastWriteTime(cacheFileName)).TotalDays >= CACHE_EXPIRATION_TIME_IN_DAYS)
            {
                return cachedEnvironmentFields;
            }

            // Any read error is logged, and whatever entries were parsed before the error are
            // still returned.
            try
            {
                using var reader = new StreamReader(new FileStream(cacheFileName, FileMode.Open, FileAccess.Read));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A line without '=' makes index 1 throw, which ends reading through the catch
                    // below. A line with several '=' keeps only the text between the first two.
                    var keyValue = line.Split('=');
                    cachedEnvironmentFields[keyValue[0]] = keyValue[1];
                }
            }
            catch (Exception ex)
            {
                logger.Err(ex);
            }

            return cachedEnvironmentFields;
        }

        /// <summary>
        /// Overwrites the cache file (append is false) with exactly two lines, keyed "cpu" and
        /// "loc", matching the keys the reader looks up. Failures are logged and not rethrown.
        /// </summary>
        private void WriteEnvironmentFieldsCache(string cacheFileName, ILogger logger, string cpuModel,
            string location)
        {
            try
            {
                using var writer = new StreamWriter(cacheFileName, false);
                writer.WriteLine("cpu=" + cpuModel);
                writer.WriteLine("loc=" + location);
            }
            catch (Exception ex)
            {
                logger.Err(ex);
            }
        }


        /// <summary>
        /// Collects environment fields in a fixed order into a list. Each field is produced by a
        /// lambda that the local helper runs inside try/catch. The CPU and location fields come
        /// from the cache when present and are queried otherwise.
        /// </summary>
        protected IReadOnlyList<KeyValuePair<string, string>> CreateEnvironmentFields(
            IEnvironmentInfo environmentInfo, ILogger logger)
        {
            string cpuModel = null;
            string location = null;
            // The cache lives in the program-data folder, so it is shared by application and
            // plugin instances, unlike the analytics directory chosen in Create.
            string cacheFileName = System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBProgramData),
                "AnalyticsEnvironmentFieldCache.txt");
            var cachedEnvironmentFields = GetCachedEnvironmentFields(cacheFileName, logger);

            var list = new List<KeyValuePair<string, string>>();

            // Each call adds its pair only if the lambda completes. For example, if GetPlatform
            // throws, "plt" is simply absent and the rest continue.
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("OS", environmentInfo.GetOperatingSystemString()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("OSver", environmentInfo.GetOperatingSystemVersion()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("plt", environmentInfo.GetPlatform()));
            AddToFieldIfFactorySucceeds(
                () => new KeyValuePair<string, string>("mfr", environmentInfo.GetManufacturer().Truncate(64)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("model", environmentInfo.GetModel().Truncate(64)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("netVer", environmentInfo.GetDotNetFrameworkVersion()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("netReleaseKey", environmentInfo.GetDotNetReleaseKey()));
            
            // Invariant culture keeps numeric formatting independent of the machine's locale.
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("memAv", environmentInfo.GetAvailableSystemMemory()
                .ToString(CultureInfo.InvariantCulture)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("memIn", environmentInfo.GetTotalSystemMemory()
                .ToString(CultureInfo.InvariantCulture)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("cores", environmentInfo.GetNumCores().ToString(CultureInfo.InvariantCulture)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("gpu", environmentInfo.GetGpuInfosString()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("activeGpu", environmentInfo.GetActiveGpu()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("osLoc", environmentInfo.GetOperatingSystemLocale()));

            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("scrRes", environmentInfo.GetScreenResolution()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("scrDPI", environmentInfo.GetScreenDpi()
                .ToString(CultureInfo.InvariantCulture)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("numScr", environmentInfo.GetNumberScreens()
                .ToString(CultureInfo.InvariantCulture)));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("arch", environmentInfo.GetArchitectureShortString()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("ProcessArchitecture",
                RuntimeInformation.ProcessArchitecture.ToString()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("uiLoc", environmentInfo.GetApplicationLocale()));
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("apEd", environmentInfo.GetApplicationEdition()));
            // Encodes licensed as "2" and unlicensed as "1".
            AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("lcT", environmentInfo.GetIsProductLicensed() ? "2" : "1"));

            // These are time consuming to get, so we cache them in a file.
            // An exception from GetCpuModel or GetAnonymizedIp drops that field and skips writing
            // the cache.
            bool fieldsResolved = AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("cpu",
                cpuModel = cachedEnvironmentFields.ContainsKey("cpu") ? cachedEnvironmentFields["cpu"] : environmentInfo.GetCpuModel().Truncate(64)));
            // The lambdas assign cpuModel and location as a side effect, so these locals hold the
            // final values for the cache write. The &= always evaluates this second call, so "loc"
            // is added even when "cpu" failed.
            fieldsResolved &= AddToFieldIfFactorySucceeds(() => new KeyValuePair<string, string>("loc",
                location = cachedEnvironmentFields.ContainsKey("loc") ? cachedEnvironmentFields["loc"] : environmentInfo.GetAnonymizedIp()));

            // The cache is written only when both values resolved and nothing was loaded from the
            // cache. If the cache held "cpu" but not "loc", a freshly queried location is added to
            // the list but not saved.
            if (fieldsResolved && cachedEnvironmentFields.IsNullOrEmpty())
            {
                WriteEnvironmentFieldsCache(cacheFileName, logger, cpuModel, location);
            }


            // Captures the list by closure. It returns false on any exception, so the caller can
            // tell whether the field was added.
            bool AddToFieldIfFactorySucceeds(Func<KeyValuePair<string, string>> factory)
            {
                try
                {
                    list.Add(factory());
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // Returns an array copy, so callers cannot add to the list built here.
            return list.ToArray();
        }
    }
}
