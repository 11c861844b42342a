namespace DradeZa.Measurement
{
    /// <summary>
    /// Enumeration representing the allowed "operation" in <see cref="NumberFormatParams"/> for working with decimal factions. (e.g.,  "Truncate the decimals")
    /// </summary>
    public enum NumberFormatDecimalModeEnu
    {
        /// <summary>
        /// Show decimal units.
        /// </summary>
        Decimal,
        /// <summary>
        /// Show fractional units.
        /// </summary>
        Fraction,
        /// <summary>
        /// Round the decimals.
        /// </summary>
        Round,
        /// <summary>
        /// Truncate the decimals.
        /// </summary>
        Truncate,
    }
}
