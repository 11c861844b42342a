using Mirilix.Core.SharedUtilities;

namespace Mirilix.Windows
{
    /// <summary>
    /// Which of the newer Windows features the program uses the system it runs on offers.
    /// </summary>
    public static class CompatibilityUtil
    {
        /// <summary>
        /// The first Windows build with the radial controller (wheel device) API: Windows 10, version 1607.
        /// </summary>
        private const int RADIAL_CONTROLLER_MIN_BUILD = 14393;

        /// <summary>
        /// Whether the system offers the radial controller: Windows of build 14393 or later. Where the
        /// build number cannot be read (no Windows registry) the answer is no.
        /// </summary>
        public static bool IsRadialControllerSupported()
        {
            return int.TryParse(VersionUtil.OSVersionBuild, out int build) && build >= RADIAL_CONTROLLER_MIN_BUILD;
        }
    }
}
