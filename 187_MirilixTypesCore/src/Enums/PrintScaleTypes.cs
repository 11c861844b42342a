namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// PrintScaleTypes
    /// </summary>
    public enum PrintScaleTypes
    {
        /// <summary>
        /// Fill Paper
        /// </summary>
        FillPaper,

        /// <summary>
        /// Fit to Paper
        /// </summary>
        FitToPaper,

        /// <summary>
        /// Reduce to Paper
        /// </summary>
        ReduceToPaper,

        /// <summary>
        /// Custom
        /// </summary>
        Custom
    }
}
