/*
 * Holds device data from a response; AuthorizedOn is a plain DateTimeOffset, while Expiration is
 * nullable and may be absent.
 */
using System;

namespace Mirilix.Licensing.Client.Responses
{
    public class Device
    {
        public string ComputerKey { get; set; }
        public DateTimeOffset AuthorizedOn { get; set; }
        public int Allowed { get; set; }
        public DateTimeOffset? Expiration { get; set; }
        public string Organization { get; set; }
        public string Serial { get; set; }
        public LicenseType Type { get; set; }
    }
}
