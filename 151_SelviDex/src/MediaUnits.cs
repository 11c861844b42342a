namespace SelviDex
{
    /// <summary>
    /// Measurement units for the printer page
    /// </summary>
    public enum MediaUnits
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown = -1,
        
        /// <summary>
        /// PageSetupMediaUnits as Inches
        /// </summary>
        Inches,

        /// <summary>
        /// PageSetupMediaUnits in Millimeters
        /// </summary>
        Millimeters
    }
}
