namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// File Overwrite
    /// </summary>
    public enum FileOverwriteEnum
    {
        /// <summary>
        /// Keep Both
        /// </summary>
        KeepBoth = 0,

        /// <summary>
        /// Replace
        /// </summary>
        Replace = 1,

        /// <summary>
        /// Stop
        /// </summary>
        Stop = 2
    }
}
