using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Enum that gives the type of license purchased (if any)
    /// </summary>
    public enum AnalyticsLicenseType
    {
        /// <summary>
        /// Zero is the default, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0,
        Evaluation = 1,
        Purchased = 2
    }
}
