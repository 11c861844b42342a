namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Members take implicit values from zero in declared order, so inserting or reordering one
    /// changes the numbers of those after it.
    /// </summary>
    public enum EditionEnum
    {
        Standard,
        CAD,
        Extreme,
        Q,
        Vu,
        Mac,
        Unknown,
    }

    /// <summary>
    /// ELS_NO_LICENSE is zero, the default for an unset field of this type.
    /// </summary>
    public enum EnumLicenseStatus
    {
        /// <summary>
        /// No license found.
        /// </summary>
        ELS_NO_LICENSE,
        /// <summary>
        /// Some form of license exists but is unknown if it is valid or can be activated/upgraded.
        /// </summary>
        ELS_LICENSE_EXISTS,
        /// <summary>
        /// A valid registered license (could be expired) exists. No upgrades possible.
        /// </summary>
        ELS_LICENSE_REGISTERED,
    }
}
