/*
 * Holds acquire request data as settable properties; every field is a string except Expiration,
 * which is nullable and may stay unset.
 */
using System;

namespace Mirilix.Licensing.Client.Requests
{
    internal class AcquireRequest
    {
        public string Device { get; set; }
        public string UserName { get; set; }
        public string ProductKey { get; set; }
        public DateTimeOffset? Expiration { get; set; }
        public string Version { get; set; }
        public string DeviceContext { get; set; }
        public string DeviceContextType { get; set; }
    }
}
