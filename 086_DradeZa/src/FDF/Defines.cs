namespace DradeZa.FDF
{
    /// <summary>
    /// The forms data files the engine imports and exports.
    /// </summary>
    public static class Defines
    {
        /// <summary>
        /// The (lower-case) extension of a forms data file.
        /// </summary>
        public const string FDFExtension = ".fdf";
    }
}
