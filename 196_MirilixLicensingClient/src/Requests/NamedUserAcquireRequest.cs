/*
 * AcquireRequest plus operating system details and a friendly name, posted by the named-user
 * AcquireSeatAsync overload.
 */
using System;

namespace Mirilix.Licensing.Client.Requests
{
    internal class NamedUserAcquireRequest : AcquireRequest
    {
        public OperatingSystem OperatingSystem { get; set; }

        public string OperatingSystemVersion { get; set; }

        public string DeviceFriendlyName { get; set; }
    }
}
