namespace DradeZa.Measurement
{
    /// <summary>
    /// Enumeration representing the allowed options in <see cref="NumberFormatParams"/> for where to put the units in a string that is converted from a measured value.
    /// </summary>
    public enum NumberFormatUnitsOrderEnu
    {
        /// <summary>
        /// Place units in front of the numeric part of the string.
        /// </summary>
        Prefix,
        /// <summary>
        /// Place units behind the numeric part of the string.
        /// </summary>
        Suffix,
    }
}
