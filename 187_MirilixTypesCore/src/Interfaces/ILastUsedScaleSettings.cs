namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// ILastUsedScaleSettings
    /// </summary>
    public interface ILastUsedScaleSettings
    {
        /// <summary>
        /// Should the last user scale be used?
        /// </summary>
        bool EnableLastSelectedScale { get; }
        /// <summary>
        /// Last user scale int value.
        /// </summary>
        int LastSelectedScaleInt { get; set; }
        /// <summary>
        /// Last user precision int value.
        /// </summary>
        int LastSelectedPrecisionInt { get; set; }
        /// <summary>
        /// Whether the last user scale has a separate Y scale.
        /// </summary>
        bool LastSelectedSeparateYScale { get; set; }

        /// <summary>
        /// Last user scale int ytype value.
        /// </summary>
        int LastSelectedYScaleInt { get; set; }
    }
}
