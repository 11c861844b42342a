/*
 * Holds log request data as public settable properties, all strings except ActionDateTime.
 */
using System;

namespace Mirilix.Licensing.Client.Requests
{
    public class LogRequest
    {
        public string Device { get; set; }
        public string UserName { get; set; }
        public string ProductKey { get; set; }
        public string Version { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Not nullable, so if it is never set it stays at default(DateTimeOffset), the minimum
        /// value.
        /// </summary>
        public DateTimeOffset ActionDateTime { get; set; }
        public string DeviceContext { get; set; }
        public string DeviceContextType { get; set; }
        public string AdditionalData { get; set; }
    }
}
