/*
 * Reads a JSON index from the discovery address held in preferences and uses its resources map in
 * two ways. DiscoverServers fetches the index through StartupUrlFetcher and follows the "studio"
 * entry, or a built-in fallback, to a region list. It then turns each region into a cloud
 * ServerConfig. DiscoverRoverPromo fetches the same index with its own HTTP request, sending a
 * locale header and the user agent from GetUserAgentString, and returns the "projectx" entry. Both
 * methods catch every exception and return an empty list or null instead.
 */
using Mirilix.Core.Brand;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
    public class GlobalDiscoveryClient
    {
        /// <summary>
        /// Used only when the index has no "studio" entry; if the entry is present but its fetch
        /// fails, the whole call ends with an empty list.
        /// </summary>
        private const string STUDIO_GLOBAL_DISCOVERY_URL_DEFAULT = "https://gds.regions-test.example/studio/regions.json";
        private const string STUDIO_KEY = "studio";
        private const string PROMO_KEY = "projectx";
        /// <summary>
        /// Read from PreferenceCan on every access, so a changed preference applies to the next
        /// discovery call.
        /// </summary>
        private string DiscoveryURL
        {
            get { return PreferenceCan.GetGlobalDiscoveryUri; }
        }

        private string GetUserAgentString()
        {
            string appVersion = UtilitiesFactory.Worker.GetBrand().DisplayVersion;
            string revuUserAgent = "Mirilix-Revu/" + appVersion;
            // A display version with no dot gets ".0" appended, so "5" becomes
            // "Mirilix-Revu/5.0".
            if (!revuUserAgent.Contains("."))
            {
                revuUserAgent += ".0";
            }
            return revuUserAgent + " Mirilix-SDK/1.0 Mirilix-Studio/2.0";
        }

        public async Task<List<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig>> DiscoverServers()
        {
            try
            {
                string json = await StartupUrlFetcher.Instance.Fetch(DiscoveryURL, true);
                var globalDiscovery = JsonConvert.DeserializeObject<GlobalDiscoveryIndex>(json);


                string studioUrl;
                // A missing resources map makes TryGetValue throw, which ends in the catch below
                // with an empty list.
                if(!globalDiscovery.resources.TryGetValue(STUDIO_KEY, out studioUrl))
                {
                    studioUrl = STUDIO_GLOBAL_DISCOVERY_URL_DEFAULT;
                }

                string studioJson = await StartupUrlFetcher.Instance.Fetch(studioUrl, true);

                var studioDiscovery = JsonConvert.DeserializeObject<StudioGlobalDiscoveryResult>(studioJson);
                return studioDiscovery.StudioRegions.Values.Select(v => new Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig(TrimHttp(v.baseAddress), "", "", "", StudioCredentialType.ApiKey, null, null)
                {
                    ServerName = v.regionName,
                    ServerIcon = v.countryFlagXaml,
                    IsCloudServer = true
                }).ToList();
            }
            catch
            {
                // Network, JSON and null-map failures all land here, so callers get the same empty
                // list as for an index that lists no regions.
                return new List<Mirilix.Studio.Client.SDK.ServerManagement.ServerConfig>();
            }
        }


        /// <summary>
        /// These structs are filled from the JSON by field name, so renaming a field stops that
        /// value from loading.
        /// </summary>
        private struct GlobalDiscoveryIndex
        {
            public Dictionary<string, string> resources;
        }
        private struct StudioGlobalDiscoveryResult
        {
            public Dictionary<string, string> Mappings;
            public Dictionary<string, StudioRegion> StudioRegions;
        }
        private struct StudioRegion
        {
            public string baseAddress;
            public string countryFlagXaml;
            public string regionName;
        }
        private static string TrimHttp(string ServerUrl)
        {

            if (String.IsNullOrWhiteSpace(ServerUrl))
                return "";
            else if (ServerUrl.StartsWith("http://"))
                return ServerUrl.Substring("http://".Length).TrimEnd(new char[] { '/' });
            else if (ServerUrl.StartsWith("https://"))
                return ServerUrl.Substring("https://".Length).TrimEnd(new char[] { '/' });
            else return ServerUrl.TrimEnd(new char[] { '/' });
        }

        public async Task<string> DiscoverRoverPromo()
        {
            try
            {
                GlobalDiscoveryIndex globalDiscovery = new GlobalDiscoveryIndex();

                HttpWebRequest httpWeb = WebRequest.CreateHttp(new Uri(DiscoveryURL));
                httpWeb.ContentType = "application/json";
                // Sends the installed UI culture name, such as "en-US", rather than the current
                // thread's culture.
                httpWeb.Headers.Add("bb-os-locale", CultureInfo.InstalledUICulture.Name);
                httpWeb.UserAgent = GetUserAgentString();
                using (WebResponse response = await httpWeb.GetResponseAsync())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                            return null;

                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            var json = await reader.ReadToEndAsync();
                            globalDiscovery = JsonConvert.DeserializeObject<GlobalDiscoveryIndex>(json);
                        }
                    }
                }

                // promoUrl stays null when the key is absent, and a null map throws into the
                // catch, so a null result covers both no promo and failure.
                globalDiscovery.resources.TryGetValue(PROMO_KEY, out var promoUrl);
                return promoUrl;
            }
            catch
            {
                return null;
            }
        }
    }
}
