namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Copy files enum
    /// </summary>
    public enum CopyFilesEnum
    {
        /// <summary>
        /// No copy
        /// </summary>
        NoCopy,

        /// <summary>
        /// Merge
        /// </summary>
        Merge,

        /// <summary>
        /// Copy all
        /// </summary>
        All
    }
}
