namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Curve flatness tolerance quality for measuring and markup modes that depend on curves.
    /// </summary>
    public enum CurveToleranceQuality
    {
        /// <summary>
        /// High quality is slower but more accurate.
        /// </summary>
        High,

        /// <summary>
        /// Low quality is faster but less accurate.
        /// </summary>
        Low,

        // Named by the engine's geometry helpers; compared only (anything but High flattens with the low tolerance)
        MedQuality, OneHundredth, NORMAL,
        // Named by the engine's measure and polygon markups; compared only, as above
        Medium, Normal, Calculations,
        // Named by the sketch-to-scale tools' bounds; compared only, as above
        MPQ_Medium
    };
}
