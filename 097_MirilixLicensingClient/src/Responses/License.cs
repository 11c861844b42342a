/*
 * Holds license data from a response, including a nested Contact and two TimeSpan durations;
 * Expiration is nullable.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class License
    {
        public string Serial { get; set; }
        public LicenseType Type { get; set; }
        public int Allowed { get; set; }
        public int Used { get; set; }
        public DateTimeOffset? Expiration { get; set; }
        public string Organization { get; set; }
        public Contact Contact { get; set; }
        /// <summary>
        /// Like PingFrequency, this defaults to TimeSpan.Zero when never assigned.
        /// </summary>
        public TimeSpan MaxOfflineDuration { get; set; }
        public TimeSpan PingFrequency { get; set; }
    }
}
