/*
 * Recognises a fixed set of Studio cloud hosts and maps each host to a storage region.
 * IsStudioCloudServer accepts either a bare host name or an absolute URL whose host is in the
 * list. GetRegionEndPoint looks up a bare host name and falls back to UsEast1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.SDK.ServerManagement
{
    /// <summary>
    /// Studio Servers
    /// </summary>
    public class StudioCloudServers
    {
        /// <summary>
        /// The keys are the bare host constants below. Because those constants are compile-time
        /// values, declaring this field before them still fills it correctly.
        /// </summary>
        private static IReadOnlyDictionary<string, BbRegionEndpoint> ServerS3EndPoints = new Dictionary<string, BbRegionEndpoint>() {
                { Studio, BbRegionEndpoint.UsEast1 },
                { StudioDev, BbRegionEndpoint.UsWest1 },
                { StudioQa, BbRegionEndpoint.UsEast1 },
                { StudioUk1, BbRegionEndpoint.EuWest2 },
                { StudioUk2, BbRegionEndpoint.EuWest2 },
                { StudioDe1, BbRegionEndpoint.EuWest2 },
                { StudioDe2, BbRegionEndpoint.EuWest2 },
            };

        private const string Studio = "cloud.example";
        private const string StudioDev = "dev.cloud.example";
        private const string StudioQa = "qa.cloud.example";
        private const string StudioUk1 = "uk1.cloud.example";
        private const string StudioUk2 = "uk2.cloud.example";
        private const string StudioDe1 = "de1.cloud.example";
        private const string StudioDe2 = "de2.cloud.example";

        private static readonly IReadOnlyList<string> StudioCloudServerUrls = new List<string>()
            {
                Studio, StudioDev, StudioQa, StudioUk1, StudioUk2,
                StudioDe1, StudioDe2
            };

        /// <summary>
        /// Determines whether the specified URL is studio cloud server.
        /// </summary>
        /// <param name="url">The server url.</param>
        /// <returns><c>true</c> if the specified URL is studio cloud server; otherwise, <c>false</c>.</returns>
        public bool IsStudioCloudServer(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return false;

            // The first pass checks whether the whole input equals a host, ignoring case; for
            // example, UK1.CLOUD.EXAMPLE matches uk1.cloud.example.
            if (StudioCloudServerUrls.Any(serverUrl => string.Compare(url, serverUrl, StringComparison.OrdinalIgnoreCase) == 0))
                return true;

            foreach (var scs in StudioCloudServerUrls)
            {
                Uri uri;
                // The second pass matches input that parses as an absolute URL on its host, so a
                // URL with host de2.cloud.example and any path returns true. Input that does not
                // parse skips every entry and ends as false.
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                    continue;

                if (string.Compare(uri.Host, scs, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the region end point.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public static BbRegionEndpoint GetRegionEndPoint(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return BbRegionEndpoint.UsEast1;

            // The lookup takes the whole string as the key and uses the dictionary's default
            // case-sensitive comparer. So de1.cloud.example gives EuWest2, but a full URL or
            // different casing falls through to UsEast1.
            if (ServerS3EndPoints.ContainsKey(url))
                return ServerS3EndPoints[url];

            return BbRegionEndpoint.UsEast1;
        }
    }
}
