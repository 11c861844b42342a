namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Chooses how files are copied into a destination directory.
    /// </summary>
    public enum CopyFilesEnum
    {
        /// <summary>
        /// No files copied if directory already exists.
        /// </summary>
        NoCopy = 0,

        /// <summary>
        /// Files will only be copied if they don't exist in the destination or are newer.
        /// </summary>
        Merge = 1,

        /// <summary>
        /// Copy all files and merge into the destination.  Will overwrite all PDF's that 
        /// already exist.
        /// </summary>
        All = 2
    }

    /// <summary>
    /// Page size measurement units.
    /// </summary>
    public enum MediaUnits
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Inches
        /// </summary>
        Inches = 0,

        /// <summary>
        /// Millimeters
        /// </summary>
        Millimeters = 1,
    }
}
