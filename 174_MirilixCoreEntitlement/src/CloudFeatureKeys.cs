using System;

namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// All the cloud features keys
    /// </summary>
    public class CloudFeatureKeys
    {
        /// <summary>
        /// These strings are the cloud feature names and must match them exactly. Change the
        /// constant name freely, but not its value.
        /// </summary>
        public const String LabsEstimates = "labs-estimates";
        public const String LabsDrawingsToBim = "labs-drawings2bim";
        public const String LabsAdvancedProjectsSearch = "labs-advanced-search";
    }
}
