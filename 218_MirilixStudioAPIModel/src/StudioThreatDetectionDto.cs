using System;

namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The server's threat scan of an uploaded item.
    /// </summary>
    public class StudioThreatDetectionDto
    {
        /// <summary>
        /// The last scan of an item: whether it found a threat, and when (UTC) it ran.
        /// </summary>
        public class ScanResult
        {
            public bool IsThreatDetected { get; set; }
            public DateTime? Timestamp { get; set; }
        }
    }
}
