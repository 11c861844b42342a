namespace SelviDex
{
    /// <summary>
    /// The unit of measure for the file
    /// </summary>
    public enum pbUnitsEnu
    {
        /// <summary>Inches</summary>
        pbInches = 0,

        /// <summary>MMs</summary>
        pbMillimeters = 1
    }
}
