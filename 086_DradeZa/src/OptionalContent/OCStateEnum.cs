namespace DradeZa.OptionalContent
{
    /// <summary>
    /// An enum for representing an overridable view state
    /// </summary>
    public enum OCStateEnum
    {
        /// <summary>
        /// Indicates the visibility as ON.
        /// </summary>
        ON,
        /// <summary>
        /// Indicates the visibility as OFF.
        /// </summary>
        OFF,
        /// <summary>
        /// Indicates that we use the default (Document level) setting.
        /// </summary>
        Unchanged
    }
}
