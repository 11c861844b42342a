/*
 * A plain record of one machine license, with its start, end and issue times held as long values
 * and its validity held as a string.
 */
namespace Mirilix.Core.Entitlement.MachineLicense
{
    public class MachineLicense
    {
        public string PackageName { get; set; }
        public string HardwareId { get; set; }
        public long LicenseStartTime { get; set; }
        public long LicenseEndTime { get; set; }
        public string IsValid { get; set; }
        public string Feature { get; set; }
        public long IssuedAt { get; set; }
    }
}
