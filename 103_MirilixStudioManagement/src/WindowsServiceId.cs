/*
 * Wraps a service name and rejects null or empty input with ArgumentNullException, so every
 * instance passes a non-empty name to WMI and ServiceController.
 */
using System;

namespace Mirilix.Studio.Management
{
    public class WindowsServiceId
    {
        private readonly string serviceName;

        public WindowsServiceId(string serviceName)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException(nameof(serviceName));
            }

            this.serviceName = serviceName;
        }

        public string ServiceName => serviceName;
    }
}
